/*
 * Sends one protobuf command over the communication manager and decodes the reply: the input is
 * wrapped with the route and a fresh ID from the request-ID generator, executed, and the response
 * payload unwrapped as M. No retries or error conversion happen here; ChannelManager adds those
 * around it.
 */
using Google.Protobuf;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient
{
    public sealed class CommandCaller : ICommandCaller
    {
        private readonly ICommunicationManager _CommunicationManager;
        private readonly ReqIDGen _IdGen;

        public CommandCaller(ICommunicationManager communicationManager, ReqIDGen idGen)
        {
            _CommunicationManager = communicationManager;
            _IdGen = idGen;
        }

        public async Task<M> CallAsync<T, M>(string route, T input, CancellationToken cancellationToken = default)
            where T : Google.Protobuf.IMessage, new()
            where M : Google.Protobuf.IMessage, new()
        {
            var request = Protocol.ProtocolHelper.WrapPayload(_IdGen(), route, input);
            var response = await _CommunicationManager.ExecuteAsync(request, cancellationToken);

            return Protocol.ProtocolHelper.UnwrapPayload<M>(response);
        }
    }
}
