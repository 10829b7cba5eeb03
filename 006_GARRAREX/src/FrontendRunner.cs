using UnityEngine;

/// <summary>
/// An object of its own for the front end's coroutines (State_FrontEnd's panel queue), so they do
/// not stop with whichever panel or scene object started them.
/// </summary>
public class FrontendRunner : MonoBehaviour
{
}
