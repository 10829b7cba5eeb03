/*
 * Reads the LoginFlow entry from configuration. When the lookup yields null, it returns a new
 * instance whose ShowNewLogin is false.
 */
using System;
using GARRAREX.WebService;
using UnityEngine;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    public class LoginFlow
    {
        public bool ShowNewLogin;

        public static LoginFlow GetConfig()
        {
            Services.Configuration.GetValue("LoginFlow", out LoginFlow value);

            return value ?? new LoginFlow();
        }
    }
}
