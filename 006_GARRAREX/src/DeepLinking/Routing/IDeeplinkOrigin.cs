/*
 * Lets a deep-link receiver be given its origin kind and origin URL.
 */
using static DeepLinking.Service;

namespace DeepLinking.Routing
{
    public interface IDeeplinkOrigin
    {
        void SetOrigin(eOrigin origin, string originUrl);
    }
}
