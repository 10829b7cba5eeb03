/*
 * Holds one named group of emoji codes with descriptions, resolves its display name through a
 * localisation key and supports case-insensitive description search.
 */
using System;
using System.Collections.Generic;
using Brivator;

namespace Chat.UI.Emojis
{
	public class Emoji
	{
		public string m_Code;
		public string m_Description;

		public Emoji( string code, string description )
		{
			m_Code = code;
			m_Description = description;
		}
	}
	
	public class EmojiCategory
	{
		private const string LocalisationKeyBase = "Emojicategory_";
		
		public List< Emoji > m_Emojis = new List< Emoji >();

		public string m_Name;
		public bool m_EmojisCached;
		
		private string m_LocalisationKey;

		public EmojiCategory( string name )
		{
			m_Name = name;
			m_Emojis = new List< Emoji >();

			var nameParts = m_Name.Split( ' ' );

			// Only the first space-separated word forms the key, so "Smileys & Emotion" gives
			// "Emojicategory_Smileys".
			m_LocalisationKey = LocalisationKeyBase + nameParts[ 0 ];
		}

		public string GetLocalisedName()
		{
			return Localisation.GetText( m_LocalisationKey );
		}

		public List< Emoji > GetEmojisContainingName( string name )
		{
			var retVal = new List< Emoji >();
			foreach( var emoji in m_Emojis )
			{
				// Case-insensitive substring match, so a search term that is a blank string
				// matches every emoji.
				if( emoji.m_Description.ToLower().Contains( name.ToLower() ) )
				{
					retVal.Add( emoji );
				}
			}

			return retVal;
		}

		public void AddEmoji( Emoji emoji )
		{
			m_Emojis.Add( emoji );
		}

		public void Clear()
		{
			m_Emojis.Clear();
		}
	}
}
