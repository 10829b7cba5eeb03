/*
 * Runs stability checks on a set of GARRAREXImage components and reports each result as a bool
 * with a message. The Set tests read back content the component already holds through
 * GetStabilityTestData. The URL tests go through LoadUrl, which wraps LoadImage, and then run one
 * of the Check methods on the loaded component. CheckSprite is the shared base that the texture,
 * shop item and brand item checks call, while the WebP and SVG checks inspect their handler
 * instead. Start wires the back button and runs every test once, discarding the results, unless
 * TestRunning is already set. TestDispose leaves each sprite null, so any later Check call fails
 * until the images are loaded again.
 */
namespace GARRAREX.UI.Panels
{
    using GARRAREX.UI.Components;
    using System;
    using UnityEngine;

    /// <summary>
    /// Test panel for GARRAREXImage. The bool tests report at once through msg. The Action tests
    /// report once the image load finishes, and a null callback is allowed.
    /// </summary>
    public class Panel_Stabilisation_Image : Panel
    {
        /// <summary>
        /// The Set fields are only read by the Set tests, which load nothing and compare the
        /// component's current content with what its test data records.
        /// </summary>
        [Header("Set Images")]
        [SerializeField]
        GARRAREXImage m_ImgLocalSetSprite;
        [SerializeField]
        GARRAREXImage m_ImgLocalSetTexture;
        [SerializeField]
        GARRAREXImage m_ImgLocalSetWebP;
        [SerializeField]
        GARRAREXImage m_ImgLocalSetSVG;
        /// <summary>
        /// Filled at run time from local, webp and svg URLs by TestLocalSprite, TestLocalWebP and
        /// TestLocalSVG.
        /// </summary>
        [SerializeField]
        GARRAREXImage m_ImgLocalSprite;
        [SerializeField]
        GARRAREXImage m_ImgLocalWebP;
        [SerializeField]
        GARRAREXImage m_ImgLocalSVG;
        /// <summary>
        /// Loaded from shop item, brand item and ContentDataURL addresses.
        /// </summary>
        [Header("Online")]
        [SerializeField]
        GARRAREXImage m_ImgShopItem;
        [SerializeField]
        GARRAREXImage m_ImgBrandItem;
        [SerializeField]
        GARRAREXImage m_ImgHTTP;
        /// <summary>
        /// Same sources as the Online group, with an atlas=test_atlas query added to each URL.
        /// </summary>
        [Header("DynamicAtlas")]
        [SerializeField]
        GARRAREXImage m_ImgDynamicAtlasShopItem;
        [SerializeField]
        GARRAREXImage m_ImgDynamicAtlasBrandItem;
        [SerializeField]
        GARRAREXImage m_ImgDynamicAtlasHTTP;
        [Header("Panel")]
        [SerializeField]
        GARRAREXButton m_BackButton;
        /// <summary>
        /// When this is true before Start runs, SetImages loads nothing and every test is left to
        /// the caller.
        /// </summary>
        public bool TestRunning { get; set; }

        /// <summary>
        /// Fails with a message when the field is unassigned or its test data has no SetSprite.
        /// Otherwise CheckSprite must find that exact sprite shown with the Default render type,
        /// and its msg is passed on as it is.
        /// </summary>
        public bool TestLocalSetSprite(out string msg)
        {
            msg = string.Empty;
            GARRAREXImage caller = m_ImgLocalSetSprite;
            if (caller == null)
            {
                msg = $"{nameof(GARRAREXImage)} not found!";
                return false;
            }

            GARRAREXImage.StabilityTestData data = caller.GetStabilityTestData();
            if (data.SetSprite == null)
            {
                msg = $"Set {nameof(Sprite)} not found!";
                return false;
            }

            if(!CheckSprite(caller, out msg, data.SetSprite))
                return false;

            return true;
        }
        
        /// <summary>
        /// Passes only when the shown sprite's texture is the same object as the recorded
        /// SetTexture, after the sprite and render-type checks in CheckSprite.
        /// </summary>
        public bool TestLocalSetTexture(out string msg)
        {
            msg = string.Empty;
            GARRAREXImage caller = m_ImgLocalSetTexture;
            if (caller == null)
            {
                msg = $"{nameof(GARRAREXImage)} not found!";
                return false;
            }

            GARRAREXImage.StabilityTestData data = caller.GetStabilityTestData();
            if (data.SetTexture == null)
            {
                msg = $"Set {nameof(Texture)} not found!";
                return false;
            }

            if(!CheckTexture(caller, out msg, data.SetTexture))
                return false;

            return true;
        }

        /// <summary>
        /// The recorded SetWebP asset must be the LocalFile of the component's WebP handler, and
        /// that handler must be READY with its sprite on the component.
        /// </summary>
        public bool TestLocalSetWebPImage(out string msg)
        {
            msg = string.Empty;
            GARRAREXImage caller = m_ImgLocalSetWebP;
            if (caller == null)
            {
                msg = $"{nameof(GARRAREXImage)} not found!";
                return false;
            }

            GARRAREXImage.StabilityTestData data = caller.GetStabilityTestData();
            if (data.SetWebP == null)
            {
                msg = $"Set {nameof(WebPImage)} not found!";
                return false;
            }

            if(!CheckWebPImage(caller, out msg, data.SetWebP))
                return false;

            return true;
        }
        /// <summary>
        /// Passes only when the SVG handler's LocalResource is the recorded SetSVG asset, the
        /// handler is READY and the component renders as SVG; the sprite is not checked.
        /// </summary>
        public bool TestLocalSetSVG(out string msg)
        {
            msg = string.Empty;
            GARRAREXImage caller = m_ImgLocalSetSVG;
            if (caller == null)
            {
                msg = $"{nameof(GARRAREXImage)} not found!";
                return false;
            }

            GARRAREXImage.StabilityTestData data = caller.GetStabilityTestData();
            if (data.SetSVG == null)
            {
                msg = "Set SVG not found!";
                return false;
            }

            if(!CheckSVG(caller, out msg, data.SetSVG))
                return false;

            return true;
        }
        /// <summary>
        /// Each URL test follows the same flow. A failed load keeps LoadUrl's message. A successful
        /// load becomes a failure when the check fails, and the check's out parameter overwrites
        /// the lambda's msg. On success both messages are empty, so the callback gets (true, "").
        /// </summary>
        public void TestLocalSprite(Action<bool, string> callback)
        {
            GARRAREXImage caller = m_ImgLocalSprite;
            string url = "local://Common/avakin_coin_icon_Large";

            LoadUrl(caller, url, (success, msg) =>
            {
                // The check runs only after a successful load; with no source it needs just a
                // sprite and the Default render type.
                if (success && !CheckSprite(caller, out msg))
                    success = false;

                // A null callback is allowed, and SetImages passes null.
                callback?.Invoke(success, msg);
            });
        }
        /// <summary>
        /// Checked through CheckWebPImage, which also requires an assigned sprite and the default
        /// render type.
        /// </summary>
        public void TestLocalWebP(Action<bool, string> callback)
        {
            GARRAREXImage caller = m_ImgLocalWebP;
            string url = "webp://NUX/Rita_0";

            LoadUrl(caller, url, (success, msg) =>
            {
                if (success && !CheckWebPImage(caller, out msg))
                    success = false;

                callback?.Invoke(success, msg);
            });
        }
        public void TestLocalSVG(Action<bool, string> callback)
        {
            GARRAREXImage caller = m_ImgLocalSVG;
            string url = "svg://icons/bin";

            LoadUrl(caller, url, (success, msg) =>
            {
                // CheckSVG without a source requires a READY handler and the SVG render type.
                if (success && !CheckSVG(caller, out msg))
                    success = false;

                callback?.Invoke(success, msg);
            });
        }
        public void TestShopItem(Action<bool, string> callback)
        {
            GARRAREXImage caller = m_ImgShopItem;
            string url = "shopitem://FCe6KQnW8hwQJKX6";

            LoadUrl(caller, url, (success, msg) =>
            {
                // Needs the shop item in the test data as well as an assigned sprite with the
                // Default render type.
                if (success && !CheckShopItem(caller, out msg))
                    success = false;

                callback?.Invoke(success, msg);
            });
        }
        public void TestBrandItem(Action<bool, string> callback)
        {
            GARRAREXImage caller = m_ImgBrandItem;
            string url = "branditem://amA2PKux0APJDJWk";

            LoadUrl(caller, url, (success, msg) =>
            {
                // Same as the shop item check, with BrandItem in place of Item.
                if (success && !CheckBrandItem(caller, out msg))
                    success = false;

                callback?.Invoke(success, msg);
            });
        }
        public void TestHTTP(Action<bool, string> callback)
        {
            GARRAREXImage caller = m_ImgHTTP;
            // The ContentDataURL address names a .webp file, so the result is checked as a WebP
            // image rather than as a plain sprite.
            string url = Globals.ContentDataURL("thumbnails/Avakin/female01/female01_torso_fauxfurbomberjacket_128.webp");

            LoadUrl(caller, url, (success, msg) =>
            {
                if (success && !CheckWebPImage(caller, out msg))
                    success = false;

                callback?.Invoke(success, msg);
            });
        }
        public void TestDynamicAtlasShopItem(Action<bool, string> callback)
        {
            GARRAREXImage caller = m_ImgDynamicAtlasShopItem;
            // The URL matches TestShopItem's apart from the atlas query, and the same
            // CheckShopItem test applies.
            string url = "shopitem://FCe6KQnW8hwQJKX6?atlas=test_atlas";

            LoadUrl(caller, url, (success, msg) =>
            {
                if (success && !CheckShopItem(caller, out msg))
                    success = false;

                callback?.Invoke(success, msg);
            });
        }
        public void TestDynamicAtlasBrandItem(Action<bool, string> callback)
        {
            GARRAREXImage caller = m_ImgDynamicAtlasBrandItem;
            string url = "branditem://amA2PKux0APJDJWk?atlas=test_atlas";

            LoadUrl(caller, url, (success, msg) =>
            {
                if (success && !CheckBrandItem(caller, out msg))
                    success = false;

                callback?.Invoke(success, msg);
            });
        }
        public void TestDynamicHTTP(Action<bool, string> callback)
        {
            GARRAREXImage caller = m_ImgDynamicAtlasHTTP;
            // The atlas query is part of the path given to ContentDataURL, not appended to its
            // result.
            string url = Globals.ContentDataURL("thumbnails/Avakin/female01/female01_torso_fauxfurbomberjacket_128.webp?atlas=test_atlas");

            LoadUrl(caller, url, (success, msg) =>
            {
                if (success && !CheckWebPImage(caller, out msg))
                    success = false;

                callback?.Invoke(success, msg);
            });
        }

        /// <summary>
        /// Disposes every image field in turn and stops at the first one that keeps a resource; msg
        /// then names that resource but not which field held it. Run this after the load tests,
        /// because CheckDispose requires a null sprite, which every Check method treats as failure.
        /// </summary>
        public bool TestDispose(out string msg)
        {
            msg = string.Empty;

            if(!CheckDispose(m_ImgLocalSetSprite, out msg))
                return false;

            if(!CheckDispose(m_ImgLocalSetTexture, out msg))
                return false;

            if(!CheckDispose(m_ImgLocalSetWebP, out msg))
                return false;

            if(!CheckDispose(m_ImgLocalSetSVG, out msg))
                return false;

            if(!CheckDispose(m_ImgLocalSprite, out msg))
                return false;

            if(!CheckDispose(m_ImgLocalWebP, out msg))
                return false;

            if(!CheckDispose(m_ImgLocalSVG, out msg))
                return false;
            
            if(!CheckDispose(m_ImgShopItem, out msg))
                return false;

            if(!CheckDispose(m_ImgBrandItem, out msg))
                return false;

            if(!CheckDispose(m_ImgHTTP, out msg))
                return false;

            if(!CheckDispose(m_ImgDynamicAtlasBrandItem, out msg))
                return false;

            if(!CheckDispose(m_ImgDynamicAtlasShopItem, out msg))
                return false;

            if(!CheckDispose(m_ImgDynamicAtlasHTTP, out msg))
                return false;

            return true;
        }

        /// <summary>
        /// Calls Dispose with all six flags set, then reads the test data again. The brand item,
        /// shop item, WebP handler, SVG handler and shown sprite must all be null; they are checked
        /// in that order and the first one still set is reported. comp must be assigned.
        /// </summary>
        bool CheckDispose(GARRAREXImage comp, out string msg)
        {
            msg = string.Empty;
            comp.Dispose(true, true, true, true, true, true);
            GARRAREXImage.StabilityTestData data = comp.GetStabilityTestData();

            if (data.BrandItem != null)
            {
                msg = $"Failed to dispose {nameof(GARRAREXImage.StabilityTestData.BrandItem)}";
                return false;
            }

            if (data.Item != null)
            {
                msg = $"Failed to dispose {nameof(ShopItem)}";
                return false;
            }

            if (data.WebPImage != null)
            {
                msg = $"Failed to dispose {nameof(GARRAREXImage.StabilityTestData.WebPImage)}";
                return false;
            }

            if (data.SVGHandler != null)
            {
                msg = $"Failed to dispose {nameof(GARRAREXImage.StabilityTestData.SVGHandler)}";
                return false;
            }

            if (comp.sprite != null)
            {
                msg = $"Failed to dispose {nameof(GARRAREXImage.sprite)}";
                return false;
            }

            return true;
        }
        void LoadUrl(GARRAREXImage comp, string url, Action<bool, string> callback)
        {
            if (comp == null)
            {
                callback?.Invoke(false, "GARRAREXImage not found!");
                return;
            }

            comp.LoadImage(url, success =>
            {
                callback?.Invoke(success, success ? string.Empty : $"Failed to load image from url({url})");
            });
        }
        /// <summary>
        /// Checks run in a fixed order: a sprite must be shown, the render type must be Default,
        /// and, only when source is given, the shown sprite must be that same object. msg holds the
        /// first failing reason or stays empty.
        /// </summary>
        bool CheckSprite(GARRAREXImage comp, out string msg, Sprite source = null)
        {
            msg = string.Empty;
            if (comp.sprite == null)
            {
                msg = "Failed to assign sprite";
                return false;
            }

            if (comp.RenderType != GARRAREXImage.eRenderType.Default)
            {
                msg = "Incorrect render type";
                return false;
            }

            if (source != null && comp.sprite != source)
            {
                msg = "Failed to set the sprite!";
                return false;
            }

            return true;
        }
        bool CheckTexture(GARRAREXImage comp, out string msg, Texture source = null)
        {
            // The data is generated from a sprite therefore the sprite test is required first
            if (!CheckSprite(comp, out msg))
                return false;

            // This is a reference comparison, so a texture with the same pixels but a different
            // object fails.
            if (source != null && comp.sprite.texture != source)
            {
                msg = $"Incorrect {nameof(Texture)} had been assigned!";
                return false;
            }

            return true;
        }
        /// <summary>
        /// The test data's WebP handler must exist, must hold source as its LocalFile when source
        /// is given, must be READY, and must have produced the exact sprite the component shows
        /// with the Default render type. The source check comes before the state check, so a wrong
        /// asset is reported even while it is still loading.
        /// </summary>
        bool CheckWebPImage(GARRAREXImage comp, out string msg, WebPImageSO source = null)
        {
            msg = string.Empty;
            GARRAREXImage.StabilityTestData data = comp.GetStabilityTestData();
            if (data.WebPImage == null)
            {
                msg = $"{nameof(WebPImage)} failed to initiate";
                return false;
            }

            if (source != null && data.WebPImage.LocalFile != source)
            {
                msg = $"Incorrect {nameof(WebPImage)} had been assigned";
                return false;
            }
            
            if (data.WebPImage.State != WebPImage.eState.READY)
            {
                msg = "Failed to load file";
                return false;
            }
            
            // This is a reference comparison, so a sprite not produced by this handler fails even
            // when it looks the same.
            if (comp.sprite == null || comp.sprite != data.WebPImage.Sprite)
            {
                msg = "Failed generate/assign sprite";
                return false;
            }

            if (comp.RenderType != GARRAREXImage.eRenderType.Default)
            {
                msg = "Incorrect render type";
                return false;
            }

            return true;
        }
        /// <summary>
        /// Follows the same pattern as CheckWebPImage for the SVG handler, but requires the SVG
        /// render type and never looks at comp.sprite.
        /// </summary>
        bool CheckSVG(GARRAREXImage comp, out string msg, SVGSO source = null)
        {
            msg = string.Empty;
            GARRAREXImage.StabilityTestData data = comp.GetStabilityTestData();
            if (data.SVGHandler == null)
            {
                msg = $"{nameof(SVGHandler)} failed to initialise";
                return false;
            }

            if (source != null && data.SVGHandler.LocalResource != source)
            {
                msg = $"Incorrect {nameof(SVGSO)} had been assigned";
                return false;
            }
            
            if (data.SVGHandler.State != SVGHandler.eState.READY)
            {
                msg = $"{nameof(SVGHandler)} failed to load SVG";
                return false;
            }
            
            if (comp.RenderType != GARRAREXImage.eRenderType.SVG)
            {
                msg = "Incorrect render type";
                return false;
            }

            return true;
        }
        /// <summary>
        /// The test data must hold the loaded shop item before the sprite is checked; the sprite is
        /// not compared to any source.
        /// </summary>
        bool CheckShopItem(GARRAREXImage comp, out string msg)
        {
            msg = string.Empty;
            if (comp.GetStabilityTestData().Item == null)
            {
                msg = $"Failed to load {nameof(ShopItem)}";
                return false;
            }
            
            if(!CheckSprite(comp, out msg))
                return false;

            return true;
        }
        bool CheckBrandItem(GARRAREXImage comp, out string msg)
        {
            msg = string.Empty;
            if (comp.GetStabilityTestData().BrandItem == null)
            {
                msg = $"Failed to load {nameof(BrandItem)}";
                return false;
            }
            
            if(!CheckSprite(comp, out msg))
                return false;

            return true;
        }
        /// <summary>
        /// The back button is wired before SetImages starts the loads.
        /// </summary>
        void Start()
        {
            m_BackButton.AddPersistentListener(OnBack);
            SetImages();
        }
        /// <summary>
        /// Removes this panel from the UI stack, then shows Panel_Stabilisation in its place.
        /// </summary>
        private void OnBack()
        {
            Services.UIManager.Pop(this);
            Services.UIManager.Push<Panel_Stabilisation>(null, eShowType.SHOW, eLetterboxStyle.NONE, "");
        }

        /// <summary>
        /// Runs every test with its result discarded: the bool tests discard msg, and the URL tests
        /// get a null callback. Each URL test starts a load, so the images fill in as their loads
        /// complete.
        /// </summary>
        private void SetImages()
        {
            if (TestRunning) return;

            TestLocalSetSprite(out _);
            TestLocalSetTexture(out _);
            TestLocalSetWebPImage(out _);
            TestLocalSetSVG(out _);
            TestLocalSprite(null);
            TestLocalWebP(null);
            TestLocalSVG(null);
            TestShopItem(null);
            TestBrandItem(null);
            TestHTTP(null);
            TestDynamicAtlasShopItem(null);
            TestDynamicAtlasBrandItem(null);
            TestDynamicHTTP(null);
        }
    }
}
