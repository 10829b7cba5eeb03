namespace States.ItemPicker
{
	/// <summary>
	/// What an item picker is open for: it decides which buttons, locks and checks its cells show.
	/// </summary>
	public enum ItemPickerState
	{
		None,
		Single,
		Edit,
		Inspect,
		Shop,
		Fashion,
		Design,
		Marketplace,
		NewAccount,
		FilteredNoSwitch,
		FilteredNoSwitchRequirements
	}

	public static class ItemPickerStateExtension
	{
		/// <summary>The style's name as the metrics send it.</summary>
		public static string GetString(this ItemPickerState state)
		{
			return state.ToString();
		}
	}
}
