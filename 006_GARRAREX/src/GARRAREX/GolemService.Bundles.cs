namespace GARRAREX
{
	public partial class GolemService
	{
		/// <summary>A request for one bundle of a golem item: the item and the bundle it asks for.</summary>
		public class AssetBundleRequest
		{
			public string ItemID { get; }
			public string BundleID { get; }

			public AssetBundleRequest(string lItemID, string lBundleID)
			{
				ItemID = lItemID;
				BundleID = lBundleID;
			}
		}
	}
}
