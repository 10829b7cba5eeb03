/*
 * Builds navigation metrics and keeps two static records of where the user is: the source stack in
 * ClientNavigationUtils and a private path list of source names. Entering pushes the source and
 * appends it to the path before the event is filled. Exiting fills the event first, then pops the
 * stack top and removes the source from the path, so an exit event's path still includes the
 * source being left. The location comes from the app state.
 */
using Cysharp.Text;
using System.Collections.Generic;
using System;
using GARRAREX.Utils;
using System.Linq;

namespace GARRAREX.Metrics
{
    public class ClientNavigation : CoreClient
    {
        /// <summary>
        /// Members are reported through ToString, so renaming one changes the string recorded in
        /// the metric.
        /// </summary>
        public enum eSource
        {
            home_screen,
            profile,
            iap_store,
            subscription_store,
            friends,
            groups,
            mail,
            shop,
            travel,
            style,
            build,
            settings,
            earn_coins,
            marketfeed,
            reward_wheel,
            daily_tasks,
            daily_bonus,
            mystery_box,
            fashion_menu,
            invite_friends,
            email_verification,
            loading_screen,
            none
        }

        private enum eAction
        {
            enter,
            exit
        }

        private enum eLocation
        {
            frontend,
            in_scene,
        }

        /// <summary>
        /// Static and shared by every instance; it holds each source name at most once, in entry
        /// order, and is joined with dots to form the path parameter.
        /// </summary>
        private static List<string> Path { set; get; } = new List<string>();

        private static void UpdatePath(string source, bool enter)
        {
            if (enter)
            {
                // A duplicate enter is ignored here, but the constructor has already pushed the
                // source onto the stack, so the stack then holds it once more than this list does.
                if (Path.Contains(source))
                {
                    DebugAssert.Message(ZString.Format("Attempting to enter a client navigation path that already contains the source {0}, ignoring",source));
                    return;
                }

                Path.Add(source);
                
                return;
            }

            if (Path.Count == 0)
            {
                DebugAssert.Message("Attempting to exit a client navigation path that is already empty, ignoring");
                return;
            }
            
            // Removes the matching entry wherever it sits, not only the last one; for example,
            // with home_screen.shop.style, exiting shop leaves home_screen.style.
            int index = Path.FindIndex(x => x == source);
            if (index == -1)
            {
                DebugAssert.Message(ZString.Format("Attempting to exit a client navigation path that does not contain the source {0}, ignoring",source));
                return;
            }
            
            Path.RemoveAt(index);
        }
        
        private void SetPath(string path)
        {
            parameters["path"] = path;
        }

        private void SetSource(eSource value)
        {
            parameters["source"] = value.ToString();
        }

        private void SetAction(eAction value)
        {
            parameters["action"] = value.ToString();
        }

        private void SetLocation(eLocation value)
        {
            parameters["location"] = value.ToString();
        }

        public ClientNavigation(eSource source, bool enter = true) : base("client_navigation")
        {
            if (enter)
            {
                ClientNavigationUtils.PushSource(source);
                UpdatePath(source.ToString(), true);
            }

            eAction action = enter ? eAction.enter : eAction.exit;

            eLocation location = GetLocation();

            // Joined after the enter update and before the exit update: entering shop from
            // home_screen gives "home_screen.shop", and exiting shop still reports
            // "home_screen.shop".
            string path = string.Join(".", Path);
            
            LogService.Log(ZString.Format("client_navigation: source={0}, action={1}, location={2}, path={3}", source, action, location, path), enter ? UnityEngine.Color.green : UnityEngine.Color.red);
            
            SetSource(source);
            SetAction(action);
            SetLocation(location);
            SetPath(path);

            if (!enter)
            {
                // Pops the top of the stack whatever source is being exited; an empty stack has
                // nothing to pop.
                if (ClientNavigationUtils.CurrentSource != eSource.none)
                {
                    ClientNavigationUtils.PopSource();
                }
                UpdatePath(source.ToString(), false);
            }

        }

        private static eLocation GetLocation()
        {
            // Falls back to frontend when the main service is absent, so the metric can still be
            // built.
            if (!Services.Ref.Main.Exists)
            {
                DebugAssert.Message("Main service does not exist, defaulting client_navigation location to frontend");
                return eLocation.frontend;
            }

            Main.eAppState appState = Services.Main.AppState;

            // Only preloaderCompleted and frontend count as frontend; every other app state is
            // reported as in_scene.
            switch (appState)
            {
                case Main.eAppState.preloaderCompleted:
                case Main.eAppState.frontend:
                    return eLocation.frontend;
                default:
                    return eLocation.in_scene;
            }
        }
    }
}
