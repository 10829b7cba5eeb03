using UnityEngine;

/// <summary>
/// The "how it works" section of the Steam age verification panel: the steps of the check, shown
/// on the panel's right side.
/// </summary>
public class AgeVerificationSteamHowItWorks : MonoBehaviour
{
}
