/*
 * Base for login sub-states: it takes the LaunchStepData and shared LoginData on entry and fires
 * the launch callback on exit, resuming State_Login.
 */
using GARRAREX;

public class State_LoginBase : State
{
    protected State_Login.LaunchStepData m_LaunchData;
    protected State_Login.LoginData m_LoginData;

    public override void AttachData(object obj)
    {
        if (obj != null)
        {
            m_LaunchData = obj as State_Login.LaunchStepData;   
        }
    }

    protected override void OnEnter()
    {
        m_LoginData = m_LaunchData.LoginData;
    }

    protected override void OnExit()
    {
        m_LaunchData.TriggerCallback(m_LoginData);
    }
}
