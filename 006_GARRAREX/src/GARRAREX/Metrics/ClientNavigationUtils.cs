/*
 * Holds the static stack of navigation sources; CurrentSource reads its top, or none when it is
 * empty. Stack.Pop throws on an empty stack, so ClientNavigation compares CurrentSource against
 * none before it calls PopSource.
 */
using System.Collections.Generic;

namespace GARRAREX.Metrics
{
    public class ClientNavigationUtils
    {
        public static ClientNavigation.eSource CurrentSource
        {
            get { return SourceStack.Count == 0 ? ClientNavigation.eSource.none : SourceStack.Peek(); }
        }

        private static Stack<ClientNavigation.eSource> SourceStack = new Stack<ClientNavigation.eSource>();

        public static void PushSource(ClientNavigation.eSource source)
        {
            SourceStack.Push(source);
        }

        public static void PopSource()
        {
            SourceStack.Pop();
        }
    }
}
