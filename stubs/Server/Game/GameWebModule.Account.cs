// Stand-in for the game's web API (006_GARRAREX's WebServices): the sign-in and account routes of area A that the
// other files lack. No mail is sent from here: a password reset only checks that an account has that address.
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterAccountRoutes()
        {
            // State_LoginResetPassword shows its success text on 200 and "PasswordResetFailed" on any error.
            Public("auth/1/password/1/reset", call => call.Data.FindByEmail(call.Text("email")) == null
                ? GameReply.Error(404, "email not found")
                : GameReply.Ok(new JsonObject { ["email"] = call.Text("email") }));
        }
    }
}
