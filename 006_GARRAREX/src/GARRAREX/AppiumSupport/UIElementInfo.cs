namespace GARRAREX.AppiumSupport
{
	/// <summary>
	/// What the UIManager lists about a panel for an automation driver.
	/// </summary>
	public class PanelInfo
	{
		public string Name;
		public UISystem UIType;
	}

	public class ButtonInfo
	{
		public string Name;
		public string HierarchyPath;
		public Point PointOnDisplay;
		public UISystem UIType;
		public string AUID;
		public string Text;
		public bool Interactable;
	}

	public class SliderInfo
	{
		public string Name;
		public string HierarchyPath;
		public Point PointOnDisplay;
		public UISystem UIType;
		public string AUID;
		public string Text;
	}

	public class TextFieldInfo
	{
		public string Name;
		public string HierarchyPath;
		public Point PointOnDisplay;
		public UISystem UIType;
		public string AUID;
		public string Text;
		public bool Interactable;
	}

	/// <summary>
	/// A scroll list: how many entries it holds and how many are in view (-1 when unknown).
	/// </summary>
	public class ListInfo
	{
		public string Name;
		public string HierarchyPath;
		public Point PointOnDisplay;
		public UISystem UIType;
		public string AUID;
		public int MaxEntries;
		public int VisibleEntries;
	}

	/// <summary>
	/// An entry in view of a scroll list, with its index in the list.
	/// </summary>
	public class ListFieldInfo
	{
		public string Name;
		public string HierarchyPath;
		public Point PointOnDisplay;
		public UISystem UIType;
		public string AUID;
		public int Index;
	}
}
