using UnityEngine;

/// <summary>
/// Holds no state, and its Start and Update bodies are empty.
/// </summary>
public class State_PaymentInformation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
