using System.Collections.Generic;

namespace GARRAREX.WebService
{
	/// <summary>
	/// A local answer for one API route (debug builds): while registered, a request for Route is
	/// not sent; it finishes at once with StatusCode and the dictionary Respond makes from the
	/// request's parameters.
	/// </summary>
	public abstract class MockAPIFunction
	{
		public abstract string Route { get; }

		public virtual int StatusCode => HTTPStatusCode.SUCCESS;

		public abstract Dictionary<string, object> Respond(Dictionary<string, object> parameters);
	}

	public static partial class WebServices
	{
		static readonly Dictionary<string, MockAPIFunction> s_MockAPIFunctions = new Dictionary<string, MockAPIFunction>();

		/// <summary>Answers the function's route locally from now on (a later one for the same route replaces it).</summary>
		public static void RegisterMockAPIFunction(MockAPIFunction function)
		{
			s_MockAPIFunctions[function.Route.TrimStart('/')] = function;
		}

		/// <summary>Sends the route to the server again.</summary>
		public static void DeregisterMockAPIFunction(string route)
		{
			s_MockAPIFunctions.Remove(route.TrimStart('/'));
		}

		internal static bool TryGetMockAPIFunction(string route, out MockAPIFunction function)
		{
			function = null;
			return route != null && s_MockAPIFunctions.Count > 0 && s_MockAPIFunctions.TryGetValue(route.TrimStart('/'), out function);
		}
	}
}
