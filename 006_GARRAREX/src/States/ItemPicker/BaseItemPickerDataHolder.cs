/*
 * Keeps a list of item picker data sets, picks one as current, and builds its filtered and sorted
 * item list. Making data current compares filter hashes. On a change it fetches every item once
 * through GetInitialItemList, which drops any item that a reject predicate matches. It then walks
 * the current route one category at a time through callback-driven filtering, fills each
 * category's children, and raises OnItemDataFiltered. GetItems reads the last route category's
 * items, or the override items, and sorts them by SortStyle. Most public members read m_Current,
 * so AddData or SetCurrentData must have set it first.
 */
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Inventory;
using Inventory.Interfaces;
using JetBrains.Annotations;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Ugc.Core;

namespace States.ItemPicker
{
	public class BaseItemPickerDataHolder
	{
		/// <summary>
		/// Static, so listeners on every holder hear it; raised only when a real fetch-and-filter
		/// pass starts.
		/// </summary>
		public static event Action OnItemDataBeginFiltering;
		/// <summary>
		/// Raised by OnDataFiltered, which also ends the paths that skip filtering, so listeners
		/// hear it after every switch or refresh.
		/// </summary>
		public static event Action OnItemDataFiltered;
		
		private SortState m_SortStyle;

		/// <summary>
		/// The last entry counts as the newest for the parameterless SetCurrentData, DirtyNextData
		/// and UpdateItemData.
		/// </summary>
		List<ItemPickerData> m_DataList = new List<ItemPickerData>(2);

		[JsonIgnore]
		protected ItemPickerData m_Current;
		[JsonIgnore]
		List<IItemPickerItem> m_InitialItems;
		/// <summary>
		/// Tag indices for the fashion sort, looked up on first use and then reused.
		/// </summary>
		[JsonIgnore] private List<int> m_FashionSortIndex;

		public SortState SortStyle
		{
			get => m_SortStyle;
			set
			{
				m_SortStyle = value;
			}
		}

		public Action<IItemPickerItem, List<string>> OnItemSelected { get; private set; }

		public BaseItemPickerDataHolder(Action<IItemPickerItem, List<string>> itemCallback)
		{
			OnItemSelected = itemCallback;
		}
		
		/// <summary>
		/// True only when one data set is held and its route has at most one category. Example: one
		/// data with a route of two gives false, because a category can still be popped.
		/// </summary>
		public bool IsOnLastLayer()
		{
			if (m_DataList.Count > 1)
			{
				return false;
			}

			if (m_Current != null && m_Current.Route.Count > 1)
			{
				return false;
			}
			
			return true;
		}

		public void AddData(ItemPickerData data)
		{
			m_DataList.Add(data);
			// The first data added becomes current at once and starts the first pass; later
			// additions wait for an explicit SetCurrentData.
			if (m_DataList.Count == 1)
			{
				SetCurrentData(data.Id);
			}
		}

		public void RemoveData(ItemPickerData data)
		{
			m_DataList.Remove(data);
		}

		public void RemoveData(string id)
		{
			var found = m_DataList.Find(d => d.Id == id);
			if (found != null)
			{
				m_DataList.Remove(found);
			}
		}

		/// <summary>
		/// Makes the data with this Id current. A matching hash keeps the cached items and only
		/// reports completion; otherwise the initial list is dropped and a full pass starts without
		/// being awaited.
		/// </summary>
		public void SetCurrentData(string id)
		{
			var found = m_DataList.Find(d => d.Id == id);
			if (found != null)
			{
				var allowFilter = true;
				// Checked before m_Current is replaced, so the old data's stored FilterHash is
				// compared with the new data's freshly generated hash.
				if (AreDataHashesTheSame(m_Current, found))
				{
					allowFilter = false;
				}
				
				m_Current = m_DataList.Find(d => d.Id == id);
				// Stored so the next switch or RefreshCurrent has a hash to compare against.
				m_Current.FilterHash = m_Current.GenerateHash();

				if (allowFilter)
				{
					m_InitialItems = null;
					OnCurrentChanged().Forget();
				}
				else
				{
					OnDataFiltered();
				}
			}
			else
			{
				// An unknown Id leaves m_Current and the cached items unchanged.
				LogService.LogError(ZString.Format("Tried to show a dead ID - {0}", id));
			}
		}

		[Obsolete("Use SetCurrentData(string id) instead")]
		public void SetCurrentData()
		{
			if (m_DataList.Count >= 1)
			{
				var found = m_DataList[m_DataList.Count - 1];
				var allowFilter = true;
				if (AreDataHashesTheSame(m_Current, found))
				{
					allowFilter = false;
				}
				
				found.PassItemData(m_Current);
				m_Current = found;
				m_Current.FilterHash = m_Current.GenerateHash();

				if (allowFilter)
				{
					m_InitialItems = null;
					OnCurrentChanged().Forget();
				}
				else
				{
					OnDataFiltered();
				}
			}
			else
			{
				m_Current = null;
			}
		}

		public void DirtyNextData(ItemPickerData previous)
		{
			// A null previous never matches, so the newest entry is marked dirty in that case,
			// forcing its next comparison to report a change.
			if (m_DataList.Count >= 1)
			{
				var found = m_DataList[m_DataList.Count - 1];
				if (found != null && !AreDataHashesTheSame(previous, found))
				{
					found.IsDirty = true;
				}
			}
		}
		
		/// <summary>
		/// Hands the current data to the newest entry; with an empty list the Count - 1 index
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public void UpdateItemData()
		{
			var previous = m_Current;
			m_DataList[m_DataList.Count - 1].PassItemData(previous);
		}
		
		public void RefreshCurrent()
		{
			// Compares m_Current with itself, so a refetch happens only when it is null or dirty,
			// or when its settings now hash differently from the stored FilterHash; override items
			// always count as unchanged.
			if (!AreDataHashesTheSame(m_Current, m_Current))
			{
				m_InitialItems = null;
				OnCurrentChanged().Forget();
			}
			else
			{
				OnDataFiltered();
			}
		}

		async UniTask OnCurrentChanged()
		{
			// Override items bypass filtering entirely, since RetrieveItems returns them as they
			// are.
			if (m_Current == null || m_Current.HasOverrideItems)
			{
				OnDataFiltered();
				return;
			}
			
			ActionExtension.AttemptInvoke(OnItemDataBeginFiltering);
			
			if (m_InitialItems == null)
			{
				// Read once so the spinner push and pop stay paired, even if UGC init finishes
				// during the await.
				var isUgcInitComplete = UgcItemController.IsInitComplete;
				// Captured to detect whether another switch replaced m_Current while the fetch was
				// pending.
				var current = m_Current;
				if (! isUgcInitComplete)
				{
					UIManager.PushSpinner("LoadingInitialItems");
				}

				var initialItems = await GetInitialItemList(current);

				if (! isUgcInitComplete)
				{
					UIManager.PopSpinner("LoadingInitialItems");
				}

				// A newer change of current data runs its own fetch and filter.
				if (current != m_Current)
				{
					return;
				}

				m_InitialItems = initialItems;
			}

			// Rehashed so the stored hash matches the settings the route is filtered with.
			m_Current.FilterHash = m_Current.GenerateHash();
			// Each route category filters the previous one's items, starting from m_InitialItems;
			// an empty route just reports completion.
			if (m_Current.Route.Count > 0)
			{
				LoopRoute(0, m_Current.Route.Count, OnDataFiltered);
			}
			else
			{
				OnDataFiltered();
			}
		}

		/// <summary>
		/// Snapshots the data's settings, the player's level and the active shop filters into
		/// reject predicates, then keeps only the items that no predicate matches. Derived holders
		/// can replace it.
		/// </summary>
		protected virtual async UniTask<List<IItemPickerItem>> GetInitialItemList([NotNull] BaseItemPickerData currentData)
		{
			var gender = currentData.CurrentGender;
			var ownershipCheck = currentData.OwnershipCheck;
			var allowHiddenItems = currentData.AllowHiddenItems;
			var ignoreHiddenForOwnership = currentData.IgnoreHiddenForOwnershipCheck;
			
			// A null level turns the check off; otherwise items above the player's level are
			// rejected. Example: XPLevel 10 and item Level 12 gives rejected.
			int? level = !currentData.AllowLevelLockedItems ? User.XPLevel : null;
			var itemTagFilter = currentData.TabRequiredTags;
			var requiredTags = currentData.RequiredTags;
			var restrictedTags = currentData.RestrictedTags;
			var excludeTags = currentData.ExcludeTags;
			var specificItems = currentData.SpecificItems;
			var alwaysShowNativeEComItems = currentData.AlwaysShowNativeEComItems;
			var includeUgcItems = currentData.IncludeUgcItems;
			
			ICollection<IItemPickerItem> all = await ItemManager.GetAllItems();
			var items = new List<IItemPickerItem>(all.Count);
			
			// A predicate returning true rejects the item. Null items, default equipment and
			// bundles are always rejected; UGC items are rejected unless they are included.
			var predicates = new List<Predicate<IItemPickerItem>>
					{
						static iItem => iItem == null,
						iItem => !includeUgcItems && iItem is UgcItem,
						static iItem => iItem is IEquipmentItem { IsDefaultItem: true },
						static iItem => iItem is ShopItem {IsBundle: true}
					};

			if(gender != ShopItem.eGender.ANY)
			{
				var avakinTypeIndex = ShopItemIndex.AvakinType.Index();
				bool GenderFilter(IItemPickerItem iItem)
				{
					// With a gender set, any item that is not equipment is rejected. Avatar-type
					// equipment is rejected when its gender is set and differs; other equipment
					// types pass.
					return iItem is not IEquipmentItem equipment || (equipment.Type == avakinTypeIndex && equipment.Gender != ShopItem.eGender.NONE && equipment.Gender != gender);
				}
				predicates.Add(GenderFilter);
			}

			switch (ownershipCheck)
			{
				case BaseItemPickerData.OwnedState.All:
				{
					bool ItemOwnershipFilter(IItemPickerItem itemPickerItem)
					{
						// All: visible items are kept; hidden ones are kept only if owned and
						// hidden items are allowed.
						if (itemPickerItem.Hidden && (!User.IsItemOwned(itemPickerItem, ignoreHiddenForOwnership) || !allowHiddenItems))
						{
							return true;
						}

						return false;
					}
					predicates.Add(ItemOwnershipFilter);
					break;
				}
				case BaseItemPickerData.OwnedState.Owned:
				{
					bool ItemOwnershipFilter(IItemPickerItem itemPickerItem)
					{
						// Owned: only owned items are kept, and hidden ones only if hidden items
						// are allowed.
						if (User.IsItemOwned(itemPickerItem, ignoreHiddenForOwnership) && (allowHiddenItems || !itemPickerItem.Hidden))
						{
							return false;
						}

						return true;
					}
					predicates.Add(ItemOwnershipFilter);
					break;
				}
				case BaseItemPickerData.OwnedState.Unowned:
				{
					bool ItemOwnershipFilter(IItemPickerItem itemPickerItem)
					{
						if (User.IsItemOwned(itemPickerItem, ignoreHiddenForOwnership))
						{
							// Unowned: owned items are rejected, except native e-commerce products
							// when alwaysShowNativeEComItems is set; those and unowned items then
							// pass the hidden rule.
							if (alwaysShowNativeEComItems && (itemPickerItem as ShopItem)?.IsNativeEComProduct() == true)
							{
								return !allowHiddenItems && itemPickerItem.Hidden;
							}
							
							return true;
						}

						return !allowHiddenItems && itemPickerItem.Hidden;
					}
					
					predicates.Add(ItemOwnershipFilter);
					break;
				}
				case BaseItemPickerData.OwnedState.WishList:
				{
					bool ItemOwnershipFilter(IItemPickerItem itemPickerItem)
					{
						// WishList: only items on the wish list are kept.
						return !WishListManager.IsWishListItem(itemPickerItem);
					}
					predicates.Add(ItemOwnershipFilter);
					break;
				}
			}

			bool LevelFilter(IItemPickerItem itemPickerItem)
			{
				if (level != null && level.Value < itemPickerItem.Level)
					return true;
				return false;
			}
			predicates.Add(LevelFilter);
			
			// Every shop filter is read under ActiveShopId, and each flag that is on adds one more
			// predicate.
			if (ShopUtils.CurrentFilters != null)
			{
				var checkSale = ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].Sale
				                || ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].SaleTabOverride;
				var checkCostType = ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].CurrencyFilters.Count > 0;
				if (checkSale || checkCostType)
				{
					bool SaleCurrencyFilter(IItemPickerItem itemPickerItem)
					{
						// Non-shop items are rejected whenever the sale or currency check is on.
						if (itemPickerItem is not ShopItem shopItem)
							return true;
    
						if (checkSale && !shopItem.OnSale)
							return true;
    
						// With a non-empty currency list, unlisted cost types are rejected.
						// Example: list {Coins} and an item costing Gems gives rejected.
						return checkCostType && !ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].CurrencyFilters.Contains(shopItem.CostType);
					}
					predicates.Add(SaleCurrencyFilter);
				}

				if (ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].New)
				{
					bool NewShopItemFilter(IItemPickerItem iItem)
					{
						if (iItem is not ShopItem shopItem)
							return true;
                            
						// Keeps only shop items flagged new.
						return !shopItem.New;
					}
					predicates.Add(NewShopItemFilter);
				}

				if (ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].LevelLock)
				{
					bool LevelLockFilter(IItemPickerItem itemPickerItem)
					{
						// Rejects items with Level 0 or below, so only level-locked items remain.
						return itemPickerItem.Level <= 0;
					}
					predicates.Add(LevelLockFilter);
				}
				
				if (ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].CurrencyFilter != ShopItem.Types.eCostType.None)
				{
					bool CostTypeTypeFilter(IItemPickerItem iItem)
					{
						if (iItem is not ShopItem shopItem)
							return true;
						// Keeps only shop items whose cost type equals the single currency filter.
						return shopItem.CostType != ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].CurrencyFilter;
					}
						
					predicates.Add(CostTypeTypeFilter);
				}

				if (ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].ColorSelect)
				{
					bool ColorSelectSetsFilter(IItemPickerItem itemPickerItem)
					{
						if (itemPickerItem is not IColourItem colourItem)
							return true;
						// Keeps only colour items that have colour sets.
						return !colourItem.HasColorSets;
					}
					
					predicates.Add(ColorSelectSetsFilter);
				}
			}

			if (specificItems != null)
			{
				bool SpecificItemsFilter(IItemPickerItem itemPickerItem)
				{
					// Keeps only items whose ID is listed.
					return !specificItems.Contains(itemPickerItem.ID);
				}
				
				predicates.Add(SpecificItemsFilter);
			}

			if (itemTagFilter != null)
			{
				bool ItemTagFilter(IItemPickerItem item)
				{
					// Items pass the tab and required tag sets only when their Any check succeeds,
					// pass restricted tags only when All succeeds, and are dropped when the
					// excluded set's Any succeeds.
					return !itemTagFilter.Any(item);
				}
				
				predicates.Add(ItemTagFilter);
			}
					
			if (requiredTags != null)
			{
				bool RequiredTagsFilter(IItemPickerItem item)
				{
					return !requiredTags.Any(item);
				}
				
				predicates.Add(RequiredTagsFilter);
			}

			if (restrictedTags != null)
			{
				bool RestrictedTagsFilter(IItemPickerItem item)
				{
					return !restrictedTags.All(item);
				}
						
				predicates.Add(RestrictedTagsFilter);
			}

			if (excludeTags != null)
			{
				bool ExludedTagsFilter(IItemPickerItem item)
				{
					return excludeTags.Any(item);
				}
						
				predicates.Add(ExludedTagsFilter);
			}

			foreach (var iItemPickerItem in all)
			{
				// Order in all is kept, so the result keeps the source order until sorting.
				if (! IsValid(iItemPickerItem, predicates)) continue;
				items.Add(iItemPickerItem);
			}
			
			return items;
		}

		/// <summary>
		/// Stops at the first predicate that returns true, so later predicates never run for an
		/// already rejected item; an empty list accepts everything.
		/// </summary>
		private static bool IsValid(IItemPickerItem item, IEnumerable<Predicate<IItemPickerItem>> predicates)
		{
			foreach (var predicate in predicates)
			{
				if (predicate.Invoke(item))
				{
					return false;
				}
			}
			return true;
		}

		void OnDataFiltered()
		{
			if (m_Current != null)
			{
				// Clearing the dirty flag lets the next hash comparison report the data as
				// unchanged.
				m_Current.IsDirty = false;
			}
			ActionExtension.AttemptInvoke(OnItemDataFiltered);
		}

		

		/// <summary>
		/// Recursive walk of the route. The category at index filters the items of index - 1, or
		/// m_InitialItems at index 0, stores them, and fills its children before the next index
		/// starts. Example: a route of 3 processes 0, 1, 2, then runs callback once.
		/// </summary>
		void LoopRoute(int index, int max, Action callback)
		{
			if (index >= max)
			{
				ActionExtension.AttemptInvoke(callback);
				return;
			}
			// Reads m_Current on each step, so each category filters the previous category's
			// stored items.
			var items = index - 1 < 0 ? m_InitialItems : m_Current.Route[index - 1].Items;
			FilterByStyle(items, m_Current.Route[index], (filtered) =>
															{
																m_Current.Route[index].Items = filtered;
																AssignChildrenItems(m_Current.Route[index], () =>
																									   {
																										   var v = index;
																										   v++;
																										   index = v;
																										   LoopRoute(v, max, callback);
																									   });
															});
		}

		public ItemPickerData ContainsMoreThanOne()
		{
			// Null when only one data set is held, even if a current one exists.
			return m_DataList.Count > 1 ? m_Current : null;
		}

		public ItemPickerData GetCurrent()
		{
			return m_Current;
		}


		public List<IItemPickerItem> GetItems(bool autoSort = true, bool standardShopSort = false)
		{
			var lastRoute = m_Current?.GetLast();
			// A dirty recent-purchase category is refiltered from the unfiltered list before
			// reading, since its items change outside the normal pass.
			if (lastRoute is RecentPurchaseItemPickerCategory {IsDirty: true} recentPurchase)
			{
				lastRoute.Items = recentPurchase.FilterItems(m_InitialItems);
			}
			
			var items = RetrieveItems();

			if (items == null)
			{
				return new List<IItemPickerItem>();
			}

			if (!autoSort)
			{
				return items;
			}
			
			// Categories with OverrideSort keep their filtered order.
			if (lastRoute != null && lastRoute.OverrideSort)
			{
				return items;
			}

			SortItems(items, standardShopSort);
			return items;

		}

		/// <summary>
		/// States not listed fall to default and leave the order unchanged; standardShopSort
		/// selects the Standard comparers for the four price and name shop sorts.
		/// </summary>
		private void SortItems(List<IItemPickerItem> items, bool standardShopSort = false)
		{
			switch (m_SortStyle)
			{
				default:
					return;
				case SortState.Fashion:
					if (m_FashionSortIndex == null)
					{
						// Passed to ItemPickerSort in bronze, silver, gold order.
						m_FashionSortIndex = new List<int>(3);
						m_FashionSortIndex.Add(ShopItem.DefaultLookupTable.TagMap.IndexOf("FEATURE_Fashion_Game_Bronze"));
						m_FashionSortIndex.Add(ShopItem.DefaultLookupTable.TagMap.IndexOf("FEATURE_Fashion_Game_Silver"));
						m_FashionSortIndex.Add(ShopItem.DefaultLookupTable.TagMap.IndexOf("FEATURE_Fashion_Game_Gold"));
					}
					
					items.Sort(new ItemPickerSort(m_FashionSortIndex));
					break;
				case SortState.Id:
					items.Sort(ItemPickerSort.CompareId);
					break;
				case SortState.Alphabetical:
					// Uses string.CompareTo, which is culture-sensitive.
					items.Sort((item, itemPickerItem) => { return item.Name.CompareTo(itemPickerItem.Name); });
					break;
				case SortState.OwnedToTop:
					items.Sort(ItemPickerSort.CompareOwned);
					break;
				case SortState.ShopAtoZ:
					if (standardShopSort)
						items.Sort(ShopSort.StandardAtoZ);
					else
						items.Sort(ShopSort.AtoZ);
					break;
				case SortState.ShopZtoA:
					if (standardShopSort)
						items.Sort(ShopSort.StandardZtoA);
					else
						items.Sort(ShopSort.ZtoA);
					break;
				case SortState.BundleAtoZ:
					items.Sort(ShopSort.BundleAtoZ);
					break;
				case SortState.BundleZtoA:
					items.Sort(ShopSort.BundleZtoA);
					break;
				case SortState.ShopHighLow:
					if (standardShopSort)
						items.Sort(ShopSort.StandardHighLow);
					else
						items.Sort(ShopSort.HighLow);
					break;
				case SortState.ShopLowHigh:
					if (standardShopSort)
						items.Sort(ShopSort.StandardLowHigh);
					else
						items.Sort(ShopSort.LowHigh);
					break;
				case SortState.ShopNewOverride:
					items.Sort(ShopSort.CustomNewShopSort);
					break;
				case SortState.ShopNewtoOld:
					items.Sort(ShopSort.NewOld);
					break;
				case SortState.ShopOldtoNew:
					items.Sort(ShopSort.OldNew);
					break;
				case SortState.EditApartment:
					items.Sort(ShopSort.EditApartment);
					break;
				case SortState.TheLook:
					items.Sort(ShopSort.TheLook);
					break;
			}
		}

		/// <summary>
		/// Override items win over the route; a missing last category yields an empty list.
		/// </summary>
		List<IItemPickerItem> RetrieveItems()
		{
			if (m_Current == null)
			{
				return new List<IItemPickerItem>();
			}
			else if (m_Current.HasOverrideItems)
			{
				return m_Current.OverrideItems;
			}
			else
			{
				var cat = GetLastRoute();
				if (cat == null)
				{
					return new List<IItemPickerItem>();
				}

				return cat.Items;
			}
		}

		/// <summary>
		/// The category's ThreadedFilter produces its items, then a non-empty BrandIDs list keeps
		/// only matching brands before onComplete receives the result.
		/// </summary>
		void FilterByStyle(List<IItemPickerItem> originalItems, ItemPickerCategory cat, Action<List<IItemPickerItem>> onComplete)
		{
			cat.ThreadedFilter(originalItems, (filtered) =>
			                                {
				                                if (m_Current.BrandIDs != null && m_Current.BrandIDs.Count > 0)
				                                {
					                                var checkedItems = new List<IItemPickerItem>();
					                                
					                                foreach (var v in filtered)
					                                {
						                                if (m_Current.BrandIDs.Contains(v.BrandID))
						                                {
							                                checkedItems.Add(v);
						                                }
					                                }

					                                ActionExtension.AttemptInvoke(onComplete, checkedItems);
				                                }
				                                else
				                                {
					                                ActionExtension.AttemptInvoke(onComplete, filtered);
				                                }
			                                });
		}

		public List<IItemPickerItem> GetRecent()
		{
			return m_Current.RecentItems;
		}

		void AssignChildrenItems(ItemPickerCategory cat, Action callback)
		{
			// Null children complete at once; otherwise the children are filled one by one.
			var children = cat.GetChildrenCategories(m_Current);;
			if (children == null)
			{
				 ActionExtension.AttemptInvoke(callback);
				 return;
			}

			LoopChildren(0, children.Count, callback, cat, children);
		}

		/// <summary>
		/// Sequential: each child is filled from the parent's items before the next child starts,
		/// and callback runs once after the last.
		/// </summary>
		void LoopChildren(int index, int max, Action callback, ItemPickerCategory cat, List<ItemPickerCategory> children)
		{
			if (index >= max)
			{
				ActionExtension.AttemptInvoke(callback);
				return;
			}
			CheckForChildIsFolder(cat, children[index], (filtered) =>
			                                            {
				                                            children[index].Items = filtered;
				                                            var v = index;
				                                            v++;
				                                            index = v;
				                                            LoopChildren(v, max, callback, cat, children);
			                                            });
		}

		/// <summary>
		/// Synchronous variant. Non-folder children filter the parent's items, with the brand
		/// restriction applied; folders recurse into their own children, store each result, and
		/// return the union without duplicates. Example: grandchildren [A,B] and [B,C] give
		/// [A,B,C].
		/// </summary>
		List<IItemPickerItem> CheckForChildIsFolder(ItemPickerCategory parent, ItemPickerCategory child)
		{
			var filteredItems = new List<IItemPickerItem>();
			if (!(child is FolderItemPickerCategory))
			{
				var itemsToFilter = child.FilterItems(parent.Items);
				if (m_Current.BrandIDs != null && m_Current.BrandIDs.Count > 0)
				{
					foreach (var v in itemsToFilter)
					{
						if (m_Current.BrandIDs.Contains(v.BrandID))
						{
							filteredItems.Add(v);
						}
					}
				}
				else
				{
					filteredItems.AddRange(itemsToFilter);
				}
			}
			else
			{
				var grandChildren = child.GetChildrenCategories(m_Current);
				if (grandChildren != null)
				{
					for (var i = 0; i < grandChildren.Count; i++)
					{
						var cc = grandChildren[i];
						var filtered = CheckForChildIsFolder(parent, cc);
						cc.Items = filtered;
						
						foreach (var v in filtered)
						{
							if (!filteredItems.Contains(v))
							{
								filteredItems.Add(v);
							}
						}
					}
				}
			}

			return filteredItems;
		}
		
		/// <summary>
		/// Callback-driven counterpart used during the route walk; a folder without children yields
		/// an empty list.
		/// </summary>
		void CheckForChildIsFolder(ItemPickerCategory parent, ItemPickerCategory child, Action<List<IItemPickerItem>> callback)
		{
			if (!(child is FolderItemPickerCategory))
			{
				FilterByStyle(parent.Items, child, (filtered) =>
				                                   {
					                                   ActionExtension.AttemptInvoke(callback, filtered);
				                                   });
				
			}
			else
			{
				var grandChildren = child.GetChildrenCategories(m_Current);
				if (grandChildren != null)
				{
					LoopFolder(0, grandChildren.Count, callback, new List<IItemPickerItem>(), parent, grandChildren);
				}
				else
				{
					ActionExtension.AttemptInvoke(callback, new List<IItemPickerItem>());
				}
			}
		}

		/// <summary>
		/// Merges each folder child's items into one list, skipping duplicates, and passes the
		/// union to callback after the last child.
		/// </summary>
		void LoopFolder(int index, int max, Action<List<IItemPickerItem>> callback, List<IItemPickerItem> items, ItemPickerCategory parent, List<ItemPickerCategory> folderChildren)
		{
			if (index >= max)
			{
				ActionExtension.AttemptInvoke(callback, items);
				return;
			}
			CheckForChildIsFolder(parent, folderChildren[index], (filtered) =>
			                                                     {
				                                                     folderChildren[index].Items = filtered;
				                                                     foreach (var item in folderChildren[index].Items)
				                                                     {
					                                                     if (!items.Contains(item))
					                                                     {
						                                                     items.Add(item);
					                                                     }
				                                                     }

				                                                     var v = index;
				                                                     v++;
				                                                     index = v;
				                                                     LoopFolder(v, max, callback, items, parent, folderChildren);
			                                                     });
		}


		/// <summary>
		/// Children are filled synchronously so they have items as soon as the category is
		/// navigated to.
		/// </summary>
		public void AddRoute(ItemPickerCategory cat)
		{
			m_Current.AddRoute(cat);
			AddItemsToChildren(cat);
		}
		
		public void AddItemsToChildren(ItemPickerCategory cat)
		{
			var children = cat.GetChildrenCategories(m_Current);
			if (children != null)
			{
				for (var i = 0; i < children.Count; i++)
				{
					var item = children[i];
					item.Items = CheckForChildIsFolder(cat, item);
				}
			}
		}

		/// <summary>
		/// One-shot data is removed; if others remain, the newest becomes current and true is
		/// returned. Otherwise m_Current becomes null. Non-one-shot data only pops its last
		/// category; both of those cases return false.
		/// </summary>
		public bool PopLastCheckingData()
		{
			if (m_Current.IsOneShot)
			{
				RemoveData(m_Current);
				if (m_DataList.Count > 0)
				{
					SetCurrentData();
					return true;
				}

				m_Current = null;
			}
			else
			{
				m_Current.PopLast();
			}
			
			return false;
		}

		public ItemPickerCategory GetLastRoute()
		{
			return m_Current.GetLast();
		}

		public bool IsPreviousBackout(ItemPickerCategory current)
		{
			var isPreviousDataBackout = false;
			// IndexOf gives -1 for a category not in the route, so it counts as not backable, just
			// like the root at 0.
			var indexOf = m_Current.Route.IndexOf(current);
			//Check if this data can go back
			if (indexOf > 0)
			{
				isPreviousDataBackout = true;
			}
			return isPreviousDataBackout;
		}

		public void AddRecent(IItemPickerItem item)
		{
			m_Current.AddRecent(item);
		}

		public void ToggleBrand(string brand)
		{
			m_Current.ToggleBrand(brand);
		}

		public void ClearBrands()
		{
			m_Current.ClearBrands();
		}

		public List<string> GetBrands()
		{
			return m_Current.BrandIDs;
		}

		/// <summary>
		/// Pops while more than the root category remains and returns false; returns true when only
		/// the root is left and the caller should back out.
		/// </summary>
		public bool PopAndAttemptBackOut()
		{
			if (m_Current.Route != null && m_Current.Route.Count > 1)
			{
				m_Current.PopLast();
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Same only when both are non-null, next is not dirty, and either both have override items
		/// or current's stored FilterHash equals next's freshly generated hash.
		/// </summary>
		private bool AreDataHashesTheSame(BaseItemPickerData current, BaseItemPickerData next)
		{
			if (current != null && next != null)
			{
				if (next.IsDirty)
				{
					LogService.Log("HASH : was dirty");
					return false;
				}
				
				if(current.HasOverrideItems && next.HasOverrideItems)
				{
					LogService.Log("HASH : Has override items = Same");
					return true;
				}
				
				var nextHash = next.GenerateHash();
				if (current.FilterHash == nextHash)
				{
					LogService.Log("HASH : Same");
					return true;
				}
			}

			return false;
		}
	}
}
