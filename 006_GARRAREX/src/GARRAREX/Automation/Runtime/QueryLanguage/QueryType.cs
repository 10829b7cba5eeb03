/*
 * Tells whether a query is a search or an execution.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
    public enum QueryType
    {
        Search,
        Execute
    }
}
