using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// What a net actor opens Panel_LevelUp with (Panel.SetStaticData): the page texts and their
	/// colours, the level and its placement, the images and the rewards. m_ProxyId is the actor's
	/// co-proxy that the level-up belongs to.
	/// </summary>
	public class PanelLevelUpData
	{
		public string m_LeftTitleText;
		public Color m_TitleColour = Color.white;
		public string m_SubTitleText;
		public string m_BodyText;
		public string m_PageTwoTitle;
		public Color m_PageTwoTitleColour = Color.white;
		public string m_PageTwoSubTitle;

		public int m_LevelText;
		public Vector2 m_LevelPosOffset;
		public int m_LevelTextSize;

		public Texture2D m_BackgroundImg;
		/// <summary>The badge image; null hides it.</summary>
		public Texture2D m_BadgeImage;
		/// <summary>The image around the level number; null keeps the panel's own.</summary>
		public Texture2D m_LevelSurroundImage;
		public Texture2D m_CharacterImg;
		public Vector2 m_LevelSurroundOffset;
		public Vector3 m_LevelSurroundScale = Vector3.one;

		public bool m_DropShadow;
		public Color m_DropShadowColour = Color.clear;
		public bool m_RewardsBorder = true;
		/// <summary>Null or empty hides the rewards.</summary>
		public Panel_LevelUp.RewardItem[] m_Rewards;

		public string m_ProxyId;
	}
}
