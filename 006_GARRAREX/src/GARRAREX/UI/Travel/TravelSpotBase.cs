/*
 * Base data for travel scroller entries. Each entry carries a string Id set by its constructor, a
 * cell identifier and size, and press and double-press callbacks; TriggerPress and
 * TriggerDoublePress invoke these with the entry itself. The static comparers order entries by
 * area title or AreaId, and they read TravelSpotData only. TravelSpotData wraps a
 * SpaceInfoDataObject keyed by its AreaId.
 */
using System;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json;
using UnityEngine;

namespace GARRAREX.UI.Travel
{
	public abstract class TravelSpotBase : iSingleCellInformation, iEnhancedScrollerCellInformation
	{
		public Action<TravelSpotBase> OnPressed;
		public Action<TravelSpotBase> OnDoublePressed;

		public string CellIdentifier { get; set; }
		public float CellSize { get; set; }
		// Data Key Used To Identify
		public string Id { get; private set; }

		public void TriggerPress()
		{
			OnPressed.AttemptInvoke(this);
		}
	    
	    public void TriggerDoublePress()
	    {
	        OnDoublePressed.AttemptInvoke(this);
	    }

	    protected TravelSpotBase(string id)
		{
			Id = id;
		}

	    private T GetAs<T>() where T : TravelSpotBase
	    {
	        // Yields null when the entry is some other subclass, such as TravelSceneTravelData.
	        return this as T;
	    }
	    
	    #region Sorting

	    /// <summary>
	    /// The comparison is ordinal, so uppercase letters come before lowercase. For example,
	    /// "Zoo" sorts ahead of "apple".
	    /// </summary>
	    public static int AToZSort(TravelSpotBase x, TravelSpotBase y)
	    {
	        return string.Compare( x.GetAs<TravelSpotData>().Data.Area.title, y.GetAs<TravelSpotData>().Data.Area.title, StringComparison.Ordinal);
	    }

	    public static int ZToASort(TravelSpotBase x, TravelSpotBase y)
	    {
		    return string.Compare( y.GetAs<TravelSpotData>().Data.Area.title, x.GetAs<TravelSpotData>().Data.Area.title, StringComparison.Ordinal);
	    }
	    
	    public static int NewToOldSort(TravelSpotBase x, TravelSpotBase y)
	    {
	        // Comparing y to x reverses the order, so a higher AreaId comes first. For example, 12
	        // sorts before 7.
	        return y.GetAs<TravelSpotData>().Data.AreaId.CompareTo(x.GetAs<TravelSpotData>().Data.AreaId);
	    }

	    public static int OldToNewSort(TravelSpotBase x, TravelSpotBase y)
	    {
	        return x.GetAs<TravelSpotData>().Data.AreaId.CompareTo(y.GetAs<TravelSpotData>().Data.AreaId);
	    }

	    #endregion
	}

	public class TravelSpotData : TravelSpotBase
	{
	    public Assets.Scripts.UI.Data.SpaceInfoDataObject Data { get; private set; }

	    public TravelSpotData(Assets.Scripts.UI.Data.SpaceInfoDataObject data) : base(data.AreaId.ToString())
	    {
	        CellIdentifier = "SocialSpot";
			CellSize       = 144;
	        Data           = data;
	    }
	}
}
