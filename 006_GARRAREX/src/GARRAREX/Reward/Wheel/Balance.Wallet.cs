namespace GARRAREX
{
	public partial class Balance
	{
		/// <summary>
		/// What the wallet holds now of each of the five currencies, kept so a later balance can be
		/// compared with it.
		/// </summary>
		public Balance(Wallet wallet)
		{
			Coins = wallet.GetValue(Wallet.CoinsKey);
			Gems = wallet.GetValue(Wallet.GemsKey);
			Crowns = wallet.GetValue(Wallet.CrownsKey);
			BuildMachineNormal = wallet.GetValue(Wallet.NormalBoostTokensKey);
			BuildMachineSuper = wallet.GetValue(Wallet.SuperBoostTokensKey);
		}
	}
}
