/*
 * Inclusive range of character codes whose bounds Unity serializes. Contains tests Lower <= value
 * <= Upper, and the char overloads widen to int, so a range built from 'a' and 'z' contains 'm'.
 */
using System;
using UnityEngine;

namespace GARRAREX.Utils.Unicode
{
	[Serializable]
	public struct UnicodeRange
	{
		[SerializeField] private int m_Upper;
		[SerializeField] private int m_Lower;
		
		public int Upper => this.m_Upper;
		public int Lower => this.m_Lower;

		public UnicodeRange(int lower, int upper)
		{
			m_Upper = upper;
			m_Lower = lower;
		}
		
		public UnicodeRange(char lower, char upper)
		{
			m_Upper = upper;
			m_Lower = lower;
		}
		
		public bool Contains(int value)
		{
			return value >= this.Lower && value <= this.Upper;
		}
		
		public bool Contains(char value)
		{
			return this.Contains((int)value);
		}
	}
}
