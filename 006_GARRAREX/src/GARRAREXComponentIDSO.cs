/*
 * Asset that holds a list of component ID entries; Sort orders them by panel name using ordinal,
 * case-sensitive comparison.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GARRAREXComponentIDSO : ScriptableObject
{
    public List<ComponentIDData> m_ComponentDatas = new List<ComponentIDData>();
    public void Sort()
    {
        m_ComponentDatas.Sort((a,componentIDData) => String.Compare(a.m_PanelName, componentIDData.m_PanelName,StringComparison.Ordinal));
    }
}
