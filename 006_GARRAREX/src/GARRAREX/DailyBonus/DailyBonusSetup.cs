using System;

namespace GARRAREX.DailyBonus
{
	/// <summary>
	/// What State_DailyBonus is pushed with: the bonus weeks, the panel's title and subtitle, and
	/// what to do once it closes.
	/// </summary>
	public class DailyBonusSetup
	{
		public DailyBonusData Data { get; }
		public string Title;
		public string SubTitle;
		public Action OnCloseAction;

		public DailyBonusSetup(DailyBonusData data)
		{
			Data = data;
		}
	}
}
