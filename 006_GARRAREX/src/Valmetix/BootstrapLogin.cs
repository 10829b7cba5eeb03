using System.Collections;

namespace Valmetix
{
    /// <summary>
    /// The private server's bootstrap login, run once in the boot (State_InitialiseGame) after the
    /// localisations start loading; State_LoginUser asks Resume first and, when it holds, logs in
    /// with the details the bootstrap left in Services.User. The pairing route and the reply
    /// statuses (BootstrapReply) are hidden strings, so here no bootstrap reply is ever settled:
    /// Authenticate ends at once, Resume holds nothing, and the ordinary login flow runs.
    /// </summary>
    public static class BootstrapLogin
    {
        static bool s_Settled;

        public static IEnumerator Authenticate()
        {
            s_Settled = false;
            yield break;
        }

        /// <summary>
        /// True once after a settled bootstrap login, for the login flow to carry on from it.
        /// </summary>
        public static bool Resume()
        {
            bool settled = s_Settled;
            s_Settled = false;
            return settled;
        }
    }
}
