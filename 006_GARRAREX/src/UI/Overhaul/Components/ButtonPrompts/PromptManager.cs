/*
 * Owns the key binding for every PromptType, saves user rebinds in PlayerPrefs and raises events
 * that ButtonPrompt instances listen to. Registration reads the keyboard's WASD layout, builds
 * defaults, overlays saved keys, schedules enabling and applies the display setting, in that
 * order. Enabling is lock-counted: each object passed to DisableButtonPrompts keeps prompts
 * disabled until it is passed to EnableButtonPrompts. The final enable arrives one frame later
 * through a coroutine. ShortcutCanBeUsed keeps a shared two-frame cooldown, so after one shortcut
 * fires, other callers in the following frames are refused.
 */
using System;
using GARRAREX;
using Devices;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Pair = System.ValueTuple<UnityEngine.KeyCode, string>;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace UI.Overhaul.Components.ButtonPrompts
{
    [ServiceImplementation]
    public class PromptManager : MonoBehaviour, IOnServiceRegistered
    {
        
        public static string HiddenPromptTitle = "<HIDDEN>";
        
        /// <summary>
        /// Saved bindings are keyed by member name, so renaming a member makes its stored key
        /// unreachable.
        /// </summary>
        public enum PromptType
        {
            // Top Bar
            Profile,
            Currency,
            VIP,
            Social,
            Mail,
            Shop,
            Travel,
            Style,
            Build,
            MarketFeed,
            Settings,
            
            // Map Sidebar
            Friends,
            Requests,
            Groups,
            LiveDrawer,
            
            // Confirm/Cancel
            Enter,
            Escape,

            // Chat Window
            Chat,
            
            // World Navigation
            Move_Forward,
            Move_Back,
            Move_Left,
            Move_Right,
            Run_Walk_Toggle,
            
            Rotate_Camera_Left,
            Rotate_Camera_Right,
            Tilt_Camera_Up,
            Tilt_Camera_Down,
            Zoom_In,
            Zoom_Out,
            
            Interaction
        }

        /// <summary>
        /// One LibraryPrompt per type. Rebinding mutates these instances through AssignKey, so
        /// ButtonPrompts holding them see new keys. SetDefaultValues instead replaces them, leaving
        /// earlier holders with the old instances.
        /// </summary>
        private Dictionary<PromptType, LibraryPrompt> m_Prompts     = new Dictionary<PromptType, LibraryPrompt>();
        /// <summary>
        /// Filled during registration and consulted only through IsPromptReadOnly; SetShortcut
        /// itself does not check it.
        /// </summary>
        private List<PromptType>                      m_ReadOnlyPrompts = new List<PromptType>();
        /// <summary>
        /// Objects currently holding prompts disabled; prompts are enabled only when this list is
        /// empty.
        /// </summary>
        private List<object>                          m_ObjectLock  = new List<object>();  
        
        public Action<PromptType>       OnPromptUpdated;
        public Action                   OnPromptsUpdated;
        public Action<bool>             OnPromptsEnableChanged;
        public Action<bool>             OnDisplayPromptsChanged;

        public bool                     Enabled             {get; private set;}
        /// <summary>
        /// Reads the global setting directly, so it reflects ShowButtonPrompts immediately.
        /// </summary>
        public bool                     Showing             => LifeSettings.ButtonPromptsOn;
        
        /// <summary>
        /// Non-null while an enable is pending; DisableButtonPrompts stops it and
        /// EnableButtonPrompts will not start a second one.
        /// </summary>
        public Coroutine                OnEnableRoutine;
        
        /// <summary>
        /// Set by ShortcutCanBeUsed and cleared two frames later by ShortcutCooldown.
        /// </summary>
        bool m_ShortcutsInCooldown;
        
        private const string Prefskey_ShowPrompts = "ButtonPromptsOn";
        /// <summary>
        /// Combined with the enum member name, e.g. Chat becomes "ButtonPrompt_Chat".
        /// </summary>
        private const string Prefskey_PromptKey = "ButtonPrompt_";

        /// <summary>
        /// Layout-specific movement keys, filled at registration and used as movement defaults.
        /// </summary>
        private KeyCode wKeyCode;
        private KeyCode aKeyCode;
        private KeyCode sKeyCode;
        private KeyCode dKeyCode;

        void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
        {
            // Must run before SetDefaultValues, because the movement defaults read these four
            // fields.
            DeviceKeyboardInputManager.GetWASDLayout( out wKeyCode, out aKeyCode, out sKeyCode, out dKeyCode );
            
            SetDefaultValues();
            // Loading after the defaults lets saved keys overlay them; reversing the order would
            // discard them.
            LoadShortcuts();
            
            // With no locks held, removing null changes nothing, the count is zero and the enable
            // coroutine starts, so Enabled stays false until the next frame.
            EnableButtonPrompts(null);
            ShowButtonPrompts(LifeSettings.ButtonPromptsOn);
            
            m_ReadOnlyPrompts.Add(PromptType.Enter);
            m_ReadOnlyPrompts.Add(PromptType.Escape);
        }

        /// <summary>
        /// Returns the default key and name key for a type. The four movement types take whatever
        /// keys the layout query produced instead of fixed letters.
        /// </summary>
        public Pair GetDefaultValuesForPromptType(PromptType promptType)
        {
            switch (promptType)
            {
                case PromptType.Enter: return new Pair(KeyCode.Return, "OkAccept");
                case PromptType.Escape: return new Pair(KeyCode.Escape, "BackDecline");
                
                case PromptType.Profile: return new Pair(KeyCode.F1, "Profile");
                case PromptType.Currency: return new Pair(KeyCode.F2, "Currency");
                case PromptType.VIP: return new Pair(KeyCode.F3, "VIPTitle");
                case PromptType.Social: return new Pair(KeyCode.F4, "Social");
                case PromptType.Mail: return new Pair(KeyCode.F5, "TopBarMail");
                case PromptType.Shop: return new Pair(KeyCode.F6, "Shop");
                case PromptType.Travel: return new Pair(KeyCode.F7, "Travel");
                case PromptType.Style: return new Pair(KeyCode.F8, "Style");
                case PromptType.Build: return new Pair(KeyCode.F9, "Build_Build");
                case PromptType.MarketFeed: return new Pair(KeyCode.F10, "NewsFeedTitle");
                case PromptType.Settings: return new Pair(KeyCode.F11, "Settings");
                
                case PromptType.Friends: return new Pair(KeyCode.F, "Friends");
                case PromptType.Requests: return new Pair(KeyCode.R, "FriendRequestsButton");
                case PromptType.Groups: return new Pair(KeyCode.G, "Groups");
                case PromptType.LiveDrawer: return new Pair(KeyCode.I, "Sidebar");
                
                case PromptType.Chat: return new Pair(KeyCode.C, "Chat");
                
                case PromptType.Move_Forward: return new ValueTuple<KeyCode, string>( wKeyCode, "MoveForwards");
                case PromptType.Move_Left: return new ValueTuple<KeyCode, string>( aKeyCode, "MoveLeft");
                case PromptType.Move_Back: return new ValueTuple<KeyCode, string>( sKeyCode, "MoveBackwards");
                case PromptType.Move_Right: return new ValueTuple<KeyCode, string>( dKeyCode, "MoveRight");
                case PromptType.Run_Walk_Toggle: return new Pair(KeyCode.LeftShift, "RunWalkToggle");
                
                case PromptType.Rotate_Camera_Left: return new Pair(KeyCode.LeftArrow, "RotateCameraLeft");
                case PromptType.Rotate_Camera_Right: return new Pair(KeyCode.RightArrow, "RotateCameraRight");
                case PromptType.Tilt_Camera_Up: return new Pair(KeyCode.UpArrow, "TiltCameraUp");
                case PromptType.Tilt_Camera_Down: return new Pair(KeyCode.DownArrow, "TiltCameraDown");
                case PromptType.Zoom_In: return new Pair(KeyCode.PageUp, "ZoomIn");
                case PromptType.Zoom_Out: return new Pair(KeyCode.PageDown, "ZoomOut");
                
                case PromptType.Interaction: return new Pair(KeyCode.Space, "Interaction");
                
                default:
                {
                    // An unmapped type falls back to KeyCode.None after the assertion.
                    DebugAssert.Assert(false, "Missing PromptType : {0}", promptType.ToString());
                    return new Pair(KeyCode.None, "");
                }
            }
        }
        
        /// <summary>
        /// Returns true unconditionally, so every CanUsePrompts guard in ButtonPrompt passes.
        /// </summary>
        public bool CanUsePrompts()
        {
            return true;
        }

        public void SetDefaultValues()
        {
            // Clearing first discards any previously loaded keys, so LoadShortcuts must run again
            // to restore saved bindings.
            m_Prompts.Clear();
            
            foreach (PromptType promptType in Enum.GetValues(typeof( PromptType )).Cast<PromptType>())
            {
                var defaultPrompt = GetDefaultValuesForPromptType(promptType);
                
                m_Prompts[promptType] = new LibraryPrompt(defaultPrompt.Item1, defaultPrompt.Item2);
            }
        }
        
        [CanBeNull]
        public LibraryPrompt GetPrompt( PromptType type )
        {
            // Returns null for a missing type. After SetDefaultValues every enum member is
            // present, so this only happens before registration.
            if (!m_Prompts.ContainsKey(type))
            {
                return null;
            }
            return m_Prompts[type];
        }
        
        string GetPrefsKeyForKeyId( PromptType key )
        {
            return Prefskey_PromptKey + key.ToString();
        }

        public bool IsPromptReadOnly(PromptType promptType)
        {
            return m_ReadOnlyPrompts.Contains(promptType);
        }

        public void SaveShortcut(PromptType key)
        {
            // The dictionary indexer throws KeyNotFoundException for a missing type.
            LibraryPrompt prompt = m_Prompts[key];
            PlayerPrefs.SetInt(GetPrefsKeyForKeyId(key), (int)prompt.Key);
        }

        public void LoadShortcuts()
        {
            foreach (var keyPair in m_Prompts)
            {
                // -1 marks "nothing saved" since KeyCode values are non-negative. A saved 0
                // (KeyCode.None) passes the check and is applied.
                int loadedValue = PlayerPrefs.GetInt(GetPrefsKeyForKeyId(keyPair.Key), -1);
                if( loadedValue >= 0 )
                {
                    keyPair.Value.AssignKey((KeyCode)loadedValue);
                }
            }
        }
        
        /// <summary>
        /// Returns true only when the key actually changed. For example, assigning F1 to Profile
        /// while it is already F1 returns false, so SetShortcut neither raises OnPromptUpdated nor
        /// saves. OnPromptsUpdated still fires either way.
        /// </summary>
        bool SetKeyForPromptType( PromptType type, KeyCode key )
        {
            if (!m_Prompts.ContainsKey(type))
            {
                return false;
            }
            
            KeyCode oldValue = m_Prompts[type].Key;
            m_Prompts[type].AssignKey( key );
            
            //We invoke OnPromptsUpdated here because this method when we are doing a full refresh of all button prompts.
            //We dont want to trigger any update/save prefs
            OnPromptsUpdated.AttemptInvoke();
            
            return oldValue != key;
        }

        public void SetShortcut( PromptType type, KeyCode key )
        {
            if( SetKeyForPromptType(type, key) )
            {
                OnPromptUpdated.AttemptInvoke(type);
                SaveShortcut(type);
            }
        }

        public void ShowButtonPrompts(bool show)
        {
            // The setting is written before the event, so listeners that reread
            // LifeSettings.ButtonPromptsOn see the new value.
            LifeSettings.ButtonPromptsOn = show;
            OnDisplayPromptsChanged.AttemptInvoke(show);
        }

        public void ResetAll()
        {
            foreach (PromptType promptType in Enum.GetValues(typeof( PromptType )).Cast<PromptType>())
            {
                // Only types whose key differs from the default lose their saved pref, which stops
                // the next LoadShortcuts from reapplying the old binding.
                if (SetKeyForPromptType(promptType, GetDefaultValuesForPromptType(promptType).Item1))
                {
                    PlayerPrefs.DeleteKey(GetPrefsKeyForKeyId(promptType));
                    
                    OnPromptUpdated.AttemptInvoke(promptType);
                }
            }
            
            // OnPromptsUpdated has already fired once per type inside SetKeyForPromptType; this is
            // one more after all types are reset.
            OnPromptsUpdated.AttemptInvoke();
        }
        
        /// <summary>
        /// A null lock is rejected and a repeated lock is ignored, so each holder counts once.
        /// </summary>
        public void DisableButtonPrompts(object lockObj)
        {
            if (lockObj == null)
            {
                DebugAssert.Message("Attempting to disable button prompts with a null lock object.");
                return;
            }
            
            if (m_ObjectLock.Contains(lockObj))
            {
                return;
            }
            
            // Only the first lock disables. It also cancels a pending next-frame enable, which
            // would otherwise re-enable prompts while a lock is held.
            if (m_ObjectLock.Count == 0)
            {
                if (OnEnableRoutine != null)
                {
                    StopCoroutine(OnEnableRoutine);
                    OnEnableRoutine = null;
                }
                
                Enabled = false;
                OnPromptsEnableChanged.AttemptInvoke(false);
            }
            
            m_ObjectLock.Add(lockObj);
        }

        public void EnableButtonPrompts(object lockObj)
        {
            // Removing an object that holds no lock, or null, changes nothing. The enable is still
            // scheduled if the list is empty and none is pending.
            m_ObjectLock.Remove(lockObj);
            
            if (m_ObjectLock.Count == 0 && OnEnableRoutine == null)
            {
                OnEnableRoutine = StartCoroutine(EnableNextFrame());    
            }
        }

        public IEnumerator EnableNextFrame()
        {
            // Waits one frame before enabling; a DisableButtonPrompts during that frame stops this
            // coroutine before it sets Enabled.
            yield return null;

            Enabled = true;
            OnPromptsEnableChanged.AttemptInvoke(true);

            OnEnableRoutine = null;
        }

        /// <summary>
        /// Digit keys show as their digit instead of the enum name, e.g. Alpha1 becomes "1"; every
        /// other key shows its KeyCode name such as "F1" or "LeftShift".
        /// </summary>
        public string GetKeyDisplayText( KeyCode keyCode )
        {
            switch( keyCode )
            {
                case KeyCode.Alpha0:   return "0";
                case KeyCode.Alpha1:   return "1";
                case KeyCode.Alpha2:   return "2";
                case KeyCode.Alpha3:   return "3";
                case KeyCode.Alpha4:   return "4";
                case KeyCode.Alpha5:   return "5";
                case KeyCode.Alpha6:   return "6";
                case KeyCode.Alpha7:   return "7";
                case KeyCode.Alpha8:   return "8";
                case KeyCode.Alpha9:   return "9";
            }
            return keyCode.ToString();
        }

        public bool IsValidKeyForPrompt( KeyCode keyCode )
        {
            // Rejects all mouse buttons and the Q and E keys.
            if( keyCode == KeyCode.Mouse0 || 
                keyCode == KeyCode.Mouse1 || 
                keyCode == KeyCode.Mouse2 || 
                keyCode == KeyCode.Mouse3 ||
                keyCode == KeyCode.Mouse4 || 
                keyCode == KeyCode.Mouse5 ||
                keyCode == KeyCode.Mouse6 ||
                (keyCode == KeyCode.Q || keyCode == KeyCode.E) )
            {
                return false;
            }
            
            // All joystick KeyCode values sit at or after JoystickButton0 in Unity's enum, so this
            // single comparison rejects every joystick button.
            if( keyCode >= KeyCode.JoystickButton0 )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Linear scan over all bindings. The prompt's own type is skipped, so re-choosing its
        /// current key is not reported as a conflict.
        /// </summary>
        public bool IsKeyInUseByOtherPrompts( KeyCode keyCode, PromptType thisPromptType )
        {
            foreach( var prompt in m_Prompts )
            {
                if( prompt.Key != thisPromptType && prompt.Value.Key == keyCode )
                {
                    return true;
                }
            }
            
            return false;
        }
        
        

        public bool CanKeyBeUsedForPrompt( KeyCode keyCode )
        {
            // Rejects the left and right Command keys.
            if (keyCode == KeyCode.LeftCommand || keyCode == KeyCode.RightCommand)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// The first caller gets true and starts the cooldown; later calls return false until the
        /// cooldown coroutine clears the flag.
        /// </summary>
        public bool ShortcutCanBeUsed()
        {
            if(m_ShortcutsInCooldown)
            {
                return false;
            }

            m_ShortcutsInCooldown = true;
            StartCoroutine(ShortcutCooldown());
            return true;
        }

        private IEnumerator ShortcutCooldown()
        {
            // Two yields keep the flag set through the rest of this frame and the next.
            yield return null; //Wait 1 frame
            yield return null; //Wait 1 frame

            m_ShortcutsInCooldown = false;
        }

        public bool GetKeyDown(PromptType promptType)
        {
            // Returns false while disabled or for a type with no entry.
            if (!Enabled || !m_Prompts.TryGetValue( promptType, out var prompt ))
            {
                return false;
            }
            
            return Input.GetKeyDown(prompt.Key);
        }
        
        public bool GetKeyUp(PromptType promptType)
        {
            if (!Enabled)
            {
                return false;
            }
            
            // Indexes the dictionary directly, so a type missing from m_Prompts throws
            // KeyNotFoundException instead of returning false.
            return Input.GetKeyUp(m_Prompts[promptType].Key);
        }
    }
}
