/*
 * Tracks how many avakins are active at each resolution tier, works out a texture memory budget in
 * MB from remote configuration and device memory, and builds a debug readout of graphics state.
 * Callers keep the per-tier counts in step through IncreaseActiveAvakinCount and
 * DecreaseActiveAvakinCount, and GetNumberActiveAvakins reads them back.
 * GetTextureMemoryBudgetInMB combines a base budget with GPU and global multipliers, or an
 * override, and every result passes through PhoneMemoryCap. The debug panel calls
 * AvakinCountsWindow before reading countsView each frame and after any toggle changes, so the
 * text is rebuilt from a fresh scene scan every time.
 */
using System;
using System.Collections.Generic;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using UnityEngine;
using Brivator;
using GARRAREX;
using GARRAREX.Utils.Extensions;

[ServiceImplementation]
[DebuggableClass(Path = "Debug Information/Avakin Graphics Manager")]
public class AvakinGraphicsManager
{
    /// <summary>
    /// Resolution tiers an avakin can be counted under; NUMBER is the count of real members and
    /// sizes every per-tier array, while UNDEFINED is ignored by the counters.
    /// </summary>
    public enum ResolutionType
    {
        STATIC,
        ANIMATED,
        LOW,
        HIGH,
        UNDEFINED,
        NUMBER
    }

    /// <summary>
    /// Running count per tier, indexed by the enum's integer value; it changes only through the
    /// increase and decrease calls, so it is correct only if every increase is matched by a
    /// decrease with the same tier.
    /// </summary>
    private int[] m_ActiveAvakinCounts;

    public bool Debug { get; set; }

    private const string TEXTURE_MEMORY_BUDGET_MULTIPLIER =
        "avakin.texture_memory_budget_multiplier";

    private const string TEXTURE_MEMORY_BUDGET_GPU_MULTIPLIER =
        "avakin.texture_memory_budget_gpu_multiplier";

#pragma warning disable CS0414
    /// <summary>
    /// Debug text rebuilt by AvakinCountsWindow before each read and every frame; in the code shown
    /// it is only written, which is what the CS0414 suppression above covers.
    /// </summary>
    [DebuggableField(OnBeforeGetValueMethodName = nameof(AvakinCountsWindow), UpdateEveryFrame = true)]
    [Multiline]
    private string countsView;

    private static Rect m_AvakinCountsRect;

    /// <summary>
    /// Each toggle below triggers AvakinCountsWindow after it is set, so the readout changes at
    /// once rather than waiting for the next frame.
    /// </summary>
    [DebuggableField(OnAfterSetValueMethodName = nameof(AvakinCountsWindow))]
    private bool m_ShowAvakinSettingsOverride;
    [DebuggableField(Path = "Show Avakin Counts", OnAfterSetValueMethodName = nameof(AvakinCountsWindow))]
    private bool m_ShowAvakinCounts;
    [DebuggableField(Path = "Show Avakin RE", OnAfterSetValueMethodName = nameof(AvakinCountsWindow))]
    private bool m_ShowAvakinrestrictedEntries;
    [DebuggableField(Path = "Minimal View", OnAfterSetValueMethodName = nameof(AvakinCountsWindow))]
    private bool m_MinimalView = true;

    public AvakinGraphicsManager()
    {
        m_ActiveAvakinCounts = new int[(int)ResolutionType.NUMBER];

        // Registration makes the debuggable fields and methods of this instance appear in the
        // debug panel; the finalizer undoes it.
        DebugPanel.RegisterDebuggable(this);
    }

    ~AvakinGraphicsManager()
    {
        DebugPanel.UnregisterDebuggable(this);
    }

    public int GetNumberActiveAvakins(ResolutionType type)
    {
        // UNDEFINED always reads as zero even though the array has a slot for it, because the
        // counters below never touch that slot.
        if (type == ResolutionType.UNDEFINED)
        {
            return 0;
        }

        return m_ActiveAvakinCounts[(int)type];
    }

    public void IncreaseActiveAvakinCount(ResolutionType type)
    {
        if (type != ResolutionType.UNDEFINED)
        {
            m_ActiveAvakinCounts[(int)type]++;
        }
    }

    public void DecreaseActiveAvakinCount(ResolutionType type)
    {
        if (type != ResolutionType.UNDEFINED)
        {
            m_ActiveAvakinCounts[(int)type]--;
        }
    }

    /// <summary>
    /// Always returns true; the out value is the real result. An override wins outright; otherwise
    /// the budget is 256 MB times a GPU-tier multiplier times a global multiplier. Example with no
    /// override, a five-entry GPU array {0.25, 0.375, 0.5, 1, 2}, a GpuMemory value of 3 and no
    /// global multiplier: bucket 2 gives 0.5, so 256 × 0.5 × 1 = 128, and on a 4000 MB phone the
    /// cap of 256 leaves it at 128.
    /// </summary>
    public bool GetTextureMemoryBudgetInMB(out int budget)
    {
        var gpuMultiplier = 1f;

        if (Services.Configuration.GetValue<int>("avakin.texture_memory_budget_override", out var budgetOverride))
        {
            DebugAssert.Assert((budgetOverride >= 32), "avakin.texture_memory_budget_override must be >= 32");
            // Debug builds assert on a low override, but a value below 32 still reaches the cap as
            // 32, so for example 20 becomes 32.
            if (budgetOverride < 32)
            {
                budgetOverride = 32;
            }

            budget = PhoneMemoryCap(budgetOverride);
            return true;
        }

        // When this key is missing, gpuMultiplier stays 1. The fallback array is used only when
        // the key exists but has the wrong length.
        if (Services.Configuration.GetValue(
                TEXTURE_MEMORY_BUDGET_GPU_MULTIPLIER,
                out float[] gpuMultipliers
            ))
        {
            DebugAssert.Assert(
                gpuMultipliers.Length == 5,
                "avakin.texture_memory_budget_gpu_multiplier must have 5 entries"
            );
            //If not defined correctly just use defaults.
            if (gpuMultipliers.Length != 5)
            {
                LogService.LogError("avakin.texture_memory_budget_gpu_multiplier must have 5 entries, using defaults");
                gpuMultipliers = new float[] { 0.25f, 0.375f, 0.5f, 1, 2 };
            }

            // The GPU memory value is turned into a zero-based bucket and clamped, so a value of 0
            // maps to bucket 0 and anything past the end maps to the last entry.
            var bucketInd = (int)DeviceIdentifier.Info.GpuMemory - 1;

            bucketInd = Math.Clamp(bucketInd, 0, gpuMultipliers.Length - 1);

            gpuMultiplier = gpuMultipliers[bucketInd];
        }

        const int BASE_BUDGET = 256; // Base budget in MB

        var finalMultiplier = 1f;
        if (Services.Configuration.GetValue(
                TEXTURE_MEMORY_BUDGET_MULTIPLIER,
                out float multiplier
            ))
        {
            finalMultiplier = multiplier;
        }

        // Rounded to the nearest whole MB before capping; for example 256 × 0.375 × 1.1 = 105.6
        // becomes 106.
        budget = Mathf.RoundToInt(BASE_BUDGET * gpuMultiplier * finalMultiplier);
        budget = PhoneMemoryCap(budget);

        return true;
    }

    // Cap individual-device memory budget if it is a Mobile device. Only do this for mobile
    private static int PhoneMemoryCap(int budget)
    {
        // Platforms other than Android and iOS keep the budget unchanged.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return budget;
        }

        var systemMemory = SystemInfo.systemMemorySize;

        // Unity reports system memory in MB. The cap steps up with RAM: 3000 gives 192, 4000 gives
        // 256, 6000 gives 512, and anything above 6600 adds no limit.
        var memoryLimit = systemMemory switch
                          {
                              <= 3200 => 192,
                              <= 4400 => 256,
                              <= 6600 => 512,
                              _ => int.MaxValue
                          };

        return Math.Min(budget, memoryLimit);
    }

    /// <summary>
    /// Builds the whole debug text in one pass and stores it in countsView. The quality levels and
    /// body shapes are always shown; everything else appears only when minimal view is off, and
    /// each section then depends on its own toggle.
    /// </summary>
    private void AvakinCountsWindow()
    {
        using var builder = ZString.CreateStringBuilder();

        var currentSpecCount = new int[(int)ResolutionType.NUMBER];
        var playerResolution = ResolutionType.UNDEFINED;
        // Scans every GameObject in the scene for an AvakinController to get the real per-tier
        // counts, and notes the tier of the avakin whose DratavanID matches the signed-in user.
        foreach (var avakin in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            var avakinControl = avakin.GetComponent<AvakinController>();
            if (avakinControl != null)
            {
                var type = avakinControl.GetResolutionType();
                currentSpecCount[(int)type]++;

                if (avakinControl.DratavanID == Services.User.DratavanID)
                {
                    playerResolution = type;
                }
            }
        }

        var genCount = new int[(int)ResolutionType.NUMBER];
        for (var i = 0; i < (int)ResolutionType.NUMBER; ++i)
        {
            // These "gen" counts come from the manager registered in Services rather than from
            // this instance's array.
            genCount[i] = GARRAREX.Services.AvakinGraphicsManager.GetNumberActiveAvakins((ResolutionType)i);
        }

        if (playerResolution != ResolutionType.UNDEFINED)
        {
            // The local player's avakin is added on top of the generated count for its tier, so
            // the "gen" figures include it.
            genCount[(int)playerResolution]++;
        }

        Services.AvakinGraphicsManager.GetTextureMemoryBudgetInMB(out var textureBudget);

        builder.AppendLine("Quality Settings");
        builder.AppendLine("Max Quality Level : " + Services.QualitySettingsController.MaxLevel);
        builder.AppendLine("Max Shininess Level : " + Services.QualitySettingsController.MaxShininessLevel);
        builder.AppendLine("Current Quality Level : " + Services.QualitySettingsController.Level);
        builder.AppendLine("Current Shininess Level : " + Services.QualitySettingsController.AssetShininessLevel);

        // The head and body sections both fall back to "Default" in two cases: when the front-end
        // avakin config has no entry, and when the shop has no item for its bundle name.
        var headShape = FrontendController.FrontEndAvatar.Avakin.m_AvakinConfig.TryGetDetails("head");
        if (headShape != null)
        {
            var headShapeItem = Services.Shop.GetItemByBundleNameSync( headShape.BundleName );
            if (headShapeItem != null)
            {
                builder.AppendLine("Head Shape : " + headShapeItem.Name);
            }
            else
            {
                builder.AppendLine("Head Shape : Default");
            }
        }
        else
        {
            builder.AppendLine("Head Shape : Default");
        }

        var bodyShape = FrontendController.FrontEndAvatar.Avakin.m_AvakinConfig.TryGetDetails("bodymorphs");
        if (bodyShape != null)
        {
            var bodyShapeItem = Services.Shop.GetItemByBundleNameSync( bodyShape.BundleName );
            if (bodyShapeItem != null)
            {
                builder.AppendLine("Body Shape : " + bodyShapeItem.Name);
            }
            else
            {
                builder.AppendLine("Body Shape : Default");
            }
        }
        else
        {
            builder.AppendLine("Body Shape : Default");
        }

        if (!m_MinimalView)
        {
            builder.AppendLine(ZString.Format("Body morphing enabled : {0}", Shop.IsBodyMorphFeatureEnabled()));

            // A missing config key counts as disabled. The high-res texture line is true only when
            // the key is set and the asset shininess level is exactly 2.
            if (!Services.Configuration.GetValue("avakin.user_texture_increase", out bool isUserTextureIncreaseEnabled)) isUserTextureIncreaseEnabled = false;
            var isBodyTextureIncreaseEnabled = isUserTextureIncreaseEnabled && Services.QualitySettingsController.AssetShininessLevel == 2;
            builder.AppendLine(ZString.Format("High res user texture Enabled : {0}", isBodyTextureIncreaseEnabled));

            builder.AppendLine(ZString.Format("Enhanced Graphics Enabled : {0}", LifeSettings.EnhancedGraphics));
            builder.AppendLine(ZString.Format("Limit Frame Rate Enabled : {0}", LifeSettings.LimitFrameRate));

            builder.AppendLine(ZString.Format("MSAA Enabled : {0}", Services.QualitySettingsController.MSAAEnabled));
            builder.AppendLine(ZString.Format("Blacklisted Device : {0}", Services.QualitySettingsController.BlacklistedDevice));

            builder.AppendLine(ZString.Format("Global Shader LOD : {0}", Shader.globalMaximumLOD));

            builder.AppendLine(ZString.Format("SI.systemMemorySize : {0}", SystemInfo.systemMemorySize));
            builder.AppendLine(ZString.Format("SI.graphicsMemorySize : {0}", SystemInfo.graphicsMemorySize));

            builder.AppendLine(ZString.Format("High res user texture RE : {0}", isUserTextureIncreaseEnabled));

            if (m_ShowAvakinSettingsOverride)
            {
                var settings = new Dictionary<string, object>();
                // The override dictionary is read from the "AvakinGraphics" config entry; the
                // null-conditional access covers the case where the lookup leaves settings null.
                Services.Configuration.GetValue<Dictionary<string, object>>("AvakinGraphics", out settings );
                var settingsOverride = settings?.GetTypedValueOrDefault("avakin.avakin_settings_override", default(Dictionary<string, object>));
                if (settingsOverride != null)
                {
                    foreach (var setting in settingsOverride)
                    {
                        builder.AppendLine(ZString.Format("Override Settings : {0}", setting.Key));
                        // Each override key is always printed, but its two values are shown only
                        // when the entry is itself a dictionary.
                        if (setting.Value is Dictionary<string, object> settingValues)
                        {
                            settingValues.GetValidEntry("force_shiny_level", out int forcedShinyLevel);
                            settingValues.GetValidEntry("use_full_pbr_texture_size", out bool useFullPBRTextureSize);

                            builder.AppendLine(ZString.Format("Force Shiny Level : {0}", forcedShinyLevel));
                            builder.AppendLine(ZString.Format("Use full size pbr textures : {0}", useFullPBRTextureSize));
                        }
                    }
                }
            }

            if (m_ShowAvakinCounts)
            {
                builder.AppendLine("");

                // The four labels are printed first, then each column ("gen", "real") lists its
                // values in the same High, Low, Animated, Static order, with the texture budget
                // last.
                builder.AppendLine("High: ");
                builder.AppendLine("Low: ");
                builder.AppendLine("Animated: ");
                builder.AppendLine("Static: ");

                builder.AppendLine();
                builder.AppendLine("gen");
                builder.AppendLine(genCount[(int)ResolutionType.HIGH].ToString());
                builder.AppendLine(genCount[(int)ResolutionType.LOW].ToString());
                builder.AppendLine(genCount[(int)ResolutionType.ANIMATED].ToString());
                builder.AppendLine(genCount[(int)ResolutionType.STATIC].ToString());

                builder.AppendLine();
                builder.AppendLine("real");
                builder.AppendLine(currentSpecCount[(int)ResolutionType.HIGH].ToString());
                builder.AppendLine(currentSpecCount[(int)ResolutionType.LOW].ToString());
                builder.AppendLine(currentSpecCount[(int)ResolutionType.ANIMATED].ToString());
                builder.AppendLine(currentSpecCount[(int)ResolutionType.STATIC].ToString());

                builder.AppendLine();
                builder.AppendLine("budget");
                builder.AppendFormat("{0} MB\n", textureBudget.ToString());
            }

            if (m_ShowAvakinrestrictedEntries)
            {
                builder.AppendLine("---------------------");
                builder.AppendLine("Quality Settings - Restricted Entries");
                // Each restricted entry shows its config value or, when the key is missing, the
                // literal default beside it, such as 4 MSAA samples or shader LOD 301.
                if (!Services.Configuration.GetValue("avakin.msaa_enabled", out bool msaaEnabled)) msaaEnabled = true;
                builder.AppendLine("MSAA Available : " + msaaEnabled);

                if (!Services.Configuration.GetValue("avakin.msaa_samples", out int msaaSamples)) msaaSamples = 4;
                builder.AppendLine("MSAA Samples : " + msaaSamples);

                if (!Services.Configuration.GetValue("avakin.max_shader_lod", out int maxShaderLOD)) maxShaderLOD = 301;
                builder.AppendLine("Max Shader LOD : " + maxShaderLOD);

                if (!Services.Configuration.GetValue("avakin.max_shininess_level", out int maxShininessLevel)) maxShininessLevel = 2;
                builder.AppendLine("Max Shiny Level : " + maxShininessLevel);

                if (!Services.Configuration.GetValue("avakin.max_quality_level", out int maxQuality)) maxQuality = 2;
                builder.AppendLine("Max Quality Level : " + maxQuality);

                if (!Services.Configuration.GetValue("avakin.min_balanced_memory_level", out int minBalancedMemLevel)) minBalancedMemLevel = 3;
                if (!Services.Configuration.GetValue("avakin.min_balanced_gpu_level", out int minBalancedGPULevel)) minBalancedGPULevel = 2;
                if (!Services.Configuration.GetValue("avakin.min_enhanced_memory_level", out int minEnhancedMemLevel)) minEnhancedMemLevel = 5;
                if (!Services.Configuration.GetValue("avakin.min_enhanced_gpu_level", out int minEnhancedGPULevel)) minEnhancedGPULevel = 4;
                builder.AppendLine("Min Balanced Memory Level : " + minBalancedMemLevel);
                builder.AppendLine("Min Balanced GPU Level : " + minBalancedGPULevel);
                builder.AppendLine("Min Enhanced Memory Level : " + minEnhancedMemLevel);
                builder.AppendLine("Min Enhanced GPU Level : " + minEnhancedGPULevel);

                builder.AppendLine("---------------------");
            }
        }

        this.countsView = builder.ToString();
    }

    /// <summary>
    /// Debug-panel buttons that force the device-blacklist flag on or off in the quality settings
    /// controller.
    /// </summary>
    [DebuggableMethod(Path = "Blacklist Device - (TRUE)")]
    private void ForceBlacklistDeviceOn()
    {
        Services.QualitySettingsController.ForceBlacklistDevice(true);
    }

    [DebuggableMethod(Path = "Blacklist Device - (FALSE)")]
    private void ForceBlacklistDeviceOff()
    {
        Services.QualitySettingsController.ForceBlacklistDevice(false);
    }
}
