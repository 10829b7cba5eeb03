using UnityEngine;

/// <summary>Hears drags on the screen that GARRAREXCameraEvents passes on, as the pointer's move this frame.</summary>
public interface ICameraScreenDragListener
{
	void OnScreenDrag(Vector2 dragDelta);
}
