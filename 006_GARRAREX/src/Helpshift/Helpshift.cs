using System.Collections.Generic;
using GARRAREX.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
#if UNITY_IOS
#endif

namespace Helpshift
{
    public enum HelpshiftAuthenticationFailureReason
    {
        AUTH_TOKEN_NOT_PROVIDED = 0,
        INVALID_AUTH_TOKEN = 1,
        UNKNOWN = 2,
    }

    public interface IHelpshiftEventsListener
    {
        void HandleHelpshiftEvent(string eventName, Dictionary<string, object> eventData);
        void AuthenticationFailedForUser(HelpshiftAuthenticationFailureReason reason);
    }
}
