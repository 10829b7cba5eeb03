using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX;
using GARRAREX.Async;
using Theme;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The front end's dressing room: the scene the player's avatar stands in (FrontendScene), the
/// avatar itself (FrontEndAvatar), the online friends shown beside it and the favourite petkin.
/// States load or attach the scene here and show, hide or regenerate what stands in it.
/// </summary>
public static class FrontendController
{
	public enum eSceneLoadStatus
	{
		Success,
		Failed,
	}

	/// <summary>The scene name the core front end is registered under.</summary>
	const string k_FrontendSceneName = "Frontend";
	const string k_FriendSpawnPrefix = "FriendSpawn";
	const string k_PetkinName = "Petkin";

	static readonly List<GameObject> s_FrontendUsers = new List<GameObject>();

	/// <summary>True while the core front-end scene is loading (it comes in the next frame).</summary>
	static bool s_SceneLoading;

	public static FrontendScene Scene { get; private set; }

	public static LiveAvatarContainer FrontEndAvatar { get; private set; }

	/// <summary>Takes a scene already in place (the sign-up's) as the front end.</summary>
	public static void AttachScene(FrontendScene scene)
	{
		Scene = scene;
		FrontEndAvatar = scene != null ? scene.GetComponentInChildren<LiveAvatarContainer>(true) : null;
	}

	public static bool IsSceneActive() => Scene != null && Scene.gameObject.activeInHierarchy;

	/// <summary>
	/// Shows the core front-end scene, loading it first when none is attached; the callback is told
	/// whether a FrontendScene stands there afterwards.
	/// </summary>
	public static void LoadScene(Action<eSceneLoadStatus> callback, bool activate = true)
	{
		if (Scene == null)
		{
			FrontendScene found = UnityEngine.Object.FindObjectOfType(typeof(FrontendScene), true) as FrontendScene;
			if (found == null)
			{
				// A scene loads in the next frame: its root is looked for once the load completes.
				AsyncOperation load = SceneManager.LoadSceneAsync(k_FrontendSceneName, LoadSceneMode.Additive);
				if (load != null)
				{
					s_SceneLoading = true;
					load.completed += _ =>
					{
						s_SceneLoading = false;
						AttachScene(UnityEngine.Object.FindObjectOfType(typeof(FrontendScene), true) as FrontendScene);
						ShowScene(callback, activate);
					};
					return;
				}
			}
			AttachScene(found);
		}
		ShowScene(callback, activate);
	}

	static void ShowScene(Action<eSceneLoadStatus> callback, bool activate)
	{
		if (Scene != null)
		{
			ToggleSceneObject(activate);
		}
		callback?.Invoke(Scene != null ? eSceneLoadStatus.Success : eSceneLoadStatus.Failed);
	}

	/// <summary>Loads a dressing room's bundle and puts its scene in place of the current one.</summary>
	public static void LoadScene(DressingRoomData dressingRoom, Action<eSceneLoadStatus> callback, bool activate = true)
	{
		if (dressingRoom == null || string.IsNullOrEmpty(dressingRoom.Path))
		{
			LoadScene(callback, activate);
			return;
		}
		Future<AssetBundle> request = LoadNewUserSceneAsync(dressingRoom);
		request.ToUniTask().ContinueWith(_ =>
		{
			if (Scene != null)
			{
				ToggleSceneObject(activate);
			}
			callback?.Invoke(request.IsSuccess && Scene != null ? eSceneLoadStatus.Success : eSceneLoadStatus.Failed);
		}).Forget();
	}

	/// <summary>
	/// Loads a dressing room named by its bundle path (as a contest backdrop gives it), placed where
	/// the bundle puts it; the core front-end scene when the path is empty.
	/// </summary>
	public static void LoadScene(string dressingRoomPath, Action<eSceneLoadStatus> callback, bool activate = true)
	{
		DressingRoomData dressingRoom = string.IsNullOrEmpty(dressingRoomPath)
			? null
			: new DressingRoomData(dressingRoomPath, GARRAREX.Data.Resources.ResourceOptions.ANY_VERSION, Vector3.zero, Vector3.zero);
		LoadScene(dressingRoom, callback, activate);
	}

	/// <summary>
	/// Loads the dressing room bundle (its main asset is the scene's root), places it as the data
	/// says and attaches it; with no dressing room to load, the scene already attached (the
	/// sign-up's own) stays and the future is resolved at once.
	/// </summary>
	public static Future<AssetBundle> LoadNewUserSceneAsync(DressingRoomData dressingRoom)
	{
		Future<AssetBundle> future = Future<AssetBundle>.Create();
		if (dressingRoom == null || string.IsNullOrEmpty(dressingRoom.Path))
		{
			future.Resolve(null);
			return future;
		}
		AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(Globals.EvaluateCDNUrl(dressingRoom.Path));
		request.completed += _ =>
		{
			AssetBundle bundle = request.assetBundle;
			if (bundle == null)
			{
				future.Reject(new Exception($"dressing room {dressingRoom.Path} v{dressingRoom.Version} did not load"));
				return;
			}
			GameObject prefab = bundle.LoadAsset<GameObject>("mainAsset");
			if (prefab != null)
			{
				GameObject root = UnityEngine.Object.Instantiate(prefab, dressingRoom.Offset, Quaternion.Euler(dressingRoom.Rotation));
				FrontendScene scene = root.GetComponentInChildren<FrontendScene>(true) ?? root.AddComponent<FrontendScene>();
				if (Scene != null && Scene != scene)
				{
					UnityEngine.Object.Destroy(Scene.gameObject);
				}
				AttachScene(scene);
			}
			future.Resolve(bundle);
		};
		return future;
	}

	public static void ToggleSceneObject(bool active)
	{
		if (Scene != null)
		{
			Scene.gameObject.SetActive(active);
		}
	}

	public static void RefreshSceneLighting()
	{
		if (Scene != null)
		{
			Scene.RefreshLighting();
		}
	}

	/// <summary>Dresses the front-end avatar in the player's current config; the callback hears each stage.</summary>
	public static void GenerateAvakin(Action<AvakinController.eStateProgress, GameObject> callback)
	{
		if (FrontEndAvatar == null && !s_SceneLoading)
		{
			return;
		}
		GenerateAvakinAsync(callback).Forget();
	}

	static async UniTaskVoid GenerateAvakinAsync(Action<AvakinController.eStateProgress, GameObject> callback)
	{
		// A scene still loading brings the avatar with it.
		await UniTask.WaitWhile(() => s_SceneLoading);
		if (FrontEndAvatar == null)
		{
			return;
		}
		AvakinController avakin = FrontEndAvatar.Avakin;
		avakin.SetConfig(Services.User.CurrentConfig.Config, false);
		await avakin.Regenerate();
		callback?.Invoke(AvakinController.eStateProgress.Finished, avakin.gameObject);
	}

	/// <summary>Shows or hides the player's avatar and the friends beside it.</summary>
	public static void ToggleAvakins(bool visible)
	{
		if (FrontEndAvatar != null)
		{
			FrontEndAvatar.gameObject.SetActive(visible);
		}
		foreach (GameObject user in s_FrontendUsers)
		{
			if (user != null)
			{
				user.SetActive(visible);
			}
		}
	}

	/// <summary>
	/// Puts one avatar of an online friend on each of the scene's friend spawn points
	/// ("FriendSpawn…"), in friend-list order; an online-count change calls it again.
	/// </summary>
	public static void SpawnUsers(int onlineCount)
	{
		DestroyAllFEUsers();
		if (Scene == null || FrontEndAvatar == null)
		{
			return;
		}
		var spawns = new List<Transform>();
		foreach (Transform child in Scene.GetComponentsInChildren<Transform>(true))
		{
			if (child.name.StartsWith(k_FriendSpawnPrefix, StringComparison.Ordinal))
			{
				spawns.Add(child);
			}
		}
		int index = 0;
		foreach (Friend friend in FriendsManager.FriendsList)
		{
			if (index >= spawns.Count)
			{
				break;
			}
			if (!friend.Online || friend.CurrentConfig == null)
			{
				continue;
			}
			GameObject user = UnityEngine.Object.Instantiate(FrontEndAvatar.Avakin.gameObject, spawns[index].position, spawns[index].rotation, Scene.transform);
			user.name = friend.SouqaID;
			AvakinController controller = user.GetComponent<AvakinController>();
			controller.SetConfig(friend.CurrentConfig.Config, false);
			controller.RegenerateNoWait();
			s_FrontendUsers.Add(user);
			index++;
		}
	}

	public static void DestroyAllFEUsers()
	{
		foreach (GameObject user in s_FrontendUsers)
		{
			if (user != null)
			{
				UnityEngine.Object.Destroy(user);
			}
		}
		s_FrontendUsers.Clear();
	}

	/// <summary>The avatars of the friends standing in the scene.</summary>
	public static List<AvakinController> GetFriendControllers()
	{
		var controllers = new List<AvakinController>();
		foreach (GameObject user in s_FrontendUsers)
		{
			AvakinController controller = user != null ? user.GetComponent<AvakinController>() : null;
			if (controller != null)
			{
				controllers.Add(controller);
			}
		}
		return controllers;
	}

	static GameObject FindPetkin()
	{
		if (Scene == null)
		{
			return null;
		}
		foreach (Transform child in Scene.GetComponentsInChildren<Transform>(true))
		{
			if (child.name == k_PetkinName)
			{
				return child.gameObject;
			}
		}
		return null;
	}

	/// <summary>Shows the favourite petkin again once the scene is back.</summary>
	public static void ShowFrontendPetkin()
	{
		GameObject petkin = FindPetkin();
		if (petkin != null)
		{
			petkin.SetActive(true);
		}
	}

	/// <summary>Hides the petkin; a destroyed one is made again by the next RefreshPetkin.</summary>
	public static void HideFrontendPetkin(bool destroy)
	{
		GameObject petkin = FindPetkin();
		if (petkin == null)
		{
			return;
		}
		if (destroy)
		{
			UnityEngine.Object.Destroy(petkin);
		}
		else
		{
			petkin.SetActive(false);
		}
	}

	/// <summary>Puts the petkin back beside the avatar after a change of favourite or of settings.</summary>
	public static void RefreshPetkin()
	{
		GameObject petkin = FindPetkin();
		if (petkin != null && FrontEndAvatar != null)
		{
			petkin.SetActive(FrontEndAvatar.gameObject.activeInHierarchy);
		}
	}
}
