/*
 * Shows one reward entry: Init loads its image and text and starts the god-ray spinning in an
 * endless loop. Show then scales the entry in with an overshooting ease.
 */
using UnityEngine;
using DG.Tweening;
using GARRAREX.UI.Components;

public class NewUserRewardItem : MonoBehaviour
{
    private static readonly Vector3 RotationEnd = new Vector3(0, 0, -360);

    [SerializeField] private GARRAREXImage itemImage;
    [SerializeField] private GARRAREXTextMeshProUGUI descriptionText;
	[SerializeField] private RectTransform godRay;
	private float rotationSpeed = 10f;
	private float bounceDuration = 0.33f;

	/// <summary>
	/// rotation is the duration in seconds of one full turn of the god-ray, and bounce is the
	/// duration of Show's scale-in.
	/// </summary>
	public void Init(string imagePath, string text, float rotation = 10f, float bounce = 0.33f)
    {
        // Description
        itemImage.LoadImage(imagePath);
        descriptionText.text = text;

		rotationSpeed = rotation;
		bounceDuration = bounce;

		// Rays rotation
		godRay.DOLocalRotate
				(
					RotationEnd,
					rotationSpeed,
					RotateMode.FastBeyond360
				)
			.SetEase(Ease.Linear)
			.SetLoops(-1);
	}

	/// <summary>
	/// From() makes the scale start at 0.3 and ease back to the current scale.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);

		// bounce into existence
		float endScale = 0.3f;

		( (RectTransform)transform ).DOScale( endScale, bounceDuration )
			.SetEase( Ease.OutBack )
			.From();
	}
}
