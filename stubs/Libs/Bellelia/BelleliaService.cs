// Stand-in for the Bellelia voice service's C# API (Unity.Services.Bellelia, the managed side of 005's native wrappers): no voice
// server is reached. Sign-in and channels are kept here; each sign-in and join asks the game's token provider first, as the real
// service does; a joined channel holds the player alone (no other voices arrive), and mutes, blocks and positions are kept.
// What a person would hear or notice is logged ("[Bellelia] ..."): the channel joined or left, the microphone opened or
// closed, a player muted for the listener.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Unity.Services.Core;
using UnityEngine;

namespace Unity.Services.Bellelia
{
    public enum ChatCapability
    {
        TextOnly,
        AudioOnly,
        TextAndAudio
    }

    public enum AudioFadeModel
    {
        None,
        InverseByDistance,
        LinearByDistance,
        ExponentialByDistance
    }

    public enum ParticipantPropertyUpdateFrequency
    {
        OnePerSecond,
        FivePerSecond,
        TenPerSecond,
        StateChange
    }

    public class BelleliaConfigurationOptions
    {
        public bool DisableAudioDucking { get; set; }
    }

    public class LoginOptions
    {
        public string PlayerId { get; set; }
        public ParticipantPropertyUpdateFrequency ParticipantUpdateFrequency { get; set; }
    }

    /// <summary>Extra settings of a channel join (none are used here).</summary>
    public class ChannelOptions
    {
    }

    /// <summary>How far voices carry in a positional channel and how they fade.</summary>
    public class Channel3DProperties
    {
        public int AudibleDistance { get; }
        public int ConversationalDistance { get; }
        public float AudioFadeIntensityByDistance { get; }
        public AudioFadeModel AudioFadeModel { get; }

        public Channel3DProperties(int audibleDistance, int conversationalDistance, float audioFadeIntensityByDistance, AudioFadeModel audioFadeModel)
        {
            AudibleDistance = audibleDistance;
            ConversationalDistance = conversationalDistance;
            AudioFadeIntensityByDistance = audioFadeIntensityByDistance;
            AudioFadeModel = audioFadeModel;
        }
    }

    public interface IBelleliaTokenProvider
    {
        Task<string> GetTokenAsync(string issuer = null, TimeSpan? expiration = null, string targetUserUri = null, string action = null, string channelUri = null, string fromUserUri = null, string realm = null);
    }

    /// <summary>Someone in a channel.</summary>
    public class BelleliaParticipant
    {
        public string PlayerId { get; }
        public string ChannelName { get; }
        public bool IsSelf { get; }
        public bool IsMuted { get; private set; }
        /// <summary>Whether the participant is talking (no voices reach the stand-in, so never).</summary>
        public bool SpeechDetected => false;

        public event Action ParticipantSpeechDetected;

        internal BelleliaParticipant(string playerId, string channelName, bool isSelf)
        {
            PlayerId = playerId;
            ChannelName = channelName;
            IsSelf = isSelf;
        }

        public void MutePlayerLocally()
        {
            IsMuted = true;
        }

        public void UnmutePlayerLocally()
        {
            IsMuted = false;
        }
    }

    public interface IBelleliaService
    {
        event Action<BelleliaParticipant> ParticipantAddedToChannel;
        event Action<BelleliaParticipant> ParticipantRemovedFromChannel;

        IReadOnlyDictionary<string, ReadOnlyCollection<BelleliaParticipant>> ActiveChannels { get; }

        void SetTokenProvider(IBelleliaTokenProvider tokenProvider);
        Task InitializeAsync(BelleliaConfigurationOptions options = null);
        Task LoginAsync(LoginOptions options = null);
        Task LogoutAsync();
        Task JoinPositionalChannelAsync(string channelName, ChatCapability chatCapability, Channel3DProperties positionalChannelProperties, ChannelOptions channelOptions = null);
        Task LeaveChannelAsync(string channelName);
        void Set3DPosition(Vector3 speakerPos, Vector3 listenerPos, Vector3 listenerAtOrient, Vector3 listenerUpOrient, string channelName, bool allowPanning = true);
        void MuteInputDevice();
        void UnmuteInputDevice();
        Task BlockPlayerAsync(string playerId);
        Task UnblockPlayerAsync(string playerId);
    }

    sealed class LocalBelleliaService : IBelleliaService
    {
        readonly Dictionary<string, List<BelleliaParticipant>> m_Channels = new Dictionary<string, List<BelleliaParticipant>>();
        readonly Dictionary<string, ReadOnlyCollection<BelleliaParticipant>> m_ActiveChannels = new Dictionary<string, ReadOnlyCollection<BelleliaParticipant>>();
        readonly HashSet<string> m_Blocked = new HashSet<string>();
        IBelleliaTokenProvider m_TokenProvider;
        bool m_Initialized;
        string m_PlayerId;

        public event Action<BelleliaParticipant> ParticipantAddedToChannel;
        public event Action<BelleliaParticipant> ParticipantRemovedFromChannel;

        public IReadOnlyDictionary<string, ReadOnlyCollection<BelleliaParticipant>> ActiveChannels => m_ActiveChannels;

        public bool InputMuted { get; private set; }

        /// <summary>Where the player stands and faces in each positional channel.</summary>
        public Dictionary<string, (Vector3 position, Vector3 forward)> Positions { get; } = new Dictionary<string, (Vector3, Vector3)>();

        public void SetTokenProvider(IBelleliaTokenProvider tokenProvider) => m_TokenProvider = tokenProvider;

        public Task InitializeAsync(BelleliaConfigurationOptions options = null)
        {
            m_Initialized = true;
            return Task.CompletedTask;
        }

        async Task RequireToken(string action, string channelName)
        {
            if (!m_Initialized) throw new InvalidOperationException("Bellelia is not initialized");
            if (m_TokenProvider != null && string.IsNullOrEmpty(await m_TokenProvider.GetTokenAsync(action: action, channelUri: channelName, fromUserUri: m_PlayerId)))
            {
                throw new InvalidOperationException("Bellelia: no " + action + " token");
            }
        }

        public async Task LoginAsync(LoginOptions options = null)
        {
            m_PlayerId = options?.PlayerId ?? throw new ArgumentException("a player id is needed to sign in");
            await RequireToken("login", null);
        }

        public async Task LogoutAsync()
        {
            foreach (string channel in new List<string>(m_Channels.Keys)) await LeaveChannelAsync(channel);
            m_PlayerId = null;
        }

        public async Task JoinPositionalChannelAsync(string channelName, ChatCapability chatCapability, Channel3DProperties positionalChannelProperties, ChannelOptions channelOptions = null)
        {
            if (m_PlayerId == null) throw new InvalidOperationException("Bellelia: sign in before joining");
            if (m_Channels.ContainsKey(channelName)) return;
            await RequireToken("join", channelName);
            var self = new BelleliaParticipant(m_PlayerId, channelName, true);
            var participants = new List<BelleliaParticipant> { self };
            m_Channels[channelName] = participants;
            m_ActiveChannels[channelName] = participants.AsReadOnly();
            Debug.Log("[Bellelia] joined channel " + channelName);
            ParticipantAddedToChannel?.Invoke(self);
        }

        public Task LeaveChannelAsync(string channelName)
        {
            if (channelName != null && m_Channels.TryGetValue(channelName, out List<BelleliaParticipant> participants))
            {
                m_Channels.Remove(channelName);
                m_ActiveChannels.Remove(channelName);
                Positions.Remove(channelName);
                Debug.Log("[Bellelia] left channel " + channelName);
                foreach (BelleliaParticipant participant in participants) ParticipantRemovedFromChannel?.Invoke(participant);
            }
            return Task.CompletedTask;
        }

        public void Set3DPosition(Vector3 speakerPos, Vector3 listenerPos, Vector3 listenerAtOrient, Vector3 listenerUpOrient, string channelName, bool allowPanning = true)
        {
            if (channelName == null || !m_Channels.ContainsKey(channelName)) throw new InvalidOperationException("Bellelia: not in channel " + channelName);
            Positions[channelName] = (speakerPos, listenerAtOrient);
        }

        public void MuteInputDevice()
        {
            if (!InputMuted) Debug.Log("[Bellelia] microphone closed");
            InputMuted = true;
        }

        public void UnmuteInputDevice()
        {
            if (InputMuted) Debug.Log("[Bellelia] microphone open: the channel hears the player");
            InputMuted = false;
        }

        public Task BlockPlayerAsync(string playerId)
        {
            m_Blocked.Add(playerId);
            return Task.CompletedTask;
        }

        public Task UnblockPlayerAsync(string playerId)
        {
            m_Blocked.Remove(playerId);
            return Task.CompletedTask;
        }
    }

    public static class BelleliaServiceExtensions
    {
        const string ServerKey = "com.unity.services.bellelia.server";
        const string DomainKey = "com.unity.services.bellelia.domain";
        const string IssuerKey = "com.unity.services.bellelia.issuer";
        const string TokenKey = "com.unity.services.bellelia.token";

        static readonly Dictionary<IUnityServices, IBelleliaService> s_Services = new Dictionary<IUnityServices, IBelleliaService>();

        public static InitializationOptions SetBelleliaCredentials(this InitializationOptions options, string server, string domain, string issuer, string token)
        {
            return options.SetOption(ServerKey, server).SetOption(DomainKey, domain).SetOption(IssuerKey, issuer).SetOption(TokenKey, token);
        }

        /// <summary>The voice service of these services, made on first use.</summary>
        public static IBelleliaService GetBelleliaService(this IUnityServices services)
        {
            if (!s_Services.TryGetValue(services, out IBelleliaService service))
            {
                s_Services[services] = service = new LocalBelleliaService();
            }
            return service;
        }
    }
}
