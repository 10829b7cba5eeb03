using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// One reward the award panel shows: what kind it is, how much, the texts and images it is shown
/// with, its background and the sound it plays.
/// </summary>
public abstract class BaseClaimData
{
    public enum RewardType
    {
        Currency,
        ShopItem,
        Badge,
        LevelUp,
        Xp,
        Custom,
    }

    public enum Shadow
    {
        None,
        Shadow,
        Glow,
    }

    /// <summary>The texts and images a reward is shown with; any left unset keeps the panel's own.</summary>
    public class RewardUI
    {
        public string TitleText;
        public string MessageText;
        public string ImageURL;
        public string BaseImageURL;
        public Color ImageColor = Color.white;
        public Color EffectColour = Color.white;
        public int ImageDimension;
        /// <summary>A reward offered for watching an advert, shown after this one.</summary>
        public BaseClaimData AdvertRewardClaimData;

        public RewardUI()
        {
        }

        /// <summary>From the reward's settings ("title", "message", "image_url", "base_image_url", "image_colour", "effect_colour" as hex, "image_dimension").</summary>
        public RewardUI(Dictionary<string, object> data)
        {
            data.GetValidEntry("title", out TitleText);
            data.GetValidEntry("message", out MessageText);
            data.GetValidEntry("image_url", out ImageURL);
            data.GetValidEntry("base_image_url", out BaseImageURL);
            data.GetValidEntry("image_dimension", out ImageDimension);
            if (data.GetValidEntry("image_colour", out string imageColour) && !string.IsNullOrEmpty(imageColour))
            {
                ImageColor = ColorExtension.FromHexString(imageColour);
            }
            if (data.GetValidEntry("effect_colour", out string effectColour) && !string.IsNullOrEmpty(effectColour))
            {
                EffectColour = ColorExtension.FromHexString(effectColour);
            }
        }
    }

    public abstract RewardType Type { get; }
    public int Amount { get; set; }
    public RewardUI RewardDataUI { get; set; }
    public string BackgroundURL { get; set; }
    public Color BackgroundColor { get; set; } = Color.white;
    public Shadow ShadowType { get; set; } = Shadow.None;
    public AudioClip AudioClip { get; set; }
    public bool AudioClipDestroyOnFinished { get; set; }
    /// <summary>Set once the award panel has shown the reward (it no longer counts towards the amounts).</summary>
    public bool Claimed { get; set; }
}
