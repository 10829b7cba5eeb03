/*
 * Renders a QR code of a string into a square texture on the panel's background image, and also
 * starts a link lookup for that same string. `SetupEncoding` only takes effect if it is called
 * before `Start`, because encoding happens once there. Otherwise the default string and a 256
 * resolution are used.
 */
using System.Collections;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
namespace GARRAREX.UI.Panels
{
    public class Panel_QrCode : Panel
    {
        private GARRAREX.UI.Components.GARRAREXImage m_EncodedImage;

        private string m_DecodedData = "https://get.example/invite";
        private int m_TextureResolution = 256;
        public void SetupEncoding(string textForEncoding, int textureResolution=256)
        {
            this.m_DecodedData = textForEncoding;
            // Used as both width and height of the texture.
            this.m_TextureResolution = textureResolution;
        }
        private void Start()
        {
            // With no data, neither the image nor the lookup is produced.
            if (string.IsNullOrEmpty(this.m_DecodedData))
            {
                LogService.LogWarning("Encding will be skipped as there is no data to encode. Have you set this up?");
                return;
            }
            // Requires a child named "Image_Background"; if `Find` returns null, the `.gameObject`
            // access throws.
            this.m_EncodedImage = base.transform.Find("Image_Background").gameObject.GetOrAddComponent<GARRAREXImage>();
            this.Encode();
            StartCoroutine(ShowCaptureSuccess());
        }
        private IEnumerator ShowCaptureSuccess()
        {
            IWebRequest webRequest = WebServices.LookupBranchLink(m_DecodedData);
            yield return webRequest.WaitForCompletionEnumerator();
            // Waits for the web request, then reads the "branch_response" entry as a dictionary.
            webRequest.ResponseData.GetValidEntry("branch_response", out Dictionary<string, object> test);

            // Continues only when that dictionary exists and has a "data" key, and then reads
            // "friendcode" from it.
            if (test != null && test.ContainsKey("data"))
            {
                string friendCode = (test["data"] as Dictionary<string, object>)["friendcode"] as string;
            }
        }
        private void Encode()
        {
            // Square, RGB565, no mipmaps; for example, a resolution of 256 gives 256×256.
            Texture2D encoded = new Texture2D(this.m_TextureResolution, this.m_TextureResolution, TextureFormat.RGB565, false);
            Color32[] color32 = Encode(this.m_DecodedData, encoded.width, encoded.height);
            // The pixel array comes from encoding at the texture's own width and height, so its
            // length matches the `SetPixels32` call.
            encoded.SetPixels32(color32);
            encoded.Apply();
            this.m_EncodedImage.material.mainTexture = encoded;
        }
        private static Color32[] Encode(string textForEncoding, int width, int height)
        {
            BarcodeWriter encoder = new BarcodeWriter();
            encoder.Format = BarcodeFormat.QR_CODE;
            encoder.Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width,
                ErrorCorrection = ErrorCorrectionLevel.L
            };

            return encoder.Write(textForEncoding);
        }
    }
}
