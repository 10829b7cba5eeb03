/*
 * Base for the new-user launch states: attached launch step data supplies the shared new-user data
 * on enter, and the step is reported completed on exit.
 */
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.Metrics;
using GARRAREX.Utils;
using UnityEngine;

namespace GARRAREX
{
    public class State_NewUserBase : State
    {
        protected global::State_NewUser.LaunchStepData m_LaunchData;
        protected global::State_NewUser.Data m_NewUserData;

        public override void AttachData(object obj)
        {
            // Null or another type leaves m_LaunchData unset, and OnEnter then dereferences it.
            if (obj != null)
                m_LaunchData = obj as global::State_NewUser.LaunchStepData;
        }

        protected override void OnEnter()
        {
            m_NewUserData = m_LaunchData.NewUserData;
        }

        protected override void OnExit()
        {
            m_LaunchData.TriggerCompleted();
        }
    }
}
