using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GARRAREX;
using UnityEngine;

namespace Chat.UI.Emojis
{
    /// <summary>
    /// A "Database" of emoji's.
    /// </summary>
    [ServiceImplementation]
    public class EmojiDB : MonoBehaviour
    {
        private const string DefaultDataFile = "Chat/emoji-test";
        
		private const string GroupLineStart = "# group: ";

		private const string FullyQualifiedIdentifier = "fully-qualified";
	
		private const char CodeEndChar = ';';
		private const char CommentCharacter = '#';

		private const float MaxVersionToUse = 13f;

		private List< EmojiCategory > m_categories = new List< EmojiCategory >();
		
		public List< EmojiCategory > Categories => m_categories;

        public void Init()
        {
			LoadFromResourceFile();
        }

        /// <summary>
        /// Load all emoji in from a .txt string.
        /// </summary>
        private void LoadFromString( string data )
        {
			var lines = data.Split( "\n" );
			// Lines before the first group line collect into a nameless category, kept only if it
			// gains emojis.
			var category = new EmojiCategory( "" );

			foreach( var line in lines )
			{
				if( string.IsNullOrEmpty( line ) )
				{
					continue;
				}
				
				if( line.StartsWith( GroupLineStart ) )
				{
					// Is a category line
					if( category.m_Emojis.Count > 0 )
					{
						// Categories are added only when non-empty, so groups with no usable emoji
						// are dropped.
						m_categories.Add( category );
					}
					
					category = new EmojiCategory( line.Substring( GroupLineStart.Length ) );
				}
				else if( line.StartsWith( CommentCharacter ) )
				{
					// Is a comment line - ignore
				}
				else
				{
					// Expects "code points ; qualifier # glyph E<version> description". The split
					// gives at most three parts: code points, qualifier and the rest after the
					// '#'.
					var lineParts = line.Split( new char[]{ CommentCharacter, CodeEndChar }, 3 );
					var qualifierCharSeq = lineParts[ 1 ];
					if( qualifierCharSeq.Trim() != FullyQualifiedIdentifier )
					{
						// We only want fully qualified emoticons.  There are other forms that add modifiers and the like.
						continue;
					}

					// Splits at the first 'E', dropping the glyph. "E13.0 smiling face" gives
					// version "13.0" and description "smiling face".
					var trailingLineBits = lineParts[ 2 ].Split( 'E', 2 );
					var trailingBits = trailingLineBits[ 1 ].Split( ' ', 2 );
					// Invariant culture so "13.0" parses the same whatever decimal separator the
					// device locale uses.
					float versionNumber = float.Parse( trailingBits[ 0 ], CultureInfo.InvariantCulture );

					// 13.0 is kept, 13.1 and later are skipped.
					if( versionNumber > MaxVersionToUse )
					{
						// Exclude any emoticons that are newer than the supported of versions of emoji.
						continue;
					}
					
					var code = lineParts[ 0 ].Trim();
					// Each hex code point becomes its UTF-16 text. Multi-point sequences are
					// joined into one string, e.g. "1F600" gives a surrogate pair.
					var codePoints = code.Split( ' ', StringSplitOptions.RemoveEmptyEntries ).Select( x => int.Parse( x, NumberStyles.HexNumber ) ).Select( x => char.ConvertFromUtf32( x ) );
					var codeText = string.Join("", codePoints);
					var description = trailingBits[ 1 ];

					// Add to the category
					var emoji = new Emoji( codeText, description );
					category.m_Emojis.Add( emoji );
				}
			}

			// Add any category that wasn't closed off
			if( category.m_Emojis.Count > 0 )
			{
				m_categories.Add( category );
			}
        }

        /// <summary>
        /// Load all emojis from the local resource file
        /// </summary>
        private void LoadFromResourceFile()
        {
			// The text asset must exist under Resources at this path.
			TextAsset textFile = Resources.Load< TextAsset >( DefaultDataFile );
			LoadFromString( textFile.text );
        }

        /// <summary>
        /// Get the category matching a given name from the emoji db.
        /// </summary>
        public EmojiCategory GetCategory( string name )
        {
			// Exact, case-sensitive name match. Returns the first match, or null when none.
			return m_categories.Find( c => c.m_Name == name );
        }

        public List< Emoji > GetEmojisContainingName( string name )
        {
			var retVal = new List< Emoji >();

			foreach( var category in m_categories )
			{
				var hits = category.GetEmojisContainingName( name );
				retVal.AddRange( hits );
			}

			return retVal;
        }
    }
}
