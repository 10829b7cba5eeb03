using DG.Tweening;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// An avakin shown in a menu (sign-up, wardrobe mannequin, create screen): its object, its
	/// controller and the config it shows. It is built by GenerateAvakin, or wraps an avakin that
	/// already exists.
	/// </summary>
	public class UIAvakin
	{
		public const string OBJECT_NAME = "UIAvakin";

		public GameObject GObject { get; private set; }

		public AvakinController Controller { get; private set; }

		public AvakinConfig Config { get; private set; }

		public UIAvakin()
		{
		}

		/// <summary>Wraps an avakin that already exists.</summary>
		public UIAvakin(AvakinController controller, AvakinConfig config)
		{
			Controller = controller;
			Config = config;
			GObject = controller != null ? controller.gameObject : null;
		}

		/// <summary>
		/// Builds an avakin (any one built before is deleted): config, or with useDefaultConfig or
		/// no config the gender's default. hideUntilGenerated keeps it hidden until it is built.
		/// callback gets the build's progress.
		/// </summary>
		public void GenerateAvakin(bool isFemale, bool useDefaultConfig, AvakinController.FinishedCallback callback = null, AvakinConfig config = null, bool hideUntilGenerated = false)
		{
			DeleteAvakin();
			Config = useDefaultConfig || config == null
				? new AvakinConfig(new AvakinConfigJson(isFemale ? AvakinConfigJson.FEMALE_CHARACTER : AvakinConfigJson.MALE_CHARACTER))
				: config.Clone();
			Config.SetState(AvakinConfig.VisibilityState.Reset);
			GObject = Avakin.CreateFromConfig(AvakinController.eAvatarType.NonScene, Config, string.Empty, "FrontEnd", "Default", 50, (avakin, progress) =>
			{
				if (hideUntilGenerated && progress == AvakinController.eStateProgress.Finished && avakin != null)
				{
					avakin.SetActive(true);
				}
				callback?.Invoke(avakin, progress);
			}, false, OBJECT_NAME);
			Controller = GObject.GetComponent<AvakinController>();
			if (hideUntilGenerated)
			{
				GObject.SetActive(false);
			}
		}

		public void DeleteAvakin()
		{
			if (Controller != null)
			{
				Controller.KillMe();
			}
			else if (GObject != null)
			{
				Object.Destroy(GObject);
			}
			Controller = null;
			GObject = null;
		}

		public void Show()
		{
			if (GObject != null)
			{
				GObject.SetActive(true);
			}
		}

		public void Hide()
		{
			if (GObject != null)
			{
				GObject.SetActive(false);
			}
		}

		public void SetPosition(Vector3 position)
		{
			if (GObject != null)
			{
				GObject.transform.localPosition = position;
			}
		}

		/// <summary>Moves to position over duration seconds.</summary>
		public void SetPositionTo(float duration, Vector3 position)
		{
			if (GObject != null)
			{
				GObject.transform.DOLocalMove(position, duration);
			}
		}

		/// <summary>Turns to the euler angles.</summary>
		public void SetRotation(Vector3 rotation)
		{
			if (GObject != null)
			{
				GObject.transform.localRotation = Quaternion.Euler(rotation);
			}
		}

		public void ResetTransform()
		{
			if (GObject != null)
			{
				GObject.transform.localPosition = Vector3.zero;
				GObject.transform.localRotation = Quaternion.identity;
				GObject.transform.localScale = Vector3.one;
			}
		}

		public void PlayAnimation(string animation, bool loop)
		{
			if (Controller != null)
			{
				Controller.PlayAction(animation, loop);
			}
		}

		public void StopAnimation()
		{
			if (Controller != null)
			{
				Controller.StopActionAnimation();
			}
		}
	}
}
