/*
 * Base class for one entry in a state machine's stack. The public lifecycle methods (Enter, Exit,
 * Suspend, Resume, Pause) each log, run the matching protected hook and then record the new
 * internal state. Enter and Exit also broadcast the runtime type name. Update sends the frame to
 * ActiveUpdate or SuspendedUpdate depending on that recorded state. FindActiveState searches down
 * through nested state machines by type name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cysharp.Text;
using GARRAREX.Utils;
using GARRAREX.Tech.Utils;

namespace GARRAREX
{
    public abstract class State
    {
        public enum InternalState
        {
            None,
            Active,
            Suspended,
            Paused,
            READY = Active,
            Entered = Active,
            // The game's other names for the same phases: running and resumed read Active, and a
            // state inside its OnEnter still reads None (see Enter).
            Ready = Active,
            IS_RUNNING = Active,
            Resumed = Active,
            Entering = None,
            // Phases of a request the user started; no state here enters them.
            Request = Paused + 1,
            Wait,
            Running = Active
        }

        string m_Id;
        InternalState m_State;
        protected StateMachine m_OwningManager;
        
        ServiceReference<Broadcaster> m_broadcasterServiceRef;

        /// <summary>
        /// Falls back to the runtime type name while no Id is set; assigning null or an empty
        /// string brings back that fallback on the next read.
        /// </summary>
        public string Id
        {
            get
            {
                if (string.IsNullOrEmpty(m_Id))
                {
                    m_Id = this.GetType().Name;
                }

                return m_Id;  
            }
            set
            {
                m_Id = value;
            }
        }

        public InternalState Internal => m_State; //The internal state of the stack

        public virtual bool IsUnique { get; protected set; }

        public State()
        {
            // Every state is unique until a subclass says otherwise.
            IsUnique = true; //Default
        }

        /// <summary>
        /// Must be called before DefaultMaintenanceHandler runs, because that method dereferences
        /// m_OwningManager.
        /// </summary>
        public void SetOwningMachine(StateMachine owner)
        {
            m_OwningManager = owner;
        }

        public virtual void AttachData(object obj) { }

        public void Enter()
        {
            LogService.Log("State", ZString.Format("<color=#3fff66>{0} OnEnter</color>", Id));
            OnEnter();
            // Set after OnEnter, so the hook still sees the previous phase.
            m_State = InternalState.Active;


            var broadcastData = new Dictionary<string, object>();
            broadcastData["state_name"] = this.GetType().Name;
            m_broadcasterServiceRef.Reference.Send(BroadcastEvent.StatePushed, broadcastData);
        }
        
        public void Reset()
        {
            LogService.Log("State", ZString.Format("<color=#f4c542>{0} OnReset</color>", Id));
            OnReset();
        }

        public void Exit()
        {
            LogService.Log("State", ZString.Format("<color=#fc2a2a>{0} OnExit</color>", Id));
            OnExit();
            // OnExit runs while the state still reads its last phase; only after it returns does
            // the state drop back to None.
            m_State = InternalState.None;
            
            var broadcastData = new Dictionary<string, object>();
            broadcastData["state_name"] = this.GetType().Name;
            m_broadcasterServiceRef.Reference.Send(BroadcastEvent.StatePopped, broadcastData);
        }

        public void Suspend()
        {
            LogService.Log("State", ZString.Format("<color=#e0fc29>{0} OnSuspend</color>", Id));
            OnSuspend();
            m_State = InternalState.Suspended;
        }

        public void Resume()
        {
            LogService.Log("State", ZString.Format("<color=#3fff66>{0} OnResume</color>", Id));
            OnResume();
            m_State = InternalState.Active;            
        }
        
        public void Pause()
        {
            LogService.Log("State", ZString.Format("<color=#e0fc29>{0} OnPause</color>", Id));
            OnPause();
            m_State = InternalState.Paused;            
        }
        
        public void Update()
        {
            // The aliases share values with Active, so this case also covers Ready, Running and
            // the rest; Paused and None states get no per-frame call.
            switch (m_State)
            {
                case InternalState.Active:
                    ActiveUpdate();
                    break;
                case InternalState.Suspended:
                    SuspendedUpdate();
                    break;
            }
        }

        public void ProcessEndOfFrame()
        {
            OnProcessEndOfFrame();
        }

        public virtual string Dump()
        {
            // Gives for example "MenuState : Active". An aliased enum value may print under any of
            // its names, because .NET does not define which name Enum.ToString picks.
            return ZString.Format("{0} : {1}", Id, m_State);
        }

        internal virtual void OutputStateStack(StringBuilder lOutput)
        {
            lOutput.Append(Id);
        }
        
        protected abstract void OnEnter();        
        protected abstract void OnExit();
        protected virtual void OnReset() {}
        protected virtual void OnSuspend() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause(){}
        protected virtual void ActiveUpdate() { }
        protected virtual void SuspendedUpdate() { }
        protected virtual void OnProcessEndOfFrame() { }

        //Helper function for state managers who implement WithMaintenance
        protected void DefaultMaintenanceHandler(bool inMaintenance)
        {
            if (inMaintenance)
            {
                // Pops only when maintenance begins; ending maintenance (false) does nothing here.
                m_OwningManager.Pop(null, false);
            }
        }
        
        public State FindActiveState(List<string> stateName)
        {
            var selfName = this.GetType().Name;
            // Matches on the runtime type name, not on Id, so a custom Id does not affect the
            // search.
            if (stateName.Any(tracker => selfName == tracker))
                return this;

            // Walks down the current child of each nested machine. For example, with ["Menu"], a
            // Game state whose current child is Menu returns that child; when nothing matches, or
            // a state has no machine or current child, the result is null.
            var statemachine = this as StateWithStateMachine;
            var childState = statemachine?.GetCurrentState<State>();
            return childState?.FindActiveState(stateName);
        }
    }
}
