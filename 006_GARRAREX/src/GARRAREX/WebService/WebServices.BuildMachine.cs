namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>The player's build machines ("machines": {"id", "item_id", "finish_at"}).</summary>
		public static IWebRequest GetBuildMachines()
		{
			return Submit("build/1/machine/1/list", null);
		}
	}
}
