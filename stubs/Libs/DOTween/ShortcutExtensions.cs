// Stand-in for DOTween (DG.Tweening): the shortcut tweens on transforms, rect transforms and the components whose
// colour, alpha or value they drive (UI graphics, canvas groups, materials, sliders; read and written by name).
using System;
using System.Reflection;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static T Targeted<T>(T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        // ---- Transform ----

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.position, x => target.position = x, endValue, duration), target);

        /// <summary>
        /// The snapping argument is ignored in this stub, here and in the other move shortcuts; in
        /// DOTween, true rounds the values to whole numbers. This stub tweens the whole position,
        /// with Y and Z read when the call is made, so it writes all three axes on each update.
        /// DOTween's single-axis moves write only the one axis and leave the other two to whatever
        /// else sets them.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.position, x => target.position = x, new Vector3(endValue, target.position.y, target.position.z), duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.position, x => target.position = x, new Vector3(target.position.x, endValue, target.position.z), duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.position, x => target.position = x, new Vector3(target.position.x, target.position.y, endValue), duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(endValue, target.localPosition.y, target.localPosition.z), duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(target.localPosition.x, endValue, target.localPosition.z), duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(target.localPosition.x, target.localPosition.y, endValue), duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => Targeted(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
            => Targeted(DOTween.To(() => target.localScale, x => target.localScale = x, new Vector3(endValue, target.localScale.y, target.localScale.z), duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
            => Targeted(DOTween.To(() => target.localScale, x => target.localScale = x, new Vector3(target.localScale.x, endValue, target.localScale.z), duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleZ(this Transform target, float endValue, float duration)
            => Targeted(DOTween.To(() => target.localScale, x => target.localScale = x, new Vector3(target.localScale.x, target.localScale.y, endValue), duration), target);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(() => target.rotation, x => target.rotation = x, endValue, duration, mode, target);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(() => target.localRotation, x => target.localRotation = x, endValue, duration, mode, target);

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => Targeted(SlerpTo(() => target.rotation, x => target.rotation = x, endValue, duration), target);

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => Targeted(SlerpTo(() => target.localRotation, x => target.localRotation = x, endValue, duration), target);

        static TweenerCore<Quaternion, Quaternion, NoOptions> SlerpTo(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration)
            => DOTween.Create<Quaternion, Quaternion, NoOptions>(getter, setter, endValue, duration, q => q, q => q,
                (a, b, f, n) => Quaternion.SlerpUnclamped(a, b, f), null);

        // Fast turns the short way to the end angles; FastBeyond360 turns through the whole angle given; the AxisAdd modes add it.
        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode, object target)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = DOTween.Create<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration,
                q => q.eulerAngles, Quaternion.Euler,
                (a, b, f, n) =>
                {
                    if (mode == RotateMode.Fast)
                    {
                        return new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * f, a.y + Mathf.DeltaAngle(a.y, b.y) * f, a.z + Mathf.DeltaAngle(a.z, b.z) * f);
                    }
                    return a + (b - a) * (f + n);
                }, (a, b) => a + b);
            t.plugOptions.rotateMode = mode;
            // Both AxisAdd modes in this stub just add the given Euler angles to the start angles
            // and blend them like FastBeyond360. DOTween instead turns about the world axes for
            // WorldAxisAdd and about the local axes for LocalAxisAdd, which gives a different
            // rotation once more than one axis changes.
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                t.m_IsRelative = true;
            }
            t.target = target;
            return t;
        }

        // ---- operations by target ----

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);

        public static int DOComplete(this Material target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);

        public static int DOPause(this Component target) => DOTween.Pause(target);

        public static int DOPlay(this Component target) => DOTween.Play(target);

        public static int DORestart(this Component target, bool includeDelay = true) => DOTween.Restart(target, includeDelay);

        public static int DORewind(this Component target, bool includeDelay = true) => DOTween.Rewind(target, includeDelay);

        // ---- Material ----

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
            => DOTweenModuleUI.DOColor(target, endValue, duration);

        public static Tweener DOFade(this Material target, float endValue, float duration)
            => DOTweenModuleUI.DOFade(target, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, string property, float duration)
            => MaterialColor(target, endValue, property, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, int propertyID, float duration)
            => MaterialColor(target, endValue, propertyID, duration);

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
            => MaterialFloat(target, endValue, property, duration);

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, int propertyID, float duration)
            => MaterialFloat(target, endValue, propertyID, duration);

        public static TweenerCore<Vector4, Vector4, VectorOptions> DOVector(this Material target, Vector4 endValue, string property, float duration)
            => MaterialVector(target, endValue, property, duration);

        public static TweenerCore<Vector4, Vector4, VectorOptions> DOVector(this Material target, Vector4 endValue, int propertyID, float duration)
            => MaterialVector(target, endValue, propertyID, duration);

        /// <summary>
        /// When the Material type has no public GetFloat or SetFloat taking this property type, the
        /// tween runs on a private value that starts at zero. The material is then never written,
        /// and MaterialColor and MaterialVector do the same. DOTween instead reads and writes the
        /// material property directly.
        /// </summary>
        static TweenerCore<float, float, FloatOptions> MaterialFloat(Material target, float endValue, object property, float duration)
        {
            var get = Member.Method(target, "GetFloat", property.GetType());
            var set = Member.Method(target, "SetFloat", property.GetType(), typeof(float));
            float local = 0f;
            return Targeted(DOTween.To(
                () => get != null ? (float)get.Invoke(target, new[] { property }) : local,
                x => { local = x; set?.Invoke(target, new[] { property, x }); },
                endValue, duration), target);
        }

        static TweenerCore<Color, Color, ColorOptions> MaterialColor(Material target, Color endValue, object property, float duration)
        {
            var get = Member.Method(target, "GetColor", property.GetType());
            var set = Member.Method(target, "SetColor", property.GetType(), typeof(Color));
            Color local = Color.white;
            return Targeted(DOTween.To(
                () => get != null ? (Color)get.Invoke(target, new[] { property }) : local,
                x => { local = x; set?.Invoke(target, new[] { property, x }); },
                endValue, duration), target);
        }

        static TweenerCore<Vector4, Vector4, VectorOptions> MaterialVector(Material target, Vector4 endValue, object property, float duration)
        {
            var get = Member.Method(target, "GetVector", property.GetType());
            var set = Member.Method(target, "SetVector", property.GetType(), typeof(Vector4));
            Vector4 local = Vector4.zero;
            return Targeted(DOTween.To(
                () => get != null ? (Vector4)get.Invoke(target, new[] { property }) : local,
                x => { local = x; set?.Invoke(target, new[] { property, x }); },
                endValue, duration), target);
        }
    }

    /// <summary>Reads and writes a named property of an engine object whose type the engine stand-in may declare later.</summary>
    internal static class Member
    {
        internal static PropertyInfo Property(object target, string name, Type type)
        {
            PropertyInfo p = target?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance, null, type, Type.EmptyTypes, null);
            return p != null && p.CanRead && p.CanWrite ? p : null;
        }

        internal static MethodInfo Method(object target, string name, params Type[] args)
            => target?.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, args, null);

        /// <summary>Getter and setter of the named property; a missing one keeps the value in the tween alone (with a warning).</summary>
        internal static void Bind<T>(object target, string name, out DOGetter<T> getter, out DOSetter<T> setter)
        {
            PropertyInfo p = Property(target, name, typeof(T));
            if (p != null)
            {
                getter = () => (T)p.GetValue(target);
                setter = x => p.SetValue(target, x);
                return;
            }
            Debug.LogWarning("DOTween: " + target?.GetType().Name + " has no " + typeof(T).Name + " property '" + name + "' to tween");
            T local = default;
            getter = () => local;
            setter = x => local = x;
        }
    }
}
