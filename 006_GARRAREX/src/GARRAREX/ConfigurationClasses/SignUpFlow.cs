/*
 * Holds the sign-up flow settings from the SignUpFlowV4 entry, with helpers that turn them into
 * runtime values. The helpers give a random reaction animation name, a bounds-checked auto-select
 * avatar index, dressing room data built from float arrays, and an item picker category with a
 * default fallback. FtueVersionRequest posts the user's FTUE version to a Golem endpoint and
 * returns the deeplink from the reply, or null on any failure.
 */
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.WebService;
using UnityEngine;
using Brivator;
using GARRAREX.Utils.Extensions;
using System.Collections.Generic;
using System.Linq;
using WebRequest = GARRAREX.WebService.WebRequest;

namespace GARRAREX.ConfigurationClasses {
	public class SignUpFlow {
		public bool ShowCustomise = true;
		public bool ShowHighlight = true;
		public bool SortDefaultAvakinData = true;
		public bool AutoSelectAvatar = true;
		public bool ShowRandomiseButton = true;
		public bool PrepopulateUsername = true;
		public ItemPickerConfig ItemPicker;
		public ReactionAnimation FemaleReactions;
		public ReactionAnimation MaleReactions;
		public bool ShowUsername;
		public bool ShowHighlightIndefinitely;
		public int AutoSelectAvatarIndex;
		public AvakinDataConfig[] AvatarDisplayData;
		public ThemeRoomConfig RoomConfig;
		public Dictionary<string, object> NewUserLoadingData;
		public string[] BootStateOrder;

		/// <summary>
		/// True only when BootStateOrder holds at least one entry; null and empty both count as
		/// absent.
		/// </summary>
		public bool HasBootStateOrder => !(BootStateOrder == null || BootStateOrder.Length == 0);
		/// <summary>
		/// The V2 flow is signalled by an AvatarSetupFlow step anywhere in the boot order.
		/// HasBootStateOrder is checked first so Contains never runs on a null array.
		/// </summary>
		public bool IsV2SignupFlow => HasBootStateOrder && BootStateOrder.Contains("AvatarSetupFlow");

		/// <summary>
		/// Picks the female or male set, then the Final or Selection list, and returns a random
		/// entry from it. A missing set or an empty list gives null.
		/// </summary>
		public string GetReaction(bool isFemale, bool isFinal) {
			var reactionSet = isFemale ? FemaleReactions : MaleReactions;
			
			if (reactionSet == null) {
				return null;
			}
			
			var reactions = isFinal ? reactionSet.Final : reactionSet.Selection;

			if (reactions == null || reactions.Length == 0) {
				return null;
			}

			// Random.Range with int arguments excludes the upper bound, so a list of 3 yields
			// index 0, 1 or 2.
			return reactions[Random.Range(0, reactions.Length)];
		}

		/// <summary>
		/// Checks AutoSelectAvatarIndex against AvatarDisplayData and falls back to 0 on any
		/// problem. For example, index 5 with 3 entries asserts and returns 0, and so does an empty
		/// array.
		/// </summary>
		public int GetAutoSelectAvatarIndex() {
			if (AvatarDisplayData == null || AvatarDisplayData.Length == 0) {
				DebugAssert.Message("Error: AvatarDisplayData is null or empty. Cannot auto select avatar.");
				return 0;
			}
			
			if (AutoSelectAvatarIndex < 0 || AutoSelectAvatarIndex >= AvatarDisplayData.Length) {
				DebugAssert.Message(ZString.Format("Error: AutoSelectAvatarIndex is out of bounds of the AvatarDisplayData array. Index: {0}, Array Length: {1}", AutoSelectAvatarIndex, AvatarDisplayData.Length));
				return 0;
			}

			return AutoSelectAvatarIndex;
		}

		/// <summary>
		/// Returns null when RoomConfig is absent. Missing Offset or Rotation arrays become zero
		/// vectors through GetVector3.
		/// </summary>
		public Theme.DressingRoomData GetDressingRoomData() {
			if (RoomConfig == null) {
				return null;
			}
			
			var offset = GetVector3(RoomConfig.Offset);
			var rotation = GetVector3(RoomConfig.Rotation);

			return new Theme.DressingRoomData(RoomConfig.Path, RoomConfig.Version, offset, rotation);
		}

		/// <summary>
		/// Copies the values into x, y and z by index, so it expects at most three values. A null
		/// array gives Vector3.zero, and a short array leaves the remaining axes at 0; for example,
		/// {2, 5} gives (2, 5, 0).
		/// </summary>
		public static Vector3 GetVector3(float[] values) {
			if (values == null) {
				return Vector3.zero;
			}
			
			var result = new Vector3();

			for (var i = 0; i < values.Length; ++i) {
				result[i] = values[i];
			}

			return result;
		}

		/// <summary>
		/// Holds the dressing room path and version, plus offset and rotation arrays that
		/// GetDressingRoomData reads through GetVector3.
		/// </summary>
		public class ThemeRoomConfig {
			public string Path;
			public int Version;
			public float[] Offset;
			public float[] Rotation;
		}

		public class AvakinDataConfig {
			public bool IsFemale;
			public int Index;
			public float[] Position;
		}

		public class ItemPickerConfig {
			private const string DefaultCategory = "TypeAvakin";
			
			public string CategoryName;
			public string FilteredTag;
			public string[] BlockedCategories;

			/// <summary>
			/// A null or empty CategoryName uses TypeAvakin directly. An unknown name logs an error
			/// and also falls back to TypeAvakin.
			/// </summary>
			public ItemPickerCategory GetCategory() {
				if (string.IsNullOrEmpty(CategoryName)) {
					return ItemPickerCategoryData.GetCategory(DefaultCategory);
				}

				var category = ItemPickerCategoryData.GetCategory(CategoryName);

				if (category != null) {
					return category;
				}
				
				LogService.LogError("Error: ItemPickerConfig - Category not found: " + CategoryName);
				return ItemPickerCategoryData.GetCategory(DefaultCategory);
			}
		}

		public class ReactionAnimation {
			public string[] Selection; // On each tag selection
			public string[] Final; // After randomising (Use miscellaneous)
		}

		/// <summary>
		/// Reads the SignUpFlowV4 entry and returns null after an assertion if it is missing, so
		/// callers must null-check the result.
		/// </summary>
		public static SignUpFlow GetConfig() {
			if (Services.Configuration.GetValue<SignUpFlow>("SignUpFlowV4", out var config)) {
				return config;
			}
				
			DebugAssert.Message("Error: SignUpFlow config not found");
			return null;
		}
		
		/// <summary>
		/// Builds a Golem POST request carrying the user's FtueVersion, sends it on the Ugc channel
		/// and awaits completion. A non-success status logs the status, code, API and errors and
		/// returns null. A success with no valid deeplink entry also logs and returns null.
		/// </summary>
		public static async UniTask<string> FtueVersionRequest() {
			var (url, type) =
				WebServices.CreateGolemRequestDetails("glm/1/ftue_version/post/1");

			var parameters = new Dictionary<string, object>
				{ { "ftue_version", Services.User.FtueVersion } };

			var request = new WebRequest(url, parameters, type, eHTTPMethod.POST);

			WebServices.SubmitRequest(request, WebServices.eRequestChannel.Ugc);

			// The request is submitted before its UniTask is awaited, so the await waits on a
			// request already in flight.
			await request.UniTask;

			if (request.ResponseStatus != eResponseStatus.Success) {
				LogService.LogError(ZString.Format("FTUE Version request - Failed to fetch ftue version lookup from Golem with status '{0}', code '{1}' url '{2}' and error: '{3}'",
					request.ResponseStatus, request.StatusCode, request.API, request.ExtractResponseErrors()));
				return null;
			}
			
			if (request.ResponseData.GetValidEntry("deeplink", out string deeplink)) {
				return deeplink;
			}
			
			LogService.LogError("FTUE Version request - Failed to extract deeplink from response for version: " + Services.User.FtueVersion);
			return null;
		}
	}
}
