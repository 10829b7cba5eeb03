// Stand-in for Steamworks.NET (Steamworks): there is no Steam client here, so no user is logged on, the inventory has
// no item definitions or prices, and no callback or call result ever fires (no sign-in or purchase succeeds by itself).
using System;

namespace Steamworks
{
    public enum EResult { k_EResultNone = 0, k_EResultOK = 1, k_EResultFail = 2, k_EResultNoConnection = 3 }

    public struct CSteamID : IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID();
        public ulong m_SteamID;

        public CSteamID(ulong id) { m_SteamID = id; }
        public bool IsValid() => m_SteamID != 0;
        public bool Equals(CSteamID other) => m_SteamID == other.m_SteamID;
        public override bool Equals(object obj) => obj is CSteamID other && Equals(other);
        public override int GetHashCode() => m_SteamID.GetHashCode();
        public override string ToString() => m_SteamID.ToString();
    }

    public struct SteamAPICall_t
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0xffffffffffffffff);
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
    }

    public struct SteamItemDef_t
    {
        public int m_SteamItemDef;
        public SteamItemDef_t(int value) { m_SteamItemDef = value; }
    }

    public struct SteamServersConnected_t { }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
        public bool m_bUserInitiated;
        public uint m_nAppID;
    }

    public struct MicroTxnAuthorizationResponse_t
    {
        public uint m_unAppID;
        public ulong m_ulOrderID;
        public byte m_bAuthorized;
    }

    public struct SteamInventoryDefinitionUpdate_t { }

    public struct SteamInventoryRequestPricesResult_t
    {
        public EResult m_result;
        public string m_rgchCurrency;
    }

    /// <summary>A subscription to a Steam callback; with no Steam client none is ever delivered.</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        DispatchDelegate m_Func;

        public static Callback<T> Create(DispatchDelegate func) => new Callback<T> { m_Func = func };

        public bool IsRegistered => m_Func != null;
        public void Unregister() => m_Func = null;
        public void Dispose() => m_Func = null;
    }

    /// <summary>Waits for the result of an API call; an invalid call (all calls here) never completes.</summary>
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate m_Func;
        SteamAPICall_t m_Call = SteamAPICall_t.Invalid;

        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T> { m_Func = func };

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) m_Func = func;
            m_Call = hAPICall;
        }

        public bool IsActive() => m_Call.m_SteamAPICall != SteamAPICall_t.Invalid.m_SteamAPICall;
        public void Cancel() => m_Call = SteamAPICall_t.Invalid;
        public void Dispose() => Cancel();
    }

    public static class SteamAPI
    {
        public static bool Init() => false;
        public static void Shutdown() { }
        public static void RunCallbacks() { }
        public static bool IsSteamRunning() => false;
        public static bool RestartAppIfNecessary(uint unOwnAppID) => false;
    }

    public static class SteamUser
    {
        public static bool BLoggedOn() => false;
        public static CSteamID GetSteamID() => CSteamID.Nil;
    }

    public static class SteamUtils
    {
        /// <summary>The two-letter country of the user's IP; empty, as there is no Steam client to ask.</summary>
        public static string GetIPCountry() => string.Empty;
    }

    public static class SteamInventory
    {
        public static bool LoadItemDefinitions() => false;

        public static SteamAPICall_t RequestPrices() => SteamAPICall_t.Invalid;

        public static bool GetItemPrice(SteamItemDef_t iDefinition, out ulong pCurrentPrice, out ulong pBasePrice)
        {
            pCurrentPrice = 0;
            pBasePrice = 0;
            return false;
        }

        public static bool GetItemDefinitionIDs(SteamItemDef_t[] pItemDefIDs, ref uint punItemDefIDsArraySize)
        {
            punItemDefIDsArraySize = 0;
            return false;
        }
    }
}
