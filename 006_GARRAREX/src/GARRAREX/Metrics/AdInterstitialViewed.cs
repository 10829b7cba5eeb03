/*
 * Builds the ad_interstitial_viewed metric event. Its parameters record the area, scene asset
 * path, seconds the ad was open, ad format and device id. The constructor fills every parameter
 * through the setters. Each setter writes one key into the inherited parameters and returns the
 * same instance, so a caller can chain further calls to overwrite values.
 */
using System;

namespace GARRAREX.Metrics
{
    public class AdInterstitialViewed : MetricEventContainer
    {
        public AdInterstitialViewed(long areaId, String sceneAssetPath, int timeAdOpen, String adFormat, String deviceId) : base("ad_interstitial_viewed")
        {
            this.SetAreaId(areaId);
            this.SetSceneAssetPath(sceneAssetPath);
            this.SetTimeAdOpen(timeAdOpen);
            this.SetAdFormat(adFormat);
            this.SetDeviceId(deviceId);
        }

        //Device ID
        #region device_id
        public AdInterstitialViewed SetDeviceId(String deviceId)
        {
            this.parameters["device_id"] = deviceId;

            return this;
        }
        #endregion

        //Ad Format
        #region ad_format
        public AdInterstitialViewed SetAdFormat(String adFormat)
        {
            this.parameters["ad_format"] = adFormat;

            return this;
        }
        #endregion

        //Time Ad Open
        #region time_ad_open_sec
        public AdInterstitialViewed SetTimeAdOpen(int timeAdOpen)
        {
            // The key name says seconds, but the int is stored exactly as passed, with no
            // conversion.
            this.parameters["time_ad_open_sec"] = timeAdOpen;

            return this;
        }
        #endregion

        //Scene Asset Path
        #region scene_asset_path
        public AdInterstitialViewed SetSceneAssetPath(String sceneAssetPath)
        {
            this.parameters["scene_asset_path"] = sceneAssetPath;

            return this;
        }
        #endregion

        //Area ID
        #region area_id
        public AdInterstitialViewed SetAreaId(long areaId)
        {
            // The area id keeps its long type here, with no narrowing.
            this.parameters["area_id"] = areaId;

            return this;
        }
        #endregion
    }
}
