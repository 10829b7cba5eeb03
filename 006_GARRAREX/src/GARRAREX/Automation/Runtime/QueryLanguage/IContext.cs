/*
 * Lookups an expression evaluates against: functions and variables, each found by name in the Try
 * pattern.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
    public interface IContext
    {
        bool TryGetFunction(string name, out System.Func<Common.Value[], Common.Value> function);
        bool TryGetVariable(string name, out Common.Value value);
    }
}
