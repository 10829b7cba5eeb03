using UnityEngine;
using static GARRAREX.Services;

namespace Valmetix
{
    // Two-finger pinch on phones and tablets, measured as the change of the
    // finger spacing relative to the screen height. A pinch that starts over
    // the UI is ignored until the fingers lift.
    public static class PhotoPinch
    {
        static bool s_Blocked;
        static float s_Last = -1;

        // Screen-height-normalised spacing change, positive when the fingers close.
        public static float Delta { get; private set; }

        // True while two fingers are down and the pinch did not start over the UI.
        public static bool Update()
        {
            Delta = 0;
            if (!StreamingFiles.OnMobile || Input.touchCount < 2)
            {
                s_Last = -1;
                s_Blocked = false;
                return false;
            }
            Touch first = Input.GetTouch(0), second = Input.GetTouch(1);
            if (s_Last < 0)
                s_Blocked = Ref.UIManager.Exists
                    && (UIManager.IsInputOverUnityUI(first.position) || UIManager.IsInputOverUnityUI(second.position));
            float span = (first.position - second.position).magnitude / Mathf.Max(1, Screen.height);
            if (s_Last >= 0 && !s_Blocked) Delta = s_Last - span;  // spreading the fingers is pulling away
            s_Last = span;
            return !s_Blocked;
        }
    }
}
