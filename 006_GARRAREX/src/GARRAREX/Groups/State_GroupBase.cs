/*
 * Base state for group screens that stores the GroupStateData passed to AttachData and closes
 * through its OnClose action; enter and exit do nothing here.
 */
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    public class State_GroupBase : State
    {
        private const string IdKey = "State_GroupBase";

        protected State_Groups.GroupStateData Data { get; set; }

        protected State_GroupBase() => this.Id = IdKey;

        public override void AttachData(object obj)
        {
            // Objects of any other type are ignored and leave Data as it was; OnClosePressed needs
            // Data to be set.
            if (!(obj is State_Groups.GroupStateData groupStateData))
              return;
            this.Data = groupStateData;
        }

        protected override void OnEnter()
        {
        }

        protected override void OnExit()
        {
        }

        protected virtual void OnClosePressed() => this.Data.OnClose.AttemptInvoke();
    }
}
