/*
 * Empty serializable class with no layout values.
 */
namespace GARRAREX.UI.Framework.Scroller
{
    [System.Serializable]
    public class HandlerLayotParams
    {
    }
}
