/*
 * Holds inspector-set key/asset pairs. GetSVG returns the asset of the first matching key, or null
 * if the list is null or no key matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class SVGCollection : MonoBehaviour
{
	[SerializeField] List<Data> m_DataList;

	public SVGSO GetSVG( string key )
	{
		SVGSO result = null;
		if (m_DataList != null)
		{
			Data data = m_DataList.Find( x => x.m_Key == key );
			if( data != null )
			{
				result = data.m_Asset;
			}
		}
		return result;
	}

	[System.Serializable]
	public class Data
	{
		public string m_Key;
		public SVGSO  m_Asset;
	}
}
