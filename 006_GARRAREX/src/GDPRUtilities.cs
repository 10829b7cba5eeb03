/*
 * Fills the [LANGUAGE] and [PLATFORM] placeholders in a policy URL, using "Android" when no
 * platform name exists, then applies the CDN rewrite.
 */
using System;
using Cysharp.Text;
using Brivator;

public class GDPRUtilities {
    public static string EvaluatePolicyURL(string url) {
        if(url.Contains("[LANGUAGE]")) {
            url = url.Replace("[LANGUAGE]", Localisation.LanguageTag);
        }
        if(url.Contains("[PLATFORM]")) {
            url = url.Replace("[PLATFORM]", Hub.GetPlatformName() ?? "Android");
        }
        url = Globals.EvaluateCDNUrl(url);
        return url;
    }
}
