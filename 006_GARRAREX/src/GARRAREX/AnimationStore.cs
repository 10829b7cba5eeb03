using System;
using System.Collections.Generic;
using GARRAREX.Async;

namespace GARRAREX
{
	/// <summary>
	/// The avakins' animations: the default animation set every avakin falls back on.
	/// </summary>
	public class AnimationStore
	{
		/// <summary>
		/// The bundle of the default "life" animation set. Animation bundle names end in
		/// "-bundle"; its actions are "set_life/...", as in "set_life/idle_01".
		/// </summary>
		private const string DefaultAnimPath = "set_life-bundle";

		public string GetDefaultAnimPath()
		{
			return DefaultAnimPath;
		}

		/// <summary>
		/// The animations of the player's animation items of this subcategory (by name), handed to
		/// the callback once the shop has them.
		/// </summary>
		public Future<List<AnimationItem>> GetOwnedAnimationsBySubCategoryAsync(string subcategory, Action<Future<List<AnimationItem>>> callback)
		{
			var result = Future<List<AnimationItem>>.Create(callback);
			Services.Shop.GetItemsAsync(true, false,
				item => item.AnimationParams != null && string.Equals(item.SubcategoryAsString, subcategory, StringComparison.Ordinal),
				true,
				future =>
				{
					if (!future.IsSuccess)
					{
						result.Reject(future.GetFailure());
						return;
					}

					var animations = new List<AnimationItem>();
					foreach (ShopItem item in future.Get())
					{
						animations.AddRange(item.AnimationParams.AnimationItems);
					}
					result.Resolve(animations);
				});
			return result;
		}
	}
}
