using System.Collections;
using System.Collections.Generic;

using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;

using Homebrew.Data;

using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

namespace Smartfox.Networking.Components
{
	/// <summary>
	/// This actor holds a DataBucket, which is a Homebrew construct
	/// Homebrew types can call this actors DataBucket.GetData(key) to retrieve data sent from a smartfox function.
	///
	/// Call the GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(BUCKET_NAME).GetData(key)
	/// where GetType is the json type eg int, string, bool, moduledatefloat,
	/// and key is the mapping to the value from smartfox to this actor.
	/// Also ensure you pass the key exactly - same as smartfox
	///
	/// Example json to setup this actor on popup.
	/// {
	/// 	"type": "actor_start",
	/// 	"data":
	/// 	{
	/// 		"title": "data_binding_proxy",
	/// 		"params":
	/// 		{
	/// 			"bucket_name": "game1",
	/// 			"scene": "salon_mini_game_1.scene.json"
	/// 		}
	/// 	}
	/// }
	///
	/// This works for clearing the bucket on popup close
	/// {
	/// 	"type": "actions",
	/// 	"data":
	/// 	[
	/// 		{
	/// 			"type": "actor_action",
	/// 			"target_title": "data_binding_proxy",
	/// 			"data":
	/// 			{
	/// 				"action": "clear_data"
	/// 			}
	/// 		}
	/// 	]
	/// }
	/// 
	/// </summary>
	
	[NetActorComponent("data_binding_proxy", 1)]
	public class DataBindingProxyComponent : NetActorComponent
	{
		#region params_from_json
		/// <summary>
		/// Action names the server sends in actor_action messages to this component.
		/// </summary>
		private const string ACTION_UPDATE_BINDING_DATA = "update_binding_data";
		private const string ACTION_CLEAR = "clear_data";
		#endregion params_from_json
		
		#region cached_data
		/// <summary>
		/// Set once by Initialize. Updates, clear and OnDestroy all address the bucket by this
		/// name.
		/// </summary>
		private string m_ActiveBucketName = "";
		#endregion cached_data
		
		#region life_cycle
		/// <summary>
		/// Without bucket_name the actor starts with no name to register a bucket under.
		/// </summary>
		protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
		{
			//create our params with JSON, these params are needed to start this actor
			if (!lJsonData.GetValidEntry("bucket_name", out string bucket_name, null))
			{
				LogService.LogError("No bucket name Initialize data_binding_proxy"); 
				yield break;
			}
			
			m_ActiveBucketName = bucket_name;
			
			yield return null;
		}

		void OnDestroy()
		{
			// Removes the bucket with the actor so that stale values are not left behind for
			// bindings.
			GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.DeregisterBucket(m_ActiveBucketName);
			m_ActiveBucketName = "";
		}
		#endregion life_cycle

		#region action_callbacks
		[NetActionProcessor(ACTION_UPDATE_BINDING_DATA)]
		private IEnumerator ActionUpdateData(ExecutionContext context, LifeAction action)
		{
			if (action.m_Params.GetValidEntry("bucket_data", out Dictionary<string, object> bucket_data, new Dictionary<string, object>()))
			{
				//directly push all data into a bucket registered to HomebrewManager.DataBucketController
				//You can then call GetData(key) straight away as the key will already be registerd.
				DataBucket bucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(m_ActiveBucketName);

				if (bucket != null)
				{
					// The first update registers the bucket and later ones merge into it, so keys
					// from earlier updates are kept.
					bucket.Merge(bucket_data);
				}
				else
				{
					GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.RegisterBucket(m_ActiveBucketName, bucket_data); 
				}
				
				yield return null;
			}
		}
		
		[NetActionProcessor(ACTION_CLEAR)]
		private IEnumerator ClearData(ExecutionContext context, LifeAction action)
		{
			//clear bucket on post
			GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(m_ActiveBucketName)?.ClearData();
			
			yield return null;
		}
		#endregion action_callbacks
	}
}
