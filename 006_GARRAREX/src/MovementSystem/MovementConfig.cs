/*
 * Reads the "MovementSystem" entry from Services.Configuration into a MovementConfigData, logs
 * each field, and then forces smartCamera on. Only after that does it mark the data as loaded and
 * pass it to a static callback. GetConfig relies on FetchMovementConfigPRE having succeeded first,
 * and a failed fetch leaves the instance marked as not loaded.
 */
namespace MovementSystem
{
    using GARRAREX;
    using GARRAREX.Utils.Extensions;
    using System;

    using UnityEngine;

    /**
     * Defines the MovementSystem PRE string format.
     **/
    public class MovementConfigData
    {
        public bool enabled;
        public float rePingTime;
        public float idealUDPUpdateInterval;
        public bool logging;
        public bool generalUDPLogging;
        public float waitTimeForUdpCallback;
        public bool smartCamera;
        public bool defaultToWalk;
    }

    public class MovementConfig
    {
        /// <summary>
        /// A static callback, shared by every MovementConfig instance, that receives the data once
        /// a fetch succeeds.
        /// </summary>
        public static Action<MovementConfigData> ConfigurationLoadedCallback;
        private MovementConfigData m_configData;
        private bool m_initialised;

        /**
         * Returns the configuration data following a successfull call to FetchMovementConfigPRE().
         **/
        public MovementConfigData GetConfig()
        {
            // After a failed fetch the flag stays false, and the returned data is whatever
            // GetValue wrote to the out parameter.
            DebugAssert.Assert(m_initialised, "Fetching MovementConfigData before PRE is read!");
            return m_configData;
        }

        public void FetchMovementConfigPRE()
        {
            if (!Services.Configuration.GetValue<MovementConfigData>("MovementSystem", out m_configData))
            {
                DebugAssert.Assert(false, "Failed to get the MovementSystem Config PRE.\n\nThis means none of the Client PRE have been loaded from BE.\n\nThe client will not be able to get very far. Check BE status.");
                return;
            }

            LogService.Log("MovementConfigData: enabled: " + m_configData.enabled);
            LogService.Log("MovementConfigData: rePingTime: " + m_configData.rePingTime);
            LogService.Log("MovementConfigData: idealUDPUpdateInterval: " + m_configData.idealUDPUpdateInterval);
            LogService.Log("MovementConfigData: logging: " + m_configData.logging);
            LogService.Log("MovementConfigData: generalUDPLogging: " + m_configData.generalUDPLogging);
            LogService.Log("MovementConfigData: waitTimeForUdpCallback: " + m_configData.waitTimeForUdpCallback);
            LogService.Log("MovementConfigData: smartCamera: " + m_configData.smartCamera);
            LogService.Log("MovementConfigData: defaultToWalk: " + m_configData.defaultToWalk);

            // The override comes after the logging, so the log shows the stored value while every
            // consumer, including the standard camera adaptor, sees true.
            m_configData.smartCamera = true;

            m_initialised = true;
            // Listeners run only after the flag is set, so they can call GetConfig without
            // tripping its assertion.
            ConfigurationLoadedCallback.AttemptInvoke(m_configData);
        }
    }
}
