using UnityEngine;

namespace GARRAREX.IAP
{
    /// <summary>
    /// The line of a pack's contents that says buying it also turns adverts off.
    /// </summary>
    public class IAP_UINoAdverts : MonoBehaviour
    {
        public void Setup(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
