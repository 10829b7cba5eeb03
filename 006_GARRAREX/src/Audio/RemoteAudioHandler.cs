using System;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using static GARRAREX.Services;
using static Cysharp.Threading.Tasks.PlayerLoopTiming;

namespace Audio
{
    /// <summary>
    /// Provides support for processing audio URLs. Audio URLs send from the API contains two parts, 
    /// a scheme and a path, example: "cdn://music/ava-me.mp3". The schemes below are supported:
    ///
    /// "cdn": Relative path to base cloudfront.net data directory, example "cdn://data/music/ava-me.mp3".
    ///  http: Absolute path to a Http audio file.
    /// "app": Relative path to the Resources/Audio/SFX folder, example: "app://ava-me".  Files must be in wav or mp3 format.
    /// "scene": Relative path to an AudioSource component in the current scene, example: "scene://Audio/ava-me". Path is relative to the root scene game object.
    ///
    /// The cdn scheme is handled by Streaming music. The http, app and scene schemes get handled here.
    /// </summary>
    public class RemoteAudioHandler
    {
        /// <summary>
        /// An audio source for playing audio clips streamed from Http and from the app's Resource folder.
        /// </summary>
        private AudioSource _remoteAudioSource;

        /// <summary>
        /// The last audio url that was played. When HandleAudioUrl is called, this member is not set
        /// unless audio is being actively played from one of the sources handled here (remote source
        /// or scene).
        /// <see cref="StopAudioUrl"/>
        /// <see cref="SetAudioUrlVolume"/>
        /// </summary>
        private string _audioUrl;

        /// <summary>
        /// Flag if playing audio from a scene audio source component.
        /// </summary>
        private bool _isScene;

        /// <summary>
        /// An audio source for playing a play component in the current scene.
        /// </summary>
        private AudioSource _sceneAudioSource;

        /// <summary>
        /// The play on awake status of the scene audio source.
        /// This allows us to restore the status when audio is stopped.
        /// </summary>
        private bool _sceneAudioSourcePlayOnAwakeStatus;

        /// <summary>
        /// Prefix to the resource path of the Avatar Life application effects.
        /// </summary>
        private const string ResourcePathPrefix = "Audio/SFX/";

        /// <summary>
        /// Uses the AudioSource already on the game object, or adds one. Play on awake is turned
        /// off so the source stays silent until a clip is assigned, and its output goes to the SFX
        /// mixer group.
        /// </summary>
        public RemoteAudioHandler(GameObject gameObject)
        {
            _remoteAudioSource = gameObject.GetOrAddComponent<AudioSource>();
            _remoteAudioSource.playOnAwake = false;

            Services.AudioManager.SetAudioMixerOnAudioSource(_remoteAudioSource, AudioManager.AudioType.SFX);
        }

        public void Destroy()
        {
            if (_remoteAudioSource != null)
            {
                // Only the AudioSource component is destroyed, not its game object. Clearing the
                // field makes a second Destroy do nothing, and makes stop and volume calls skip
                // the remote source.
                UnityEngine.Object.Destroy(_remoteAudioSource);
                _remoteAudioSource = null;
            }
        }

        /// <summary>
        /// Handle and audio url.
        /// </summary>
        /// <param name="audioUrl">The audio url to handle.</param>
        /// <param name="looping">If true make the sound loop.</param>
        /// <param name="volume">The sound volume.</param>
        public async UniTask HandleAudioUrl(string audioUrl, bool looping = false, float volume = 1.0f)
        {
            if (String.IsNullOrEmpty(audioUrl))
            {
                LogService.LogError("SFX Manager audio URL requires an audio URL.");
                return;
            }
            var schemeIndex = audioUrl.IndexOf(':');
            if (schemeIndex < 0 || audioUrl.Length < schemeIndex + 3
                                || audioUrl[schemeIndex + 1] != '/'
                                || audioUrl[schemeIndex + 2] != '/')
            {
                LogService.LogError("SFX Manager audio URL expected to contain '<scheme>://<path>");
                return;
            }
            var scheme = audioUrl.Substring(0, schemeIndex);
            var path = audioUrl.Substring(schemeIndex + 3);

            // http and https receive the whole URL, while the other schemes receive only the path.
            // Only the http branch is awaited.
            bool success = scheme switch
            {
                "cdn" => CdnUrl(path, audioUrl, looping, volume),
                "http" or "https" => await HttpUrl(audioUrl, looping, volume),
                "scene" => SceneUrl(path, audioUrl, looping, volume),
                "app" => AppUrl(path, audioUrl, looping, volume),
                _ => HandleUnsupportedScheme(scheme, audioUrl)
            };
            // A failed attempt clears the recorded URL. After that, StopAudioUrl and
            // SetAudioUrlVolume accept any URL.
            _audioUrl = success ? audioUrl : null;
        }

        /// <summary>
        /// The path goes to the music player, and looping and volume are not used. Clearing
        /// _isScene makes later stop and volume calls act on the remote source.
        /// </summary>
        private bool CdnUrl(string path, string audioUrl, bool looping, float volume)
        {
            Globals.MiniGameAudioURL(path);
            _isScene = false;
            return true;
        }
        
        private async UniTask<bool> HttpUrl(string audioUrl, bool looping, float volume)
        {
            var resourceManager = ResourceManager;
            var resourceRequest = resourceManager.Get<AudioClip>(audioUrl);

            // Checks once per player-loop Update until the request reports done.
            await UniTask.WaitWhile(()=>!resourceRequest.IsDone, Update);
            if (!resourceRequest.IsSuccess)
            {
                LogService.LogError($"SFX Manager remote audio HTTP request '{audioUrl}' failed with exception: {resourceRequest.GetFailure()?.Message}");
                return false;
            }
            var audioClip = resourceRequest.Get();
            if (audioClip == null)
            {
                LogService.LogError("SFX Manager remote audio failed to fetch HTTP URL: " + audioUrl);
                return false;
            }

            // Http and app clips share one source, so a new clip replaces whatever was playing.
            _remoteAudioSource.clip = audioClip;
            _remoteAudioSource.loop = looping;
            _remoteAudioSource.volume = volume;
            _remoteAudioSource.Play();
            _isScene = false;
            return true;
        }
        private static bool HandleUnsupportedScheme(string scheme, string audioUrl)
        {
            LogService.LogError("SFX Manager audio url has unsupported scheme: " + audioUrl);
            return false;
        }
        
        private bool SceneUrl(string path, string audioUrl, bool looping, float volume)
        {
            // Scene audio is accepted only while the apartment exists and is idle.
            if (Services.Apartment == null || Services.Apartment.State != Apartment.eApartmentState.Idle)
            {
                LogService.LogError("SFX Manager scene audio ignored during non-idle state: " + audioUrl);
                return false;
            }
            
            // The path is relative to the scene root and may name nested children. For example,
            // "Audio/ava-me" finds "ava-me" under "Audio".
            var gameObjectTransform = Services.Apartment.sceneRoot.transform.Find(path);
            if (!gameObjectTransform)
            {
                LogService.LogError("SFX Manager scene audio cannot find game object: " + path);
                return false;
            }

            _sceneAudioSource = gameObjectTransform.GetComponent<AudioSource>();
            if (_sceneAudioSource == null)
            {
                LogService.LogError("SFX Manager scene audio cannot find audio source on game object: " + path);
                return false;
            }

            // A mixer group already set on the scene source is kept. Only an unrouted source goes
            // to SFX.
            if (_sceneAudioSource.outputAudioMixerGroup == null)
            {
                Services.AudioManager.SetAudioMixerOnAudioSource(_sceneAudioSource, AudioManager.AudioType.SFX);
            }

            // The original play-on-awake value is saved before it is changed, so StopAudioUrl can
            // restore it. A looping sound also plays on awake, so it restarts if its object is
            // reactivated.
            _sceneAudioSourcePlayOnAwakeStatus = _sceneAudioSource.playOnAwake;
            _sceneAudioSource.loop = looping;
            if (_sceneAudioSource.loop) _sceneAudioSource.playOnAwake = true;
            _sceneAudioSource.volume = volume;
            _sceneAudioSource.Play();
            _isScene = true;
            return true;
        }
            
        private bool AppUrl(string path, string audioUrl, bool looping, float volume)
        {
            var finalPath = ZString.Concat(ResourcePathPrefix, path);
            var resourceClip = Resources.Load<AudioClip>(finalPath);
            if (resourceClip == null)
            {
                LogService.LogError(ZString.Format("SFX Manager resource audio cannot locate audio clip '{0}' at resource path '{1}'", audioUrl, finalPath));
                return false;
            }
            _remoteAudioSource.clip = resourceClip;
            _remoteAudioSource.loop = looping;
            _remoteAudioSource.volume = volume;
            _remoteAudioSource.Play();
            _isScene = false;
            return true;
        }
        
        /// <summary>
        /// Stop a playing audio url race.
        /// </summary>
        /// <param name="audioUrl">The audio url race to stop.</param>
        public void StopAudioUrl(string audioUrl)
        {
            // When a URL is recorded, only an exact, case-sensitive match is accepted. When none
            // is recorded, any argument, null included, is accepted.
            if (_audioUrl != null && (audioUrl == null || !audioUrl.Equals(_audioUrl)))
            {
                LogService.LogWarning("SFX manager ignoring request to stop audio URL" + audioUrl);
                return;
            }

          // _isScene decides which source the stop applies to. A scene source also gets its saved
          // play-on-awake value back.
          if (_isScene)
          {
              if (_sceneAudioSource != null)
              {
                  _sceneAudioSource.Stop();
                  _sceneAudioSource.playOnAwake = _sceneAudioSourcePlayOnAwakeStatus;
              }
          }
          else
          {
              if (_remoteAudioSource != null)
              {
                  _remoteAudioSource.Stop();
              }
            }

          // Clearing the URL means the next stop or volume request is not filtered.
          _audioUrl = null;
        }
        
        /// <summary>
        /// Change the audio volume for an audio URL.
        /// </summary>
        /// <param name="audioUrl">The audio url.</param>
        /// <param name="volume">The new volume.</param>
        public void SetAudioUrlVolume(string audioUrl, float volume)
        {
            // Uses the same URL filter as StopAudioUrl. Changing the volume does not clear the
            // recorded URL.
            if (_audioUrl != null && (audioUrl == null || !audioUrl.Equals(_audioUrl)))
            {
                LogService.LogWarning("SFX manager ignoring request to change volume for audio URL" + audioUrl);
                return;
            }

            if (_isScene)
            {
                if (_sceneAudioSource != null)
                {
                    _sceneAudioSource.volume = volume;
                }
            }
            else
            {
                if (_remoteAudioSource != null)
                {
                    _remoteAudioSource.volume = volume;
                }
            }
        }
    }
}
