using Brivator;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// The card at the top of the profile details: the person's level and where he is from.
	/// </summary>
	public class ProfileCardWidget : MonoBehaviour
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtLevel;
		[SerializeField] private GARRAREXImage m_ImgFlag;
		[SerializeField] private FlagGraphicsSO m_FlagGraphics;

		public void Setup(Person person)
		{
			if (person == null)
			{
				return;
			}
			if (m_TxtLevel != null)
			{
				m_TxtLevel.text = person.Exp.Level.ToString();
			}
			if (m_ImgFlag != null && m_FlagGraphics != null)
			{
				System.Enum.TryParse(person.Profile.Location, true, out eFlagNames flag);
				FlagGraphicsSO.Entry entry = m_FlagGraphics.Get(flag);
				if (entry.m_Raster != null)
				{
					m_ImgFlag.SetSprite(entry.m_Raster);
				}
				else
				{
					m_ImgFlag.SetLocalSVG(entry.m_SVG);
				}
				m_ImgFlag.gameObject.SetActive(flag != eFlagNames.NONE);
			}
		}
	}
}
