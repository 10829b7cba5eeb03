/*
 * Reports whether the player is signed into the platform's Social local user and has a stored
 * access token, and turns that token into login details. LinkAccountCoroutine first runs
 * iOSAuthenticationCoroutine, which subscribes a local handler to
 * TokenGenerationResultEventHandler, requests a token and yields each frame until the handler
 * stores the result in the shared static m_AccessToken. It then reads login details from that
 * field and passes them to its callback. The token is parsed as JSON, and its "player_id" entry
 * becomes the login Id; when parsing fails, the Social user id is used instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine.SocialPlatforms;
using GARRAREX;
using JsonFx.Json;

namespace Brivator
{
    public class iOSAccess
    {

        /// SOCIAL ///
        public static bool IsAuthenticated
        {
            get
            {
                // Both conditions must hold: Game Center sign-in alone is not enough until a
                // non-blank token is stored in m_AccessToken.
                return Social.localUser.authenticated && !m_AccessToken.IsNullOrWhiteSpace();
            }
        }

        /// <summary>
        /// The handler receives a success flag and a token; iOSAuthenticationCoroutine subscribes
        /// to it only for the span of one token request.
        /// </summary>
        public static event Action<bool, string> TokenGenerationResultEventHandler = null;

        public static void SignIntoGameCenter(Action<bool> callback = null)
        {
        }

        /// Helper Object
        public static bool InitialiseHelperObject(Transform parentForHelperObject)
        {
            return false;
        }

        /// Public Getter Functions
        public static bool TryGetLoginDetails( out LoginDetails loginDetails )
        {
            // The out parameter is assigned on every path, so it starts null and stays null when
            // the user is not authenticated.
            loginDetails = null;

            if ( IsAuthenticated )
            {
                loginDetails = new LoginDetails();
                loginDetails.Type = "ios";
                loginDetails.LoginType = LoginHandler.eLoginType.SignInIOS;
                loginDetails.AccessToken = m_AccessToken;

                try
                {
                    Dictionary<string, object> iOSDict = JsonReader.Deserialize<Dictionary<string, object>>(m_AccessToken);
                    object Garrarex_PlayerID = null;
                    if (iOSDict.TryGetValue("player_id", out Garrarex_PlayerID))
                    {
                        // A player_id value that is not a string becomes null through the as cast,
                        // which then fails the final check.
                        loginDetails.Id = Garrarex_PlayerID as string;
                    }
                }
                catch ( JsonDeserializationException iOSDictException )
                {
                    LogService.LogError( iOSDictException.Message );
                    // This fallback runs only on malformed JSON; a well-formed token that lacks
                    // player_id does not reach this line.
                    loginDetails.Id = Social.localUser.id;                    
                }

                LogService.Log("TryGetLoginDetails player_id = " + loginDetails.Id);
                return ( !loginDetails.AccessToken.IsNullOrWhiteSpace() && !loginDetails.Id.IsNullOrWhiteSpace() );
            }

            return false;
        }

        /// iOS Methods
        private static void AttemptAuthentication(Action<bool> callback)
        {
            // An already signed-in user is not authenticated again, and the callback still
            // receives true.
            if (Social.localUser.authenticated)
            {
                callback(true);
                return;
            }

            Social.localUser.Authenticate(callback);
        }

        private static void GenerateAccessToken()
        {
            // Raises the event with (false, null); the coroutine's handler treats any invocation
            // as completion and stores null as the token.
            TokenGenerationResultEventHandler.AttemptInvoke(false, null);
        }

        /// <summary>
        /// This field is shared by IsAuthenticated, TryGetLoginDetails and the coroutine's token
        /// handler.
        /// </summary>
        private static string m_AccessToken = null;
        private static void GenerateTokenCallback(string accessToken)
        {
            TokenGenerationResultEventHandler.AttemptInvoke(false, null);
        }


        private static void LogSigninSuccess(bool success)
        {
            if (success)
            {
                LogService.Log("iOSAccess - Signed into game center.");
            }
            else
            {
                LogService.Log("iOSAccess - Unable to sign into game center.");
            }
        }

        /// Link Account Coroutine
        public static IEnumerator LinkAccountCoroutine(GameObject helperParent, Action<bool, LoginDetails> callback)
        {
            // The nested coroutine runs to completion before the details are read; if it exits
            // early, m_AccessToken keeps whatever value it already held.
            yield return iOSAuthenticationCoroutine(helperParent);
            LoginDetails loginDetails = null;
            if (TryGetLoginDetails(out loginDetails))
            {
                LogService.Log("iOSAccess - Success.");
                if (callback == null)
                {
                    LogService.Log("For some reason, callback is null");
                }
                callback.AttemptInvoke(true, loginDetails);
            }
            else
            {
                LogService.Log("iOSAccess - Fail.");
                callback.AttemptInvoke(false, null);
            }
        }

        public static IEnumerator iOSAuthenticationCoroutine(GameObject gameObject)
        {
            bool finishedRequest = false;

            // Without Game Center sign-in no token is requested, so the caller reads the token
            // left from any earlier request.
            if (!Social.localUser.authenticated)
            {
                LogService.Log("iOSAccess - Not signed into GC.");
                yield break;
            }

            if (InitialiseHelperObject(gameObject.transform))
            {
                LogService.Log("Waiting for setup frame.");
                yield return null;
            }

            // The handler ignores the success flag: any invocation ends the wait and stores the
            // token it receives, including null.
            Action<bool, string> tokenCallback = (callbackSuccess, token) =>
            {
                LogService.Log("Local token callback.");
                m_AccessToken = token;
                finishedRequest = true;
            };

            // The previous token is cleared before the request, so IsAuthenticated reports false
            // while the request is pending.
            m_AccessToken = "";
            finishedRequest = false;
            TokenGenerationResultEventHandler += tokenCallback;

            GenerateAccessToken();

            // Yields one frame at a time until the handler sets finishedRequest; nothing else ends
            // this loop.
            while (!finishedRequest)
            {
                yield return null;
            }

            // Unsubscribing stops later token events from overwriting m_AccessToken through this
            // coroutine's closure.
            TokenGenerationResultEventHandler -= tokenCallback;
        }
    }
}
