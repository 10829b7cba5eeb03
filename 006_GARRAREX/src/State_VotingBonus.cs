/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class State_VotingBonus : MonoBehaviour
{
    void Start()
    {
        
    }


    void Update()
    {
        
    }
}
