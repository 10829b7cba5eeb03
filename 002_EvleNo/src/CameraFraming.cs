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

        private static bool framed;   // did WE leave an anchor/transition we must clean up?

        private static void ApplyTitles(object data)
        {
            try
            {
                IDictionary<string, object> dictionary = data as IDictionary<string, object>;
                if (dictionary == null) return;
                Type framingType = Type.GetType("APog.CameraFraming");
                object value;
                if (dictionary.TryGetValue("title", out value))
                {
                    framingType?.GetMethod("SetTitle", BindingFlags.Static | BindingFlags.Public)?.Invoke(null, new object[] { (value as string ?? "") });
                }
                object value2;
                if (dictionary.TryGetValue("subtitle", out value2))
                {
                    framingType?.GetMethod("SetSubtitle", BindingFlags.Static | BindingFlags.Public)?.Invoke(null, new object[] { (value2 as string ?? "") });
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        public static void OnAuxData(object data)
        {
            FirstPerson.OnAuxData(data);
            SizeSpeed.OnAuxData(data);
            ApplyTitles(data);
            try
            {
                if (!(data is IDictionary<string, object> dictionary)) 
                    return;
                
                object value;
                if (dictionary.TryGetValue("camera_dolly_name", out value))
                    PinDolly(value as string);
                
                object value2;
                if (!dictionary.TryGetValue("auxPhotoCameraFraming", out value2)) return;
                string text = value2 as string;
                
                if (text == "none") { Clear("set to none"); return; }
                
                if (!Apply(text))
                    Report("bad framing value: " + (value2 != null ? value2.ToString() : null));
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        private static bool Apply(string text)
        {
            string[] array = (text ?? "").Split(',');
            float y;
            float target_size;
            float height;
            if (array.Length != 3 || !TryParseFloat(array[0], out y) || !TryParseFloat(array[1], out target_size) || !TryParseFloat(array[2], out height))
                return false;
            
            Type photoCameraType = PhotoCameraType();
            if (photoCameraType == null) return true;
            photoCameraType.GetField("automatic_switch_setting", BindingFlags.Static | BindingFlags.Public)?.SetValue(null, new Dictionary<string, object>
            {
                { "duration", y },
                {
                    "target_size",
                    target_size
                }
            });
            
            BeginTransition(photoCameraType);
            Component component = Anchor();
            if (component == null)
                return Report("no anchor") != null;
            component.GetType().GetField("HasOverrideCameraHeightSettings", BindingFlags.Instance | BindingFlags.Public)?.SetValue(component, (object)true);
            
            Component component2 = component.GetComponent("PhotoCameraHeightSettingsOverride");
            component2?.GetType().GetField("HeightSettings", BindingFlags.Instance | BindingFlags.Public)?.SetValue(component2, new Vector3(0f, height, 0f));
            framed = true;
            Report("framed dur=" + y.ToString() + " size=" + target_size.ToString() + " height=" + height.ToString());
            return true;
        }

        private static void Clear(string why)
        {
            Type photoCameraType = PhotoCameraType();
            if (photoCameraType != null)
            {
                photoCameraType.GetField("automatic_switch_setting", BindingFlags.Static | BindingFlags.Public)?.SetValue(null, null);
                if (framed) 
                    BeginTransition(photoCameraType);
            }
            
            if (framed)
            {
                Component component = Anchor();
                component?.GetType().GetMethod("set_HasOverrideCameraHeightSettings", BindingFlags.Instance | BindingFlags.Public)?.Invoke(component, new object[] { false });
                
                framed = false;
                Report("cleared (" + why + ")");
            }
        }
        
        private static void PinDolly(string dollyName)
        {
            if (string.IsNullOrEmpty(dollyName)) return;
            object context = Type.GetType("ApplicationContextService")?.GetProperty("Current", BindingFlags.Static | BindingFlags.Public)?.GetValue(null);
            object service = context?.GetType().GetMethod("GetService", new Type[] { typeof(string) })?.Invoke(context, new object[] { dollyName });
            if (service == null) return;
            Type serviceType = service.GetType();
            bool flag = (bool)(serviceType.GetProperty("IsReady", BindingFlags.Instance | BindingFlags.Public)?.GetValue(service) ?? false);
            if (!flag) return;
            object value = serviceType.GetProperty("instance", BindingFlags.Instance | BindingFlags.Public)?.GetValue(service);
            if (value == null) return;
            serviceType.GetMethod("DOUU", Type.EmptyTypes)?.Invoke(service, null);
            value.GetType().GetMethod("OnCameraPathActivated", new Type[] { typeof(bool) })?.Invoke(value, new object[] { true });
            CanvasGroup canvasGroup = value.GetType().GetField("OarDollyCamera", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(value) as CanvasGroup;
            if (canvasGroup == null) return;
            Type.GetType("rgis`1+Action[APog.CameraFramingRuntime]")?.GetMethod("Invoke", new Type[] { typeof(object), typeof(bool) })?.Invoke(null, new object[] { canvasGroup, false });
            canvasGroup.alpha = 1f;
            Report("dolly pinned to " + dollyName);
        }

        private static void BeginTransition(Type photoCameraType)
        {
            Type stateType = Type.GetType("PhotoCameraState");
            if (stateType == null) return;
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
            object cameraState = manager.GetType().GetMethod("GetCameraState", new Type[] { stateType })?.Invoke(manager, new object[] { Enum.Parse(stateType, "TransitionToAnotherAnchor") });
            return cameraState?.GetType().GetMethod("GetResultAnchor", Type.EmptyTypes)?.Invoke(cameraState, null) as Component;
        }

        private static bool TryParseFloat(string text, out float result)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        private static string Report(string text)
        {
            Debug.Log("[CameraFraming] " + text);
            return text;
        }
    }
}
