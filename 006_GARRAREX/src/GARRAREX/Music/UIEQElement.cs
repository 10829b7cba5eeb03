/*
 * One equaliser bar. Its colour is set directly, and its height follows a value by scaling the
 * transform's Y axis, where 1 means full size and 0 collapses the bar.
 */
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.Music
{
    public class UIEQElement : MonoBehaviour
    {
        [SerializeField] private GARRAREXImage EQImage;
        [SerializeField] private Transform EQTransform;

        public void SetColor(Color color)
        {
            EQImage.color = color;
        }

        public void SetValue(float value)
        {
            EQTransform.localScale = new Vector3(1, value, 1);
        }
    }
}
