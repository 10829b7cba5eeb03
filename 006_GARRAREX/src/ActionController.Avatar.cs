using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Norravik.Smartfox.Networking;

/// <summary>ActionController's avatar parts: its name tag, its Avakin and its animations.</summary>
public partial class ActionController
{
	public NameTag NameTag { get; set; }
	public AvakinController AvakinController { get; set; }
	public AnimationController AnimationController { get; set; }

	/// <summary>The item the avatar is using (riding, sitting on, playing), if any.</summary>
	public ItemInteraction CurrentItemInteraction { get; set; }

	/// <summary>The avatar's name tag goes with it.</summary>
	private void OnDestroy()
	{
		if (NameTag != null && Services.Ref.UIManager.Exists && Services.UIManager.Get<Panel_NameTags>() is Panel_NameTags nameTags)
			nameTags.DisposeNameTag(SouqaId);
	}

	/// <summary>Sets the name tag up again with the current names (after a name or badge change).</summary>
	public void ReInitializeNameTag()
	{
		if (NameTag != null)
			NameTag.Setup(SouqaId, NickName, transform, false, ProcessedNickName);
	}

	/// <summary>
	/// Plays the animation the action names: a clip ("anim_path"), a clip of an actor's bundle
	/// ("bundle_key", "bundle_anim_name") or a locomotion state ("anim_state"). "loop" and "fade"
	/// default to false and true.
	/// </summary>
	public void ActionAnimation(LifeAction lAction)
	{
		if (lAction == null || lAction.m_Params == null || AvakinController == null)
			return;

		lAction.m_Params.GetValidEntry("loop", out bool loop, false);
		lAction.m_Params.GetValidEntry("fade", out bool fade, true);

		if (lAction.m_Params.GetValidEntry("anim_path", out string animPath))
		{
			AvakinController.PlayAction(animPath, loop, fade);
			return;
		}

		if (lAction.m_Params.GetValidEntry("bundle_anim_name", out string bundleAnimName) && lAction.m_Params.ContainsKey("bundle_key"))
		{
			ActionAnimationBundleFromParams(lAction.m_Params, loop, fade, bundleAnimName);
			return;
		}

		if (lAction.m_Params.GetValidEntry("anim_state", out string animState) && AnimationController != null
			&& System.Enum.TryParse(animState, true, out AnimationController.eAnimState state))
		{
			AnimationController.SetAnimationState(state, false);
			return;
		}

		LogService.LogError($"ActionController {SouqaId}: animation action without 'anim_path', 'bundle_key' or 'anim_state'");
	}

	/// <summary>
	/// Plays the clip lAnimName of the bundle that "bundle_key" names among the resources of an
	/// actor ("actor_uri" or "bundle_actor_uri", "actor://ID"; this avatar's own actor without one).
	/// </summary>
	public void ActionAnimationBundleFromParams(Dictionary<string, object> lParams, bool lLoop, bool lFade, string lAnimName)
	{
		if (AvakinController == null || lParams == null || !lParams.GetValidEntry("bundle_key", out string bundleKey))
			return;

		NetActor actor = NetActor;
		if (lParams.GetValidEntry("actor_uri", out string actorUri) || lParams.GetValidEntry("bundle_actor_uri", out actorUri))
		{
			int schemeEnd = actorUri.IndexOf("://", System.StringComparison.Ordinal);
			string actorId = schemeEnd >= 0 ? actorUri.Substring(schemeEnd + 3) : actorUri;
			actor = Services.LifeClient.NetActorSystem != null ? Services.LifeClient.NetActorSystem.GetActor(actorId) : null;
		}

		string bundleUri = actor != null ? actor.GetResourceURL(bundleKey) : null;
		if (bundleUri == null)
		{
			LogService.LogError($"ActionController {SouqaId}: no bundle with key '{bundleKey}' for animation '{lAnimName}'");
			return;
		}

		AvakinController.PlayAction(string.Join("/", bundleUri, lAnimName), lLoop, lFade);
	}
}
