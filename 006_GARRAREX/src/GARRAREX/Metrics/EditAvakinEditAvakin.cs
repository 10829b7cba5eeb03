/*
 * Builds a metric event for editing the avatar, recording the action string and whether it happens
 * during a new user sign-up; both are set at construction through chainable setters.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class EditAvakinEditAvakin : MetricEventContainer
    {
        private string Action;
        private bool IsNewUserSignUp;

        public EditAvakinEditAvakin SetAction(string value)
        {
            Action = value;
            parameters["action"] = value;
            return this;
        }

        public EditAvakinEditAvakin SetIsNewUserSignUp(bool value)
        {
            IsNewUserSignUp = value;
            parameters["is_new_user_sign_up"] = value;
            return this;
        }

        public EditAvakinEditAvakin(string Action, bool IsNewUserSignUp) : base(eventName: "edit_avakin_edit_avakin")
        {
            SetAction(Action);
            SetIsNewUserSignUp(IsNewUserSignUp);
        }
    }
}
