using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
    /// <summary>
    /// Look-ups and changes over a GameObject's hierarchy.
    /// </summary>
    public static class GameObjectExt
    {
        public static T GetOrAddComponent<T>(this GameObject lObject) where T : Component
        {
            T lComponent = lObject.GetComponent<T>();
            return lComponent != null ? lComponent : lObject.AddComponent<T>();
        }

        public static T AddOrGetComponent<T>(this GameObject lObject) where T : Component
        {
            return lObject.GetOrAddComponent<T>();
        }

        /// <summary>A copy of lPrefab as a child of lParent (kept at its local placement), named lName.</summary>
        public static GameObject InstantiateAsChild(this GameObject lParent, GameObject lPrefab, string lName)
        {
            GameObject lChild = Object.Instantiate(lPrefab, lParent.transform, false);
            lChild.name = lName;
            return lChild;
        }

        /// <summary>
        /// The child at lPath ("A/B") below lParent, or null.
        /// </summary>
        public static GameObject FindGameObject(this Transform lParent, string lPath)
        {
            Transform lChild = lParent != null ? lParent.Find(lPath) : null;
            return lChild != null ? lChild.gameObject : null;
        }

        /// <summary>
        /// FindGameObject under the name some callers use.
        /// </summary>
        public static GameObject GetGameObject(this Transform lParent, string lPath)
        {
            return lParent.FindGameObject(lPath);
        }

        public static GameObject FindGameObject(this GameObject lParent, string lPath)
        {
            return lParent != null ? lParent.transform.FindGameObject(lPath) : null;
        }

        /// <summary>
        /// The T on the child at lPath below lParent, or null when either is missing.
        /// </summary>
        public static T FindComponent<T>(this Transform lParent, string lPath) where T : Component
        {
            Transform lChild = lParent != null ? lParent.Find(lPath) : null;
            return lChild != null ? lChild.GetComponent<T>() : null;
        }

        public static T FindComponent<T>(this GameObject lParent, string lPath) where T : Component
        {
            return lParent != null ? lParent.transform.FindComponent<T>(lPath) : null;
        }

        public static T GetComponentOfChild<T>(this GameObject lParent, string lPath) where T : Component
        {
            return lParent != null ? lParent.transform.FindComponent<T>(lPath) : null;
        }

        public static void ChangeLayerRecursively(this GameObject lObject, int lLayer)
        {
            if (lObject == null)
            {
                return;
            }
            lObject.layer = lLayer;
            foreach (Transform lChild in lObject.transform)
            {
                lChild.gameObject.ChangeLayerRecursively(lLayer);
            }
        }

        /// <summary>
        /// The names from below lRoot down to the object, joined by '/'; the whole path when lRoot
        /// is null or not above it.
        /// </summary>
        public static string HierarchyPath(this GameObject lObject, Transform lRoot = null)
        {
            if (lObject == null)
            {
                return string.Empty;
            }
            string lPath = lObject.name;
            Transform lParent = lObject.transform.parent;
            while (lParent != null && lParent != lRoot)
            {
                lPath = lParent.name + "/" + lPath;
                lParent = lParent.parent;
            }
            return lPath;
        }

        public static void SetParentObject(this GameObject lObject, GameObject lParent)
        {
            lObject.transform.SetParent(lParent != null ? lParent.transform : null, false);
        }

        public static GameObject GetParentObject(this GameObject lObject)
        {
            Transform lParent = lObject.transform.parent;
            return lParent != null ? lParent.gameObject : null;
        }

        /// <summary>
        /// The bounds of every renderer below the object together; empty bounds at its position when
        /// it has none.
        /// </summary>
        public static Bounds GetRendererBounds(this GameObject lObject, bool lIncludeInactive = true)
        {
            Renderer[] lRenderers = lObject.GetComponentsInChildren<Renderer>(lIncludeInactive);
            if (lRenderers.Length == 0)
            {
                return new Bounds(lObject.transform.position, Vector3.zero);
            }
            Bounds lBounds = lRenderers[0].bounds;
            for (int i = 1; i < lRenderers.Length; i++)
            {
                lBounds.Encapsulate(lRenderers[i].bounds);
            }
            return lBounds;
        }

        /// <summary>
        /// Sets the local scale, keeping each axis not given.
        /// </summary>
        public static void SetLocalScale(this Transform lTransform, float? x = null, float? y = null, float? z = null)
        {
            Vector3 lScale = lTransform.localScale;
            lTransform.localScale = new Vector3(x ?? lScale.x, y ?? lScale.y, z ?? lScale.z);
        }

        /// <summary>
        /// Puts the transform back at its parent's origin: no offset, no rotation, unit scale.
        /// </summary>
        public static void LocalReset(this Transform lTransform)
        {
            lTransform.localPosition = Vector3.zero;
            lTransform.localRotation = Quaternion.identity;
            lTransform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Edge insets, anchored position and pivot of a RectTransform.
    /// </summary>
    public static class RectTransformExtension
    {
        public static void SetLeft(this RectTransform lRect, float lLeft)
        {
            lRect.offsetMin = new Vector2(lLeft, lRect.offsetMin.y);
        }

        public static void SetRight(this RectTransform lRect, float lRight)
        {
            lRect.offsetMax = new Vector2(-lRight, lRect.offsetMax.y);
        }

        /// <summary>
        /// Puts the rect under lParent (keeping local values) and stretches it over the parent's
        /// whole rect: anchors at the corners, no offsets, pivot in the middle.
        /// </summary>
        public static void SetAndStretchToParentSize(this RectTransform lRect, Transform lParent)
        {
            lRect.SetParent(lParent, false);
            lRect.anchorMin = Vector2.zero;
            lRect.anchorMax = Vector2.one;
            lRect.pivot = new Vector2(0.5f, 0.5f);
            lRect.offsetMin = Vector2.zero;
            lRect.offsetMax = Vector2.zero;
        }

        public static void SetTop(this RectTransform lRect, float lTop)
        {
            lRect.offsetMax = new Vector2(lRect.offsetMax.x, -lTop);
        }

        public static void SetBottom(this RectTransform lRect, float lBottom)
        {
            lRect.offsetMin = new Vector2(lRect.offsetMin.x, lBottom);
        }

        public static void SetAnchorPosX(this RectTransform lRect, float x)
        {
            lRect.anchoredPosition = new Vector2(x, lRect.anchoredPosition.y);
        }

        public static void SetAnchorPosY(this RectTransform lRect, float y)
        {
            lRect.anchoredPosition = new Vector2(lRect.anchoredPosition.x, y);
        }

        /// <summary>
        /// Moves the pivot without moving the rectangle on screen.
        /// </summary>
        public static void SetPivot(this RectTransform lRect, Vector2 lPivot)
        {
            Vector2 lSize = lRect.rect.size;
            Vector2 lDelta = lPivot - lRect.pivot;
            Vector3 lShift = new Vector3(lDelta.x * lSize.x * lRect.localScale.x, lDelta.y * lSize.y * lRect.localScale.y);
            lRect.pivot = lPivot;
            lRect.localPosition += lRect.localRotation * lShift;
        }
    }
}
