/*
 * Links one property of a component to an address in the data-binding service. Init looks up the
 * component's binding whose type name matches the type chosen in the editor. Bind registers this
 * object as a listener on the bucket named in the address, and Resolve then pulls the value,
 * decodes it and sets it on the component. A backwards binding reverses this and pushes the
 * component's value to the address. An override address set at runtime replaces the serialized
 * address in Bind, Resolve and Unbind, and a data change callback re-runs Resolve.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using UnityEngine;

namespace Experimental
{
    [Serializable]
    public class DataBinding : IDataListener
    {
        public iDataBinding m_BindableInterface;

        [SerializeField] private MonoBehaviour m_Component;
        [SerializeField] public string m_BindID;
        [SerializeField] 
        public string m_DataAddress;
        /// <summary>
        /// One-shot flag: Init does its lookup only while this is true, and clears it afterwards,
        /// so later calls do nothing until Resolve sets it again.
        /// </summary>
        [SerializeField] private bool m_ResolveBindingInterface;
        [SerializeField] 
        public string m_EditorBindableType;

        [SerializeField] 
        public DataBindingDirection m_Direction;

        [SerializeField]
        private string m_OverrideDataAddress;

        public string OverrideAddress
        {
            get { return m_OverrideDataAddress; }
        }
        
        private DataBucket m_TargetDataBucket;
        private string m_BindingPath;

        public iBindableComponent m_BindableComponent;

        /// <summary>
        /// Static, so every binding reaches the same binding service through it.
        /// </summary>
        private static ServiceReference<GARRAREXDataBinding> dataBindingServiceRef;

        public void Init()
        {
            if (!m_ResolveBindingInterface)
            {
                return;
            }
            
            m_BindableComponent = m_Component.GetComponent<iBindableComponent>();

            if (m_BindableComponent != null)
            {
                var lDataBindings = m_BindableComponent.BindingAttributes;

                foreach (var kvp in lDataBindings)
                {
                   var lDataBinding = kvp.Value;

                   // Matches by the type's ToString name against the stored editor string. The
                   // first match wins, and its ID replaces m_BindID.
                   if (lDataBinding.BindingType.ToString() == m_EditorBindableType)
                   {
                       m_BindableInterface = lDataBindings[kvp.Key];
                       m_BindID = m_BindableInterface.ID;
                       break;
                   }
                }
            }

            // Cleared even when no component or no match was found, so a failed lookup is not
            // retried until Resolve finds the interface still null.
            m_ResolveBindingInterface = false;
        }

        public bool IsValid()
        {
            // All three must be set. A binding created through AddDataBinding has its interface
            // set directly and never needs Init.
            return m_BindableInterface != null && 
                   !string.IsNullOrEmpty(m_BindID) && 
                   !string.IsNullOrEmpty(m_DataAddress);
        }

        public void SetOverrideAddress(string overrideAddress)
        {
            m_OverrideDataAddress = overrideAddress;
        }

        public void Bind()
        {
            // AddDataListener keeps duplicates, so unbinding first stops repeated Bind calls from
            // registering the same listener twice.
            Unbind();
            
            string address = string.IsNullOrEmpty(m_OverrideDataAddress) == false ? m_OverrideDataAddress : m_DataAddress;
            
            var lDataPath = new DataPath(address);
            m_TargetDataBucket = dataBindingServiceRef.Reference.GetBucket(lDataPath.Bucket);
            m_BindingPath = lDataPath.Path;
            
            // Only add forwards listeners at the moment while we don't know how to detect when backwards bindings have updated
            if (m_TargetDataBucket != null && m_Direction == DataBindingDirection.FORWARDS &&
                m_TargetDataBucket.GetMode() == DataBucket.Mode.Dynamic)
            {
                // Static buckets and backwards bindings get no listener, so they update only when
                // Resolve is called explicitly.
                m_TargetDataBucket.AddDataListener(m_BindingPath, this);
            }
        }

        public bool Resolve()
        {
            bool lSuccess = true;
            string address = string.IsNullOrEmpty(m_OverrideDataAddress) == false ? m_OverrideDataAddress : m_DataAddress;
         
            if (m_Direction == DataBindingDirection.FORWARDS)
            {
                object lData;

                if (m_BindID == "ButtonAction" || m_BindID == "SubmitAction")
                {
                    // Action bindings may hold several '@'-prefixed addresses in one string. For
                    // example, "@a/x@b/y" splits into "", "a/x" and "b/y"; the empty piece is
                    // skipped, and the other two are re-prefixed and resolved separately.
                    string[] lAddresses = address.Trim().Split('@');
                    var lValues = new List<object>();

                    foreach (var lPart in lAddresses)
                    {
                        if (!string.IsNullOrEmpty(lPart))
                        {
                            dataBindingServiceRef.Reference.Resolve("@" + lPart, out object lPartData);
                            lValues.Add(lPartData);
                        }
                    }

                    // A single resolved part is passed on unwrapped, and two or more are passed as
                    // a List<object>.
                    lData = lValues.Count == 1 ? lValues[0] : lValues;
                }
                else
                {
                    dataBindingServiceRef.Reference.Resolve(address, out lData);
                }

                if (m_BindableInterface == null)
                {
                    m_ResolveBindingInterface = true;
                    // Forces one more interface lookup. Init would otherwise return at once
                    // because its flag was cleared earlier.
                    Init();

                    if (m_BindableInterface == null)
                    {
                        LogService.LogError($"Failed to set bindable interface at bind ID {m_BindID}");
                        return false;
                    }
                }

                if (lData == null)
                {
                    object lValue = null;

                    // An enum binding type also counts as numeric here, because Type.GetTypeCode
                    // reports an enum's underlying integer code, so it defaults to 0.
                    Type lBindType = m_BindableInterface.BindingType;

                    // Set to a default type if null at source
                    if (DataConverterStore.IsNumericType(lBindType))
                    {
                        lValue = 0;
                    }
                    else if (lBindType == typeof(bool))
                    {
                        lValue = false;
                    }
                    else if (lBindType == typeof(Color) || lBindType == typeof(Color32))
                    {
                        lValue = "#000000";
                    }
                    else if (m_BindID.Equals("ImagePath"))
                    {
                        lValue = "Common/SpriteNotFound";
                    }
                    else
                    {
                        lValue = "MISSING";
                    }

                    lData = lValue;       

                    // The default is still decoded and applied below, but the call reports failure
                    // so the caller can tell the source value was missing.
                    lSuccess = false;      

                    LogService.Log(ZString.Format("Data binding {0} defaulted value to {1} at bind ID {2}", address, lData, m_BindID));

                }
                else
                {
                    LogService.Log(ZString.Format("Data binding {0} to value {1} at bind ID {2}", address, lData, m_BindID));
                }
                
                // This is so UnityActions can abide by the current data context
                var localDataContext = dataBindingServiceRef.Reference.GetLocalContext();
                // Decode returns null when no conversion path fits the binding type, and this is
                // treated as a failure and leaves the component unchanged.
                object decodedValue = DataConverterStore.Decode(m_BindableInterface.BindingType, lData, localDataContext?.EventHandler);
                
                if (decodedValue == null)
                {
                    lSuccess = false;      
                    LogService.LogError(ZString.Format("Data binding {0} at bind ID {1} failed to set type {2} with initial value {3}",
                         address, m_BindID, m_BindableInterface.BindingType, lData));
                }
                else
                {
                    this.m_BindableInterface.SetValue(decodedValue);
                }
            }
            else
            {
               // Backwards: the component's current value is sent to the address, and no decoding
               // happens in this direction.
               dataBindingServiceRef.Reference.SendUpdatedData(address, this.m_BindableInterface.GetValue());
            }
            return lSuccess;
        }

        public void Unbind(bool removeOverrideAddress=false)
        {
            string address = string.IsNullOrEmpty(m_OverrideDataAddress) == false ? m_OverrideDataAddress : m_DataAddress;

            // The bucket and path are rebuilt from the address as it is now, so the listener
            // removed is the one under the current override or serialized address.
            var lDataPath = new DataPath(address);
            m_TargetDataBucket = dataBindingServiceRef.Reference.GetBucket(lDataPath.Bucket);
            m_BindingPath = lDataPath.Path;

            m_TargetDataBucket?.RemoveDataListener(m_BindingPath, this);

            if (removeOverrideAddress)
            {
                // Clearing the override makes later calls fall back to m_DataAddress.
                m_OverrideDataAddress = "";
            }
        }

        public void Reset()
        {
            // Drops the cached member map for the component's type, so DataBindingMap rebuilds it
            // on the next lookup.
            DataBindingMap.RemoveComponent(m_BindableComponent.GetType());
        }

        public void OnDataAdded(string lPath, object lValue)
        {
        }

        public void OnDataChanged(string lPath, object lValue)
        {
            LogService.Log("On Data changed " + lPath + " Val " + (lValue != null ? lValue.ToString() : null));
            
            // Path and value are only logged; Resolve reads the value again from the service.
            Resolve();
        }

        public void OnDataRemoved(string lPath)
        {
        }
    }
}
