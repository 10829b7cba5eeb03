using System;

/// <summary>
/// One panel's entry in GARRAREXComponentIDSO, which keeps them sorted by panel name.
/// </summary>
[Serializable]
public class ComponentIDData
{
	public string m_PanelName;
}
