/*
 * Holds the OS, UI and chat language codes sent in a payload, built either from three strings or
 * from a parsed JSON object.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GARRAREX.LibChat.Payload
{
    [Serializable]
    public class LanguagesPayloadData
    {
        public string os_lang;
        public string ui_lang;
        public string chat_lang;
        public int version = 1; // for future extensibility

        public LanguagesPayloadData( string osLang, string uiLang, string chatLang )
        {
            this.os_lang = osLang;
            this.ui_lang = uiLang;
            this.chat_lang = chatLang;
        }

        public LanguagesPayloadData( JObject jObject )
        {
            try
            {
                // Fields are read only when the JSON carries version 1; any other version, a null
                // or empty object, or a read that throws leaves them null.
                if( jObject != null && jObject.HasValues && jObject.Value< int >( "version" ) == 1 )
                {
                    os_lang = jObject.Value< string >( "os_lang" );
                    ui_lang = jObject.Value< string >( "ui_lang" );
                    chat_lang = jObject.Value< string >( "chat_lang" );
                }
            }
            catch {}
        }
    }
}
