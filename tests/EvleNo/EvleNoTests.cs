using System;
using System.Collections.Generic;
using System.Linq;
using global::EvleNo;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

namespace Tests.EvleNo
{
    // Jobs E1-E8 through the part's own classes, then the rules they rest on.
    [Collection("Engine")]
    public sealed class EvleNoTests
    {
        public EvleNoTests()
        {
            EngineLoop.Reset();
        }

        static List<string> Logged(Action action)
        {
            var lines = new List<string>();
            Application.LogCallback hook = (condition, stackTrace, type) => lines.Add(condition);
            Application.logMessageReceived += hook;
            try { action(); }
            finally { Application.logMessageReceived -= hook; }
            return lines;
        }

        // E1: the glass theme is chosen, clamped and kept in PlayerPrefs; a custom colour switches to the custom theme.
        [Fact]
        public void GlassTheme_KeepsThemeAndCustomColour()
        {
            GlassTheme.Theme = 3;
            Assert.Equal(3, GlassTheme.Theme);
            Assert.Equal(3, PlayerPrefs.GetInt("valmetix_glass_theme", -1));
            GlassTheme.Theme = 99;
            Assert.Equal(GlassTheme.Names.Length - 1, GlassTheme.Theme);

            GlassTheme.SetCustom(new Color(0.2f, 0.4f, 0.6f, 0.5f), 1.7f);
            Assert.Equal(GlassTheme.CustomIndex, GlassTheme.Theme);
            Assert.Equal(1f, GlassTheme.CustomStrength);
            Assert.Equal(1f, GlassTheme.CustomColor.a);
            Assert.Equal("336699", PlayerPrefs.GetString("valmetix_glass_color", ""));

            GlassTheme.Enabled = false;
            Assert.False(GlassTheme.Enabled);
            Assert.Equal(0, PlayerPrefs.GetInt("valmetix_glass_ui", -1));
            GlassTheme.Enabled = true;
        }

        // E1, E2: the hooks install the glass engine and the shadow driver. A frame joins the shadow feature to the
        // renderer; glass panels get the glass material; a rendered camera draws the shadow and queues the blur.
        [Fact]
        public void Install_JoinsShadowAndGlassToTheRenderer()
        {
            var asset = ScriptableObject.CreateInstance<UniversalRenderPipelineAsset>();
            asset.renderScale = 0.5f;
            GraphicsSettings.defaultRenderPipeline = asset;
            try
            {
                EvtelixShadowHooks.Install();
                EngineLoop.Frame(1f / 60f);
                Assert.Contains(asset.scriptableRenderer.rendererFeatures, feature => feature is EvtelixShadowFeature);
                Assert.Equal(1f, asset.renderScale);
                Assert.True(EvtelixShadowFeature.Active);

                var camera = new GameObject("UICamera").AddComponent<Camera>();
                new GameObject("WorldCamera").AddComponent<Camera>().depth = -1f;
                var panel = new GameObject("Panel_ChatNew2(Clone)", typeof(RectTransform), typeof(Canvas));
                panel.GetComponent<Canvas>().worldCamera = camera;
                var content = new GameObject("ContentRoot", typeof(RectTransform));
                content.transform.SetParent(panel.transform, false);
                var decor = new GameObject("DecorBackground", typeof(RectTransform), typeof(Image));
                decor.transform.SetParent(content.transform, false);
                Image image = decor.GetComponent<Image>();
                Color own = new Color(0.5f, 0.4f, 0.3f, 1f);
                image.color = own;

                Canvas.ForceUpdateCanvases();
                Assert.Equal("Evtelix/UAV Glass UI", image.material.shader.name);
                Assert.Equal(Color.white, image.color);

                RenderPipelineManager.Render(camera);
                List<string> passes = asset.scriptableRenderer.lastGraph.passNames.ToList();
                Assert.Equal(new[] { "EvtelixShadowDepth", "EvtelixShadowComposite" }, passes.Take(2));
                Assert.True(passes.Count > 2);

                // Below native resolution the screen size is published to the shaders before and after the transparents.
                Assert.Equal("render scale override 0.75", DevChannel.Run("scale 0.75"));
                EngineLoop.Frame(1f / 60f);
                Assert.Equal(0.75f, asset.renderScale);
                RenderPipelineManager.Render(camera);
                Assert.Contains("ValmetixScreenParamsWindow", asset.scriptableRenderer.lastGraph.passNames);
                Assert.Equal(camera.pixelWidth, Shader.GetGlobalVector("_ValmetixScreenParams").x);
                DevChannel.Run("scale 0");

                GlassTheme.Enabled = false;
                Canvas.ForceUpdateCanvases();
                Assert.Equal(own, image.color);
                GlassTheme.Enabled = true;
            }
            finally
            {
                GraphicsSettings.defaultRenderPipeline = null;
                EngineLoop.Reset();
            }
        }

        // E1 rule: the blur is a halving chain down to the glass's minimum width and back up one level short; the copy kept is that level.
        [Fact]
        public void GlassBlurPass_RecordsTheKawaseChain()
        {
            var pass = new GlassBlurPass(null);
            var graph = new RenderGraph();
            var frame = new ContextContainer();
            frame.Get<UniversalResourceData>().activeColorTexture = graph.CreateTexture(new TextureDesc(1920, 1080));

            pass.RecordRenderGraph(graph, frame);

            // log2(1920 / 300) gives 2 levels down, 1 back up, and the keep copy.
            Assert.Equal(4, graph.passCount);
            Assert.Equal(960, pass.Kept.rt.width);
            Assert.Equal(540, pass.Kept.rt.height);
            graph.Execute();

            var back = new ContextContainer();
            back.Get<UniversalResourceData>().isActiveTargetBackBuffer = true;
            var empty = new RenderGraph();
            pass.RecordRenderGraph(empty, back);
            Assert.Equal(0, empty.passCount);
        }

        // E2: the settings page gets the shadow and physics sliders, and moving them sets the shadow feature and its preferences.
        [Fact]
        public void SettingsMenu_AddsSlidersThatDriveTheShadow()
        {
            var page = ControlsPage.Empty();
            SettingsMenu.Attach(page);
            Assert.Equal(9, page.ScrollerCellDataList.Count);
            SettingsMenu.Attach(page);
            Assert.Equal(9, page.ScrollerCellDataList.Count);
            var cells = page.ScrollerCellDataList.Cast<GARRAREX.UI.Settings.ScrollerCellData_Slider>().ToList();
            Assert.Equal("AvakinShadow_Enabled", cells[0].CellKey);
            Assert.Equal(new[] { "Tiny", "Short", "Medium", "Long", "Long" }, cells[1].labelKeys);
            Assert.All(cells, cell => Assert.False(cell.TranslateLabels));

            SettingsMenu.HandleSlider("AvakinShadow_Length", 3);
            SettingsMenu.HandleSlider("AvakinShadow_Direction", 9);
            SettingsMenu.HandleSlider("AvakinShadow_Softness", 0);
            SettingsMenu.HandleSlider("AvakinShadow_Picture", 7);
            SettingsMenu.HandleSlider("AvakinShadow_Enabled", 0);
            Assert.Equal(2.6f, EvtelixShadowFeature.Length);
            Assert.Equal(315f, EvtelixShadowFeature.AzimuthDegrees);
            Assert.Equal(1f, EvtelixShadowFeature.Softness);
            Assert.Equal(3, EvtelixShadowFeature.Picture);
            Assert.False(EvtelixShadowFeature.Enabled);

            // What the sliders stored is what the feature reads back.
            EvtelixShadowFeature.SetLength(1f, 0f);
            EvtelixShadowFeature.Enabled = true;
            EvtelixShadowFeature.ValmetixReadPreferences();
            Assert.Equal(2.6f, EvtelixShadowFeature.Length);
            Assert.Equal(315f, EvtelixShadowFeature.AzimuthDegrees);
            Assert.False(EvtelixShadowFeature.Enabled);
            EvtelixShadowFeature.Enabled = true;
            PlayerPrefs.SetInt("AvakinShadow_Enabled", 1);
        }

        // E2 rule: the physics sliders set the item physics' local settings under the keys it reads at the start; a slider
        // changes only its own amount, and the physics switch keeps the amounts.
        [Fact]
        public void SettingsMenu_PhysicsSlidersSetTheItemPhysicsLocalSettings()
        {
            global::DorroDor.ItemPhysics.SetLocal(true, 1f, 1f, 1f);
            try
            {
                SettingsMenu.HandleSlider(global::DorroDor.ItemPhysics.HairKey, 2);
                SettingsMenu.HandleSlider(global::DorroDor.ItemPhysics.BreezeKey, 7);
                SettingsMenu.HandleSlider(global::DorroDor.ItemPhysics.OnKey, 0);
                Assert.False(global::DorroDor.ItemPhysics.LocalOn);
                Assert.Equal(new Vector3(0.5f, 1f, 2f), global::DorroDor.ItemPhysics.Local);

                var page = ControlsPage.Empty();
                SettingsMenu.Attach(page);
                var cells = page.ScrollerCellDataList.Cast<GARRAREX.UI.Settings.ScrollerCellData_Slider>().ToDictionary(cell => cell.CellKey);
                Assert.Equal(0, cells[global::DorroDor.ItemPhysics.OnKey].Value);
                Assert.Equal(2, cells[global::DorroDor.ItemPhysics.HairKey].Value);
                Assert.Equal("2.0", cells[global::DorroDor.ItemPhysics.BreezeKey].labelKeys[cells[global::DorroDor.ItemPhysics.BreezeKey].Value]);
            }
            finally
            {
                global::DorroDor.ItemPhysics.SetLocal(true, 1f, 1f, 1f);
            }
        }

        // E1 rule: the glass engine starts on the saved theme, colour and strength, each kept within its range.
        [Fact]
        public void GlassUI_StartsOnTheSavedTheme()
        {
            PlayerPrefs.SetInt("valmetix_glass_theme", 42);
            PlayerPrefs.SetString("valmetix_glass_color", "not a colour");
            PlayerPrefs.SetFloat("valmetix_glass_strength", 3f);
            PlayerPrefs.SetInt("valmetix_glass_ui", 0);
            var host = new GameObject("EvleNoGlass");
            try
            {
                host.AddComponent<GlassUI>();
                Assert.Equal(GlassTheme.CustomIndex, GlassTheme.Theme);
                Assert.Equal(1f, GlassTheme.CustomStrength);
                Assert.False(GlassTheme.Enabled);

                PlayerPrefs.SetInt("valmetix_glass_theme", 3);
                PlayerPrefs.SetString("valmetix_glass_color", "336699");
                PlayerPrefs.SetInt("valmetix_glass_ui", 1);
                UnityEngine.Object.DestroyImmediate(host);
                host = new GameObject("EvleNoGlass");
                host.AddComponent<GlassUI>();
                Assert.Equal(3, GlassTheme.Theme);
                Assert.Equal("336699", ColorUtility.ToHtmlStringRGB(GlassTheme.CustomColor));
                Assert.True(GlassTheme.Enabled);
                EngineLoop.Frame(1f / 60f);
                Assert.Contains("theme=Purple tint=#34174D@0.55", GlassUI.Describe());
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(host);
                GlassTheme.Theme = 0;
            }
        }

        // E2 rule: the light falls down and across by the shadow length, toward the side the azimuth names.
        [Fact]
        public void ShadowLight_FollowsLengthAndAzimuth()
        {
            EvtelixShadowFeature.SetLength(1f, 45f);
            Vector3 right = EvtelixShadowFeature.LightDirection;
            Assert.True(right.x > 0.7f && right.y < -0.7f && Mathf.Abs(right.z) < 1e-4f);
            EvtelixShadowFeature.SetLength(2f, 135f + 360f);
            Assert.Equal(135f, EvtelixShadowFeature.AzimuthDegrees);
            Vector3 back = EvtelixShadowFeature.LightDirection;
            Assert.Equal(2f, -back.z / -back.y, 3);
        }

        // E3: choosing the Ultra cell turns Ultra on and refreshes the page; any other quality cell turns it off.
        [Fact]
        public void UltraQuality_FollowsTheQualityCells()
        {
            var page = new QualityPage();
            UltraQuality.AttachQuality(page);
            Assert.Single(page._rows);
            UltraQuality.AttachQuality(page);
            Assert.Single(page._rows);

            Assert.True(UltraQuality.HandleQuality(page, "QualitySettings_3"));
            Assert.True(UltraQuality.Enabled);
            Assert.Equal(1, PlayerPrefs.GetInt("valmetix_quality_ultra", 0));
            Assert.Equal(1, page.updates);

            Assert.False(UltraQuality.HandleQuality(page, "QualitySettings_1"));
            Assert.False(UltraQuality.Enabled);
            Assert.Equal("SettingsQualityHigh", UltraQuality.QualityTextKey("SettingsQualityHigh"));
        }

        public sealed class StockBinder : MonoBehaviour
        {
        }

        // E4: aux data turns first person on with its eye offsets, sets avatar sizes and speeds, and flies the camera.
        [Fact]
        public void AuxData_SetsCameraAndAvatarModes()
        {
            CameraFraming.OnAuxData(new Dictionary<string, object> { ["text"] = "1,0.2,0.3", ["avtune"] = "1.5;alice,2,0.5;bob,20" });

            string firstPerson = FirstPerson.Describe();
            Assert.Contains("wanted=True", firstPerson);
            Assert.Contains("eye=0.200 0.300", firstPerson);
            Assert.Equal("Own=1.5 Applied=1 ln(2) (alice x2 ~0.5:-:s-1 (bob x1 ~1:-:s-1", SizeSpeed.Describe());
            Assert.False(FirstPerson.Start("0"));
            Assert.False(FirstPerson.Start("1,high"));
            Assert.Equal("first person server off", FirstPerson.Stop("server"));
            Assert.Equal("first person off already", FirstPerson.Stop("server"));

            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            StockBinder steering = camera.AddComponent<StockBinder>();
            FreeCam.OnAuxData(new Dictionary<string, object> { ["action"] = "on" });
            Assert.False(steering.enabled);
            Assert.NotNull(camera.GetComponent<RlkCameraFly>());
            Assert.Equal(5f, camera.GetComponent<RlkCameraFly>().speed);
            FreeCam.OnLeaveScene();
            Assert.True(steering.enabled);
            UnityEngine.Object.Destroy(camera);
        }

        // E5: the welcome screen is built once over the connect panel, and its invite link opens the invitation.
        [Fact]
        public void WelcomeScreen_BuildsOnceAndOpensTheInvite()
        {
            var panel = new GameObject("Panel_LoginWelcome", typeof(RectTransform));
            new GameObject("BackgroundContainer", typeof(RectTransform)).transform.SetParent(panel.transform, false);
            var row = new GameObject("Buttons", typeof(RectTransform));
            row.transform.SetParent(panel.transform, false);
            var login = new GameObject("BtnLogin", typeof(RectTransform), typeof(Button));
            login.transform.SetParent(row.transform, false);
            var invite = new InviteLanding.Invite { Url = "https://example.invalid/invite", Link = "Get an invite", Title = "Welcome" };

            Assert.True(WelcomeScreen.Build(panel.transform, login.GetComponent<Button>(), invite));
            Assert.False(WelcomeScreen.Build(panel.transform, login.GetComponent<Button>(), invite));
            Assert.NotNull(panel.transform.Find("ValmetixWelcomePhoto"));
            Assert.Equal(Vector3.zero, row.transform.localScale);

            var lines = Logged(() => panel.transform.Find("ValmetixWelcomeInvite").GetComponent<Button>().onClick.Invoke());
            Assert.Contains(lines, line => line.Contains("https://example.invalid/invite"));

            Assert.True(WelcomeScreen.Plain(panel.transform));
            Assert.False(WelcomeScreen.Plain(panel.transform));
            UnityEngine.Object.Destroy(panel);
        }

        // E6: without the game's font switcher the system font filter stops itself and says why.
        [Fact]
        public void SystemFontFilter_StopsWithoutTheFontSwitcher()
        {
            var host = new GameObject("EvleNoFonts");
            SystemFontFilter filter = host.AddComponent<SystemFontFilter>();
            typeof(SystemFontFilter).GetMethod("LateUpdate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(filter, null);
            Assert.False(filter.enabled);
            Assert.Equal("manager type not found; manager not reached", SystemFontFilter.Report());
            UnityEngine.Object.Destroy(host);
        }

        // E7: without the native AvakinVideo library the video bridge opens nothing but keeps its settings; the window sizing reports libobjc missing.
        [Fact]
        public void VideoBridge_TakesTheLibraryMissingPath()
        {
            var owner = new object();
            Assert.False(MacVideo.OpenMedia(owner, "/tmp/none.mp4"));
            Assert.False(MacVideo.CanPlay(owner));
            MacVideo.SetVolume(owner, 3f);
            MacVideo.SetPlaybackRate(owner, 9f);
            Assert.Equal(1f, MacVideo.GetVolume(owner));
            Assert.Equal(4f, MacVideo.GetPlaybackRate(owner));
            Assert.Null(MacVideo.GetTexture(owner, 0));

            Assert.StartsWith("window failed:", DevChannel.Run("window 800 600"));
        }

        // E8: the Android picker's answer reaches the profile-picture upload, looked up in the game by name.
        [Fact]
        public void ProfilePictureReceiver_HandsThePickToTheUpload()
        {
            var host = new GameObject("ValmetixProfilePictureReceiver");
            ProfilePictureReceiver receiver = host.AddComponent<ProfilePictureReceiver>();
            var lines = Logged(() => receiver.OnPicked("/tmp/picked.gif"));
            Assert.Contains(lines, line => line.Contains("/tmp/picked.gif"));
            lines = Logged(() => receiver.OnPicked(""));
            Assert.Contains(lines, line => line.Contains("no profile picture picked"));
            UnityEngine.Object.Destroy(host);
        }
    }
}
