/*
 * Links a GameObject back to its owning PlacementObject. Create adds this component, sets the
 * owner and moves the GameObject onto the given layer.
 */
using UnityEngine;

public class SurfaceCollider : MonoBehaviour
{
	PlacementObject m_ContainerObject;
	public  PlacementObject ContainerObject
	{
		get => m_ContainerObject;
		private set => m_ContainerObject = value;
	}

	public static SurfaceCollider Create(PlacementObject lContainerObject, GameObject lComponentObject, int lLayer)
	{
		SurfaceCollider SC      = lComponentObject.AddComponent<SurfaceCollider>();
		SC.m_ContainerObject    = lContainerObject;
		SC.gameObject.layer     = lLayer;
		return SC;
	}
}
