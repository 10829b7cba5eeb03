using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// The part of the e-mail screens that shows what verifying gives: the Avacoins reward when the
/// configuration has it on, hidden otherwise.
/// </summary>
public class RewardsSection : MonoBehaviour
{
	[SerializeField] private GameObject m_AvacoinsReward;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtAvacoinsAmount;

	public void Refresh(EmailVerificationRewardsConfig config)
	{
		bool showAvacoins = config != null && config.Avacoins != null && config.Avacoins.Enabled && config.Avacoins.Amount > 0;
		gameObject.SetActive(showAvacoins);
		m_AvacoinsReward.SetActive(showAvacoins);
		if (showAvacoins)
		{
			m_TxtAvacoinsAmount.text = Brivator.Localisation.ConvertNumber(config.Avacoins.Amount);
		}
	}
}
