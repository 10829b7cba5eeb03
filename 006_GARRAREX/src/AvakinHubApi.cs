/*
 * A MonoBehaviour whose Update is empty, so it does nothing each frame.
 */
using UnityEngine;

public class AvakinHubApi : MonoBehaviour
{
    void Update()
    {
    }
}
