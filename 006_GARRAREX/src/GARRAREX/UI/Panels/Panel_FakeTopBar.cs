using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// A copy of the top bar's currency and XP counters shown over a full-screen panel, so reward
	/// effects have somewhere to fly to: CoinRect, GemRect and XpRect are where each lands.
	/// </summary>
	public class Panel_FakeTopBar : Panel
	{
		[SerializeField] private RectTransform m_CoinRect;
		[SerializeField] private RectTransform m_GemRect;
		[SerializeField] private RectTransform m_XpRect;

		public RectTransform CoinRect => m_CoinRect;
		public RectTransform GemRect => m_GemRect;
		public RectTransform XpRect => m_XpRect;
	}
}
