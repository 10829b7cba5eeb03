/*
 * Holds a chat message's text and format version. It is built either from plain text or from a
 * JSON object whose version field picks which key holds the text.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GARRAREX.LibChat
{
    [Serializable]
    public class MessageData
    {
        public string text;
        /// <summary>
        /// Newly written messages default to version 2.
        /// </summary>
        public int version = 2;
        
        public MessageData(string ltext)
        {
            text = ltext;
        }
        
        /// <summary>
        /// Version 1 reads the "Message" key and version 2 reads the "text" key, and both then
        /// unescape the text. A missing version gives generic error text.
        /// </summary>
        public MessageData(JObject jObject)
        {
            try
            {
                if (jObject != null && jObject.TryGetValue("version", out var jToken))
                {
                    
                    var lVersion = jToken.Value<int>();
                    switch(lVersion)
                    {
                        case 1:
                            
                            if( jObject.TryGetValue( "Message", out var messageToken ) )
                            {
                                text = (string)messageToken;

                            }
                            text = LifeCompression.UnescapeUTF16(text);
                            break;
                        case 2:
                            
                            if( jObject.TryGetValue( "text", out var textToken ) )
                            {
                                text = (string)textToken;

                            }
                            text = LifeCompression.UnescapeUTF16(text);
                            break;
                        default:
                            // A version newer than the known ones shows localised text instead of
                            // the content.
                            text = LocalisationKeys.ChatFutureMessageVersion.Localise();
                            break;
                    }
                }
                else
                {
                    text = LocalisationKeys.ChatErrorMessageGeneric.Localise();
                }
            }
            catch
            {
                text = LocalisationKeys.ChatErrorMessageGeneric.Localise();
            }
        }
    }
}
