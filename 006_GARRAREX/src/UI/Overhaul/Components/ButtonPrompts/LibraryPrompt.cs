/*
 * Holds a prompt's bound key and its localisation name key; Setup can replace both later,
 * AssignKey only the key.
 */
using UnityEngine;

namespace UI.Overhaul.Components.ButtonPrompts
{
    public class LibraryPrompt
    {
        public KeyCode  Key    { get; private set; }
        public string   NameKey { get; private set; }

        public LibraryPrompt()
        {
        }

        public LibraryPrompt(KeyCode key, string nameKey)
        {
            Key = key;
            NameKey = nameKey;
        }
        
        public void Setup( KeyCode key, string nameKey )
        {
            Key = key;
            NameKey = nameKey;
        }
        
        public void AssignKey( KeyCode key )
        {
            Key = key;
        }
    }
}
