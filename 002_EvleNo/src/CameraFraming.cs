/*
 * Applies camera settings sent as an auxiliary data dictionary to a photo camera that is reached
 * entirely through reflection by type and member names. OnAuxData passes the data to FirstPerson
 * and SizeSpeed, sets title and subtitle, and optionally pins a named dolly. It then reads a
 * framing string, which either applies a switch setting and a height override or clears them. The
 * static framed flag links Apply to Clear, so that Clear only undoes the transition and anchor
 * override when Apply got as far as setting them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace EvleNo
{
    public static class CameraFraming
    {
        private const BindingFlags Static = BindingFlags.Public | BindingFlags.Static;
        private const BindingFlags Instance = BindingFlags.Public | BindingFlags.Instance;

        /// <summary>
        /// Set only after Apply has reached an anchor and written its override, and reset by Clear,
        /// so repeated "none" messages do nothing beyond nulling the switch setting.
        /// </summary>
        private static bool framed;   // did WE leave an anchor/transition we must clean up?

        private static void ApplyTitles(object data)
        {
            try
            {
                // Anything other than a string-keyed dictionary is ignored, and each key is
                // optional; a present but non-string value is passed on as an empty string.
                IDictionary<string, object> dictionary = data as IDictionary<string, object>;
                if (dictionary == null) return;
                // If the type cannot be resolved, the null-conditional chain makes both setters
                // no-ops instead of throwing.
                Type framingType = Type.GetType("APog.CameraFraming");
                object titleValue;
                if (dictionary.TryGetValue("title", out titleValue))
                {
                    framingType?.GetMethod("SetTitle", BindingFlags.Static | BindingFlags.Public)?.Invoke(null, new object[] { (titleValue as string ?? "") });
                }
                object subtitleValue;
                if (dictionary.TryGetValue("subtitle", out subtitleValue))
                {
                    framingType?.GetMethod("SetSubtitle", BindingFlags.Static | BindingFlags.Public)?.Invoke(null, new object[] { (subtitleValue as string ?? "") });
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        public static void OnAuxData(object data)
        {
            // The other handlers and the title step run before the dictionary check, so each of
            // them decides for itself how to treat non-dictionary data.
            FirstPerson.OnAuxData(data);
            SizeSpeed.OnAuxData(data);
            ApplyTitles(data);
            try
            {
                if (!(data is IDictionary<string, object> dictionary)) 
                    return;
                
                object dollyValue;
                if (dictionary.TryGetValue("camera_dolly_name", out dollyValue))
                    PinDolly(dollyValue as string);
                
                object framingValue;
                // Without the framing key, the current framing is left as it is.
                if (!dictionary.TryGetValue("auxPhotoCameraFraming", out framingValue)) return;
                string framing = framingValue as string;
                
                if (framing == "none") { Clear("set to none"); return; }
                
                // Apply returns false only for a string it cannot parse; lookups that fail at
                // runtime are reported inside Apply instead.
                if (!Apply(framing))
                    Report("bad framing value: " + (framingValue != null ? framingValue.ToString() : null));
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        private static bool Apply(string framing)
        {
            // "1.5,3,2" splits into duration 1.5, target size 3 and height 2; "1.5,3" or a null
            // value yields the wrong count and returns false.
            string[] parts = (framing ?? "").Split(',');
            float duration;
            float targetSize;
            float height;
            if (parts.Length != 3 || !TryParseFloat(parts[0], out duration) || !TryParseFloat(parts[1], out targetSize) || !TryParseFloat(parts[2], out height))
                return false;
            
            Type photoCameraType = PhotoCameraType();
            // A missing camera type counts as success, so no bad-value message is logged.
            if (photoCameraType == null) return true;
            photoCameraType.GetField("automatic_switch_setting", BindingFlags.Static | BindingFlags.Public)?.SetValue(null, new Dictionary<string, object>
            {
                { "duration", duration },
                {
                    "target_size",
                    targetSize
                }
            });
            
            BeginTransition(photoCameraType);
            Component anchor = Anchor();
            if (anchor == null)
                return Report("no anchor") != null;
            anchor.GetType().GetField("HasOverrideCameraHeightSettings", BindingFlags.Instance | BindingFlags.Public)?.SetValue(anchor, true);
            
            Component heightOverride = anchor.GetComponent("PhotoCameraHeightSettingsOverride");
            // Only the Y component carries the height; for example, a height of 2 becomes (0, 2,
            // 0).
            heightOverride?.GetType().GetField("HeightSettings", BindingFlags.Instance | BindingFlags.Public)?.SetValue(heightOverride, new Vector3(0f, height, 0f));
            framed = true;
            Report("framed dur=" + duration.ToString() + " size=" + targetSize.ToString() + " height=" + height.ToString());
            return true;
        }

        private static void Clear(string why)
        {
            Type photoCameraType = PhotoCameraType();
            if (photoCameraType != null)
            {
                // The switch setting is nulled whenever the camera type resolves, even if this
                // code never framed anything.
                photoCameraType.GetField("automatic_switch_setting", BindingFlags.Static | BindingFlags.Public)?.SetValue(null, null);
                if (framed) 
                    BeginTransition(photoCameraType);
            }
            
            if (framed)
            {
                Component anchor = Anchor();
                anchor?.GetType().GetMethod("set_HasOverrideCameraHeightSettings", BindingFlags.Instance | BindingFlags.Public)?.Invoke(anchor, new object[] { false });
                
                framed = false;
                Report("cleared (" + why + ")");
            }
        }
        
        private static void PinDolly(string dollyName)
        {
            // Each later lookup also stops silently on null, so a dolly that is unknown, not ready
            // or without an instance is simply not pinned.
            if (string.IsNullOrEmpty(dollyName)) return;
            object context = Type.GetType("ApplicationContextService")?.GetProperty("Current", BindingFlags.Static | BindingFlags.Public)?.GetValue(null);
            object service = context?.GetType().GetMethod("GetService", new Type[] { typeof(string) })?.Invoke(context, new object[] { dollyName });
            if (service == null) return;
            Type serviceType = service.GetType();
            bool isReady = (bool)(serviceType.GetProperty("IsReady", BindingFlags.Instance | BindingFlags.Public)?.GetValue(service) ?? false);
            if (!isReady) return;
            object dollyInstance = serviceType.GetProperty("instance", BindingFlags.Instance | BindingFlags.Public)?.GetValue(service);
            if (dollyInstance == null) return;
            serviceType.GetMethod("DOUU", Type.EmptyTypes)?.Invoke(service, null);
            dollyInstance.GetType().GetMethod("OnCameraPathActivated", new Type[] { typeof(bool) })?.Invoke(dollyInstance, new object[] { true });
            CanvasGroup canvasGroup = dollyInstance.GetType().GetField("OarDollyCamera", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(dollyInstance) as CanvasGroup;
            if (canvasGroup == null) return;
            Type.GetType("rgis`1+Action[APog.CameraFramingRuntime]")?.GetMethod("Invoke", new Type[] { typeof(object), typeof(bool) })?.Invoke(null, new object[] { canvasGroup, false });
            // The alpha is set after the reflective invoke, so the group ends up fully opaque.
            canvasGroup.alpha = 1f;
            Report("dolly pinned to " + dollyName);
        }

        private static void BeginTransition(Type photoCameraType)
        {
            Type stateType = Type.GetType("PhotoCameraState");
            if (stateType == null) return;
            // Enum.Parse throws if the state enum has no such name; the exception reaches the
            // catch in OnAuxData.
            photoCameraType.GetMethod("ChangeState", BindingFlags.Static | BindingFlags.Public, null, new Type[] { stateType }, null)?.Invoke(null, new object[] { Enum.Parse(stateType, "TransitionToAnotherAnchor") });
            object view = Manager()?.GetType().GetMethod("GetView", new Type[0])?.Invoke(Manager(), null);
            view?.GetType().GetMethod("SetAlphaValue", new Type[] { typeof(float) })?.Invoke(view, new object[] { 0f });
        }

        private static Type PhotoCameraType()
        {
            return Type.GetType("PhotoCamera");
        }

        private static object Manager()
        {
            return Type.GetType("ApplicationContextService")?.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public)?.GetValue(null);
        }

        private static Component Anchor()
        {
            Type stateType = Type.GetType("PhotoCameraState");
            object manager = Manager();
            if (stateType == null || manager == null) return null;
            // The anchor comes from the state object for TransitionToAnotherAnchor, so it depends
            // on the same enum name that BeginTransition uses.
            object cameraState = manager.GetType().GetMethod("GetCameraState", new Type[] { stateType })?.Invoke(manager, new object[] { Enum.Parse(stateType, "TransitionToAnotherAnchor") });
            // Returns null if any step is missing or the result is not a Component.
            return cameraState?.GetType().GetMethod("GetResultAnchor", Type.EmptyTypes)?.Invoke(cameraState, null) as Component;
        }

        private static bool TryParseFloat(string text, out float result)
        {
            // The invariant culture makes "." the decimal separator on any system locale, and a
            // comma cannot be one here because commas separate the fields; the Float style also
            // accepts surrounding whitespace and exponents such as "1e2".
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        private static string Report(string message)
        {
            Debug.Log("[CameraFraming] " + message);
            // The message is returned so that callers can use logging inside an expression, as
            // Apply does.
            return message;
        }
    }
}
