using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
    public static class UnityExtension
    {
        /// <summary>The width of a RectTransform's rect; 0 for a plain Transform.</summary>
        public static float Width(this Transform transform)
        {
            return transform is RectTransform rectTransform ? rectTransform.rect.width : 0f;
        }

        /// <summary>
        /// The eight corners of the box in world space.
        /// </summary>
        public static Vector3[] GetCorners(this BoxCollider lBox)
        {
            Vector3 lHalf = lBox.size * 0.5f;
            var lCorners = new Vector3[8];
            int i = 0;
            for (int x = -1; x <= 1; x += 2)
            {
                for (int y = -1; y <= 1; y += 2)
                {
                    for (int z = -1; z <= 1; z += 2)
                    {
                        Vector3 lLocal = lBox.center + new Vector3(x * lHalf.x, y * lHalf.y, z * lHalf.z);
                        lCorners[i++] = lBox.transform.TransformPoint(lLocal);
                    }
                }
            }
            return lCorners;
        }

        /// <summary>
        /// The x and y of the point, dropping z.
        /// </summary>
        public static Vector2 xy(this Vector3 lVector)
        {
            return new Vector2(lVector.x, lVector.y);
        }
    }
}
