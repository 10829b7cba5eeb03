/*
 * Authorizes a communication manager by sending the provider's token as a "cmd/auth" command and
 * turning the reply into an AuthInfo.
 */
namespace ChatClient
{
    public class TokenCommunicationManagerAuthorizer : ICommunicationManagerAuthorizer
    {
        private readonly TokenProvider _TokenProvider;

        private readonly ReqIDGen _ReqIDGen;

        public TokenCommunicationManagerAuthorizer(TokenProvider tokenProvider, ReqIDGen reqIDGen)
        {
            _TokenProvider = tokenProvider;
            _ReqIDGen = reqIDGen;
        }

        public async System.Threading.Tasks.Task<AuthInfo> AuthorizeAsync(ICommunicationManager manager, System.Threading.CancellationToken cancellationToken = default)
        {
            var caller = new CommandCaller(manager, _ReqIDGen);
            // The provider is invoked on every call, so each authorization sends its current
            // token; failures from the call propagate unchanged.
            var @out = await caller.CallAsync<Protocol.CmdAuthIn, Protocol.CmdAuthOut>("cmd/auth", new Protocol.CmdAuthIn() { Token = _TokenProvider() }, cancellationToken);

            return new AuthInfo(@out.UserId, @out.Username, @out.VerificationStatus, @out.ExpiresAt);
        }
    }
}
