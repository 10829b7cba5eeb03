/*
 * Registers its services in Awake and unregisters them in OnDestroy; overriding subclasses must
 * call the base methods to keep this.
 */
using UnityEngine;

namespace GARRAREX
{
    [DefaultExecutionOrder(-1000)]
    public abstract class ServicesReporterBase: MonoBehaviour
    {
        protected virtual void Awake()
        {
            RegisterServices();
        }
        protected virtual void OnDestroy()
        {
            UnregisterServices();
        }
        
        protected abstract void RegisterServices();
        protected abstract void UnregisterServices();
    }
}
