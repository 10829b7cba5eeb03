/*
 * Gives the drawer one front-page StateData, built on first read, whose view callbacks switch this
 * drawer's own areas.
 */
using Brivator.UI.Panels.Components;

namespace GARRAREX
{
	public partial class LiveDrawerController
	{
		private LiveDrawerState_Front.StateData m_FrontData;

		/// <summary>The front page's buttons, made once for this drawer.</summary>
		public LiveDrawerState_Front.StateData FrontData
		{
			get
			{
				// Later reads return the same instance, so every front state shares it.
				if (m_FrontData == null)
				{
					m_FrontData = new LiveDrawerState_Front.StateData(this);
					m_FrontData.ChangeContentViewEvent = ChangeContentView;
					m_FrontData.ChangeIconViewEvent = ChangeIconView;
				}
				return m_FrontData;
			}
		}
	}
}
