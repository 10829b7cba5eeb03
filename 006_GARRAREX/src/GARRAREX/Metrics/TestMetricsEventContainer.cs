using System;
using System.Reflection;
using BrunoMikoski.DebugTools;

namespace GARRAREX.Metrics
{
    /// <summary>
    /// Debug panel entry for one metric event type. It builds an instance by reflection, fills it
    /// with test values, sends it and counts the sends.
    /// </summary>
    public class TestMetricsEventContainer
    {
        /// <summary>
        /// A container that declares a method with this name is sent through that method instead of
        /// Send.
        /// </summary>
        private const string TestSendMethodName = "SendTestData";
        private const string SetMethodPrefix = "Set"; // set named methods on event container
        
        /// <summary>
        /// The name shown in the panel. It is not used to build or send the event.
        /// </summary>
        private string m_Name;
        private Type m_ClassType;
        private MetricEventContainer m_Instance;
        private int m_SentCount;
        private string m_ErrorMsg = "";

        public TestMetricsEventContainer(string name, Type classType)
        {
            m_Name = name;
            m_ClassType = classType;
        }

        public string GetEventName()
        {
            return m_Name;
        }
        
        public string GetSubtitle()
        {
            // Any recorded error replaces the send count. The color tags are rich text for the
            // panel.
            if (!string.IsNullOrEmpty(m_ErrorMsg))
            {
                return "<color=red>" + m_ErrorMsg + "</color>";
            }

            return "Sent: " + m_SentCount;
        }

/// <summary>
/// Gets a default value for a given type
/// </summary>
/// <param name="valueType">Type of the parameter</param>
/// <returns>The default value of given type</returns>
private object GetDefaultValue(Type valueType) {      
    // Fixed test values per type, e.g. a long parameter gets 12345 and a bool gets true. Null
    // means the type has no test value and also records an error.
    if (valueType == typeof(int)) return 12;
    if (valueType == typeof(string)) return "Test String";
    if (valueType == typeof(bool)) return true;
    if (valueType == typeof(float)) return 123f;
    if (valueType == typeof(double)) return 1234d;
    if (valueType == typeof(long)) return 12345L;
    if (valueType == typeof(Decimal)) return 123456m;   
    if (valueType == typeof(global::Apartment))
    {    
        // Apartment parameters use the apartment the user is in, so such events can only be built
        // while inside one that has HeaderData.
        if (Services.Apartment.HeaderData != null)
        {
            // Use Services.Apartment for current apartment that the user is in
            return Services.Apartment;
        }
        // User not in a valid apartment.
        SetErrorMessage("Not in valid apartment.");
        return null;
    }
    
    if (valueType == typeof(global::LifeClient.eSceneEnterRoute)) return global::LifeClient.eSceneEnterRoute.Social;
    // Unknown or unhandled paramter
    SetErrorMessage("Unhandled parameter type " + valueType.Name);
    return null;
}

/// <summary>
/// Locate the best constructor to use for the class given the parameters available in the scene currently
/// Constructor with the most default value parameters will be selected. Constructors that do not contain the
/// needed parameters will not be selected.
/// Ex. If a constructor has parameters Home and Location, and the user is in an area that doesn't support
/// Location, that constructor will not be selected, even if it has one valid parameter in it.
/// </summary>
/// <returns>Constructor and parameters to be used when calling</returns>
private (ConstructorInfo, object[]) FindBestConstructor()
{
    // Only public constructors are considered.
    ConstructorInfo[] constructors = m_ClassType.GetConstructors();
    if (constructors.Length == 0)
    {
        SetErrorMessage("No constructor found.");
        return (null, null);
    }

    // A parameterless constructor always wins over any other.
    foreach (ConstructorInfo constructorCandidate in constructors)
    {
        ParameterInfo[] parameters = constructorCandidate.GetParameters();
        if (parameters.Length == 0)
        {
            // empty constructor found, use this one
            return (constructorCandidate, null);
        }
    }
    
    // No empty constructor found
    // Try to locate one with all default parameters we know how to handle
    foreach (ConstructorInfo constructorCandidate in constructors)
    {
        // Otherwise the first constructor, in the order GetConstructors reports, whose every
        // parameter has a test value is used.
        ParameterInfo[] parameters = constructorCandidate.GetParameters();
        
        object[] parametersToUse = new object[parameters.Length];
        bool hasAllDefaultParameters = true;
        for (int parameterIndex = 0; parameterIndex < parameters.Length; parameterIndex++)
        {
            ParameterInfo currentParameter = parameters[parameterIndex];
            parametersToUse[parameterIndex] = GetDefaultValue(currentParameter.ParameterType);
            if (parametersToUse[parameterIndex] == null)
            {
                hasAllDefaultParameters = false;
                break;
            }
        }

        if (!hasAllDefaultParameters)
        {
            continue;
        }
            
        // Clears errors recorded while rejecting earlier constructors, so a built instance does
        // not show a failure.
        ClearErrorMessage();
        return (constructorCandidate, parametersToUse);
    }
    
    SetErrorMessage("No suitable constructor found.");
    return (null, null);
}

private MetricEventContainer Instantiate()
{
            (ConstructorInfo constructorToUse, object[] parameters) = FindBestConstructor();
            // No usable constructor. The error is already recorded, and CreateInstance reports the
            // failure.
            if (constructorToUse == null)
            {
                // Nothing found, abort
                return null;
            }

            // With null arguments the parameterless constructor is used. Otherwise the runtime
            // matches on the argument types, e.g. SpacesTravelSearchUsed gets ("Test String", 12,
            // "Test String").
            return Activator.CreateInstance(m_ClassType, parameters) as MetricEventContainer;
}

private void InvokeSetMethod(MetricEventContainer instance, MethodInfo method, ParameterInfo[] parameters)
{
    object[] parameterValues = new object[parameters.Length];

    for (int i = 0; i < parameters.Length; i++)
    {
        // One parameter without a test value skips the whole call, but its error stays recorded.
        // For example, SfsConnectionFailed.SetAreaId leaves "Unhandled parameter type String[]".
        parameterValues[i] = GetDefaultValue(parameters[i].ParameterType);
        if (parameterValues[i] == null)
        {
            // Unable to handle one of the parameters, abort.
            return;
        }
    }

    method.Invoke(instance, parameterValues);
}

 /// <summary>
 /// Calls every method whose name starts with Set, private ones included, before each send. The
 /// values repeat, so each key is rewritten with the same data.
 /// </summary>
 private void SetupTestData(MetricEventContainer classInstance)
        {
            MethodInfo[] methods = classInstance.GetType().GetMethods(
                BindingFlags.Public | BindingFlags.NonPublic |
                BindingFlags.Instance | BindingFlags.Static);

            for (int methodIndex = 0; methodIndex < methods.Length; ++methodIndex)
            {
                MethodInfo method = methods[methodIndex];
                
                if (!method.Name.StartsWith(SetMethodPrefix))
                {
                    continue;
                }
             
                ParameterInfo[] parameters = method.GetParameters();
                InvokeSetMethod(classInstance, method, parameters);
            }
        }

        /// <summary>
        /// Only the first error is kept until ClearErrorMessage runs, so the earliest cause stays
        /// visible.
        /// </summary>
        private void SetErrorMessage(string errorMsg)
        {
            if (string.IsNullOrEmpty(m_ErrorMsg))
            {
                m_ErrorMsg = errorMsg;
            }
        }

        private void ClearErrorMessage()
        {
            m_ErrorMsg = "";
        }

        public void SendTestData()
        {
            // With no instance nothing is sent and the count does not change. CreateInstance must
            // succeed first.
            if (m_Instance != null)
            {
                SetupTestData(m_Instance);
                MethodInfo sendMethod = m_Instance.GetType().GetMethod(TestSendMethodName,
                    BindingFlags.Public | BindingFlags.NonPublic |
                    BindingFlags.Instance | BindingFlags.Static);

                if (sendMethod != null)
                {
                    // Call a class defined send
                    sendMethod.Invoke(m_Instance, null);
                    // Counted only after the custom send returns.
                    m_SentCount++;
                    return;
                }
                
                LogService.Log("Sending test data for " + m_Instance.GetType().Name + ".");
                // Counted before Send is called, so a Send that throws still shows as sent.
                m_SentCount++;
                m_Instance.Send();
            }
        }
        
        public bool CreateInstance()
        {
            m_Instance = Instantiate();
            if (m_Instance == null)
            {
                // Kept only if no more specific error was recorded while building.
                SetErrorMessage("Failed to create instance.");
                return false;
            }

            return true;
        }

        public void OnPressed()
        {
            SendTestData();
            
            // Refresh the panel to reflect the item count change        
            DebugPanel.RefreshCurrentPage();
        }
    }
}
