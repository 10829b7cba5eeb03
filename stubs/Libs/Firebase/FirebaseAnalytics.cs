// Stand-in for Firebase Analytics (Firebase.Analytics): nothing is sent anywhere; the events it is given are recorded in Logged.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; }
        public object Value { get; }

        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>The events logged, in order, with their parameters.</summary>
        public static readonly List<KeyValuePair<string, Parameter[]>> Logged = new List<KeyValuePair<string, Parameter[]>>();

        public static void LogEvent(string name) => Logged.Add(new KeyValuePair<string, Parameter[]>(name, new Parameter[0]));

        public static void LogEvent(string name, params Parameter[] parameters) => Logged.Add(new KeyValuePair<string, Parameter[]>(name, parameters ?? new Parameter[0]));

        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));
    }
}
