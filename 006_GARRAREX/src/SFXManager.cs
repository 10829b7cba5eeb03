/*
 * Plays UI sound effects keyed by eButtonType and keeps loaded clips in a cache that expires.
 * GetClip loads a clip from Resources on first use, using the enum value as an index into
 * AudioPaths. It records an expiry time in ExpirationList, and every later request pushes that
 * time back. LateUpdate unloads clips whose time has passed. Sounds play through the
 * AudioManager's "SFX" AudioSource, and URL-based audio is handed to a RemoteAudioHandler created
 * in Awake.
 */
using System.Collections.Generic;
using Audio;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Serialization;

[ServiceImplementation]
public class SFXManager : MonoBehaviour
{
    /// <summary>
    /// Seconds a cached clip stays loaded after its last request. A clip loaded at Time.time 10
    /// expires at 70; if it is requested again at 50, the expiry moves to 110.
    /// </summary>
    private static readonly float DefaultLifetime = 60.0f;
    
    /// <summary>
    /// The numeric value of each member is used as an index into AudioPaths (and is stored as a
    /// button's sound index elsewhere), so the members must stay in the same order as the paths;
    /// inserting one in the middle shifts every later sound.
    /// </summary>
    public enum eButtonType
    {
        Select,
        Accept,
        Decline,
        Delete,
        Back,
        Question,
        DropDown,
        DropUp,
        Saved,
        Settings,
        WhooshIn,
        WhooshOut,
        None,
        NUXAppear,
        NUXComplete,
        PurchaseSuccess,
        PurchaseFail,
        LevelUp,
        CameraShutter,
        XP_Audio,
        ClickX,
        TypeSound,
        Select2,
        GemCollect,
        SpecialOffer,
        GlintSheen,
        Pop,
        BoxOpen,
        RankUp,
        Discard,
        FurniturePlace,
        FurniturePickup,
        MenuPopup,
        Splash,
        ChatPop,
        BuxGiven,
        BoxHit,
        FashionClap,
        FashionCardFlip,
        FashionCameraShutter,
        FashionSwitchPose,
        FashionParticleTwinkle,
        FashionStarReveal,
        DailyBonusSlide,
        DailyBonusBundle,
        DailyBonusSingle,
        OnDemandOffers,
        Minimise,
        Maximise
    }
    
    /// <summary>
    /// Cache of loaded clips. Each key here should have exactly one matching ExpirationList entry,
    /// since GetClip adds both together and LateUpdate removes both together.
    /// </summary>
    [FormerlySerializedAs("m_AudioByButtonType")] public Dictionary<eButtonType, AudioClip> AudioByButtonType = new Dictionary<eButtonType, AudioClip>(10);
    [FormerlySerializedAs("m_AudioList")] public List<AudioClip> AudioList;
    [FormerlySerializedAs("m_AudioPaths")] public List<string> AudioPaths;

    /// <summary>
    /// One entry per cached clip. Entries are kept in a list and updated by index because
    /// ExpirationData is a struct and must be written back after it is changed.
    /// </summary>
    [FormerlySerializedAs("m_ExpirationList")] private List<ExpirationData> ExpirationList = new List<ExpirationData>(10);

    private AudioSource m_AudioSource;

    public AudioSource AudioSource
    {
        get
        {
            // The lookup is retried on each access until it succeeds, so the getter returns null
            // while the AudioManager doesn't exist.
            if (m_AudioSource == null && Services.Ref.AudioManager.Exists)
            {
                // Cache the audio source (we have multiple sources so need to find the SFX one).
                m_AudioSource = Services.AudioManager.transform.FindComponent<AudioSource>("SFX");
            }

            return m_AudioSource;
        }
    }
    
    private RemoteAudioHandler _remoteAudioHandler;

    public struct ExpirationData
    {
        public eButtonType ButtonType;
        public float ExpirationTime;

        public ExpirationData(eButtonType buttonType, float expirationTime)
        {
            this.ButtonType = buttonType;
            this.ExpirationTime = expirationTime;
        }
    }
    
    /// <summary>
    /// The handler is created once and is bound to this GameObject; the three URL methods below
    /// depend on it having been created here.
    /// </summary>
    private void Awake()
    {
        if (_remoteAudioHandler == null)
        {
            _remoteAudioHandler = new RemoteAudioHandler(this.gameObject);
        }
        
    }

    /// <summary>
    /// Runs after the frame's Update calls, so a clip requested earlier in the same frame already
    /// has its expiry extended before this check.
    /// </summary>
    private void LateUpdate()
    {
        bool bRemovedAny = false;
        for (int i = 0; i < ExpirationList.Count; i++)
        {
            ExpirationData item = ExpirationList[i];
            if (Time.time >= item.ExpirationTime)
            {
                DebugLog(ZString.Format("Clip for '{0}' has expired.", item.ButtonType));
                bRemovedAny = true;
                if (AudioByButtonType.TryGetValue(item.ButtonType, out AudioClip clip))
                {
                    // Unloading releases the clip's memory, and removing the key makes the next
                    // GetClip load it again from Resources.
                    Resources.UnloadAsset(clip);
                    AudioByButtonType.Remove(item.ButtonType);
                    DebugLog("Unloaded clip successfully.");
                }
                else
                {
                    LogService.LogError(ZString.Format("Unable to find sound for '{0}' in the cache, but we have expiration data for it.", item.ButtonType));
                }
            }
        }

        if (bRemovedAny)
        {
            // Time.time doesn't change within a frame, so this predicate removes the same entries
            // the loop just processed. Removing them only after the loop keeps the indices stable
            // while iterating.
            ExpirationList.RemoveAll(x=>Time.time >= x.ExpirationTime);
        }
    }

    /// <summary>
    /// Plays on a caller-supplied source instead of the shared SFX source, and skips the None and
    /// LifeSettings.SFX checks used by the overload below.
    /// </summary>
    public void PlaySound(eButtonType type, AudioSource source, bool playOnAwake)
    {
        AudioClip clip = GetClip(type);
        source.clip = clip;
        source.Play();
        source.playOnAwake = playOnAwake;

    }

    public void PlaySound(eButtonType type, float volume = 1, float pitch = 1)
    {
        // None has no clip and is never loaded; the user's SFX setting mutes every sound that goes
        // through this overload.
        if (type != eButtonType.None && LifeSettings.SFX)
        {
            DebugLog(ZString.Format("Trying to play sound for '{0}'.", type));
            AudioClip clip = GetClip(type);
            PlaySound(clip, volume, pitch);    
        }
    }

    public void PlaySound(AudioClip clip, float volume = 1, float pitch = 1)
    {
        // Reading the AudioSource property fills m_AudioSource if it is still empty, so the check
        // has to come before the field is used below.
        if (clip != null && AudioSource != null)
        {
            m_AudioSource.pitch = pitch;
            // PlayOneShot lets several effects overlap on the one shared source without replacing
            // its assigned clip.
            m_AudioSource.PlayOneShot(clip, volume);
        }
    }

    /// <summary>
    /// Gets the clip for the specified type. If it's in the cache, we use that instead. If not, we load it and
    /// cache it for easy access.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private AudioClip GetClip(eButtonType type)
    {
        if (!AudioByButtonType.TryGetValue(type, out AudioClip audioClip))
        {
            // We don't currently have this sound in our cache; we need to load it and cache it for future use!
            string buttonClipPath = AudioPaths[(int)type];
            DebugLog(ZString.Format("Loading clip at '{0}'.", buttonClipPath));
            audioClip = Resources.Load<AudioClip>(buttonClipPath);
            
            // Did we get a valid clip from the resources? If so, cache it!
            if (audioClip != null)
            {
                AudioByButtonType.Add(type, audioClip);
                // The new entry's expiry starts counting from the moment the clip is loaded.
                ExpirationData expirationData = new ExpirationData(type, Time.time + DefaultLifetime);
                ExpirationList.Add(expirationData);
                DebugLog(ZString.Format("Successfully loaded clip for '{0}', epiration time is '{1}'.", type.ToString(), expirationData.ExpirationTime));
            }
            else
            {
                // No audio clip was found! Oh no!
                LogService.LogError(ZString.Format("Unable to play sound for {0}; looked here: {1}.", type.ToString(), buttonClipPath));
            }
        }
        else
        {
            // Let's make sure the sound doesn't expire! All that hard work, cachinge would will all go to waste!!
            DebugLog("Clip is already loaded and cached.");
            int indexOfExpirationData = ExpirationList.FindIndex(x=>x.ButtonType == type);
            if (indexOfExpirationData != -1)
            {
                // We already have expiration data for this particular clip, let's update it by pushing it
                // off by another X seconds (to whatever the Default Lifetime specifies).
                ExpirationData expirationData = ExpirationList[indexOfExpirationData];
                expirationData.ExpirationTime = Time.time + DefaultLifetime;
                ExpirationList[indexOfExpirationData] = expirationData;
                DebugLog(ZString.Format("Expiration time for {0} extended to {1}.", type.ToString(), expirationData.ExpirationTime));
            }
            else
            {
                // We've been given a very weird clip here.
                LogService.LogError(ZString.Format("Unable to find expiration data for {0}.", type.ToString()));
            }
        }

        // Returns null when the Resources load fails; the clip-based PlaySound then plays nothing.
        return audioClip;
    }
    
    public void HandleAudioUrl(string audioUrl, bool looping = false, float volume = 1f)
    {
        // Forget starts the asynchronous handling without waiting for it, so this call returns
        // before the audio has loaded.
        _remoteAudioHandler.HandleAudioUrl(audioUrl, looping, volume).Forget();
    }

    public void StopAudioUrl(string audioUrl)
    {
        _remoteAudioHandler.StopAudioUrl(audioUrl);
    }

    public void SetAudioUrlVolume(string audioUrl, float volume)
    {
        _remoteAudioHandler.SetAudioUrlVolume(audioUrl, volume);
    }

    private void DebugLog(string message)
    {
    }
}
