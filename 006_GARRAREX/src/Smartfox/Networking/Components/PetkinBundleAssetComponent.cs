/*
 * Net actor component registered as petkin_bundle_asset that calls the inherited Destroy when its
 * Unity object is destroyed.
 */
using Norravik.Smartfox.Networking;
using UnityEngine;

namespace Smartfox.Networking.Components
{
    [Norravik.Smartfox.Networking.NetActorComponent(strIdentifier: "petkin_bundle_asset", ultimateEnabledVersion: 1)]
    public class PetkinBundleAssetComponent : PetkinComponent
    {
        private void OnDestroy()
        {
            Destroy();
        }
    }
}
