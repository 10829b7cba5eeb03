/*
 * Deep-link handler for "dailytask", which opens the daily task state with push notification as
 * its source. When the task feature is active but tasks are not yet available, it requests them
 * and waits for the callback, then tries again. IsDailyTaskAvailable both tests availability and
 * pushes the state when it returns true.
 */
using System.Collections;
using GARRAREX;
using UnityEngine;

namespace DeepLinking.Routing
{
    public class DailyTaskHandler : IRouteHandler
    {
        public string Route => "dailytask";

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            return true;
        }

        public IEnumerator EnterCoroutine()
        {
            if (TaskManager.IsFeatureActive && !IsDailyTaskAvailable())
            {
                var tasksLoaded = false;
                TaskManager.GetDailyTasks(false,
                    delegate { tasksLoaded = true; });

                yield return new WaitUntil(() => tasksLoaded);
                // The result is ignored, so if tasks are still unavailable after loading, or the
                // feature is inactive, the link does nothing.
                IsDailyTaskAvailable();
            }
        }

        public void Reset()
        {
        }

        public static string GetDeeplink()
        {
            return "avakinlife://dailytask";
        }

        internal static bool IsDailyTaskAvailable()
        {
            if (!TaskManager.AreDailyTasksAvailable)
            {
                return false;
            }

            Services.GameStateManager.Push<State_DailyTask>(State_DailyTask.eSource.push_notification);
            return true;
        }
    }
}
