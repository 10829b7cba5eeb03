using GARRAREX;

/// <summary>
/// Carries no behaviour of its own beyond what State provides.
/// </summary>
public class State_Instruction : State
{
}
