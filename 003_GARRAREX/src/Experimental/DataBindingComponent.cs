/*
 * Holds a set of DataBinding entries for a GameObject and drives their lifecycle. Start waits for
 * the end of the first frame, initialises every binding and, if enabled in the inspector, resolves
 * them. Resolve also initialises on demand, so an earlier external call still works. Bindings can
 * be added at runtime, retargeted through an override address that replaces "@local", and
 * backwards bindings can be pushed on request through MarkAsDirty. OnDestroy removes the listeners
 * that the bindings registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using GARRAREX;
using UnityEngine;

namespace Experimental
{
    public class DataBindingComponent : MonoBehaviour
    {
        [SerializeField] private bool m_ResolveOnAwake;

        [SerializeField] private DataBinding[] m_DataBindings;

        private static ServiceReference<GARRAREXDataBinding> dataBindingServiceRef;

        /// <summary>
        /// Set only when the bindings array exists, so Resolve keeps trying to initialise until
        /// bindings are present.
        /// </summary>
        private bool m_HasInitialised;

        private IEnumerator Start()
        {
            // Waiting a frame lets other components finish their own setup before the bindings
            // look up components and resolve data.
            yield return new WaitForEndOfFrame();
            
            InitBindingReferences();

            if (m_ResolveOnAwake)
            {
                Resolve();
            }
        }

        private void InitBindingReferences()
        {
            if (m_DataBindings != null)
            {
                foreach (var binding in m_DataBindings)
                {
                    binding.Init();
                }

                m_HasInitialised = true;
            }
        }

        /// <summary>
        /// Only forwards bindings register listeners in DataBinding.Bind, so backwards ones are
        /// not unbound; only their override-path listener is removed. Unbind(true) also clears
        /// the override address.
        /// </summary>
        private void OnDestroy()
        {
            if (m_DataBindings == null)
                return;

            foreach (var binding in m_DataBindings)
            {
                if (binding.m_Direction == DataBindingDirection.BACKWARDS)
                {
                    if (dataBindingServiceRef.Exists)
                    {
                        RemoveOverrideListener(binding);
                    }
                    continue;
                }

                binding.Unbind(true);

                if (dataBindingServiceRef.Exists)
                {
                    // Also removes the binding from every path of the bucket named "test_panel",
                    // if that bucket exists.
                    dataBindingServiceRef.Reference.GetBucket("test_panel")?.RemoveDataListener(binding);
                }
            }
        }

        public void UpdateBindingListener(string bindingAddress)
        {
            foreach (var dataBinding in m_DataBindings)
            {
               
                // The listener under the previous override address is removed before a new
                // override is set, because once the override changes that path can no longer be
                // worked out.
                RemoveOverrideListener(dataBinding);

                if (!string.IsNullOrEmpty(bindingAddress))
                {
                    string da = dataBinding.m_DataAddress;
                    // For example, "@local/name" with a binding address of "@player1" becomes
                    // "@player1/name". An address without "@local" is kept unchanged as the
                    // override.
                    da = da.Replace("@local", bindingAddress);

                    dataBinding.SetOverrideAddress(da);

                    DataPath p = new DataPath(da);
                    var dataBucket = dataBindingServiceRef.Reference.GetBucket(p.Bucket);

                    if (dataBucket != null)
                    {
                        // Removing before adding keeps exactly one registration per path, even if
                        // this method runs repeatedly with the same address.
                        dataBucket.RemoveDataListener(p.Path, dataBinding);
                        dataBucket.AddDataListener(p.Path, dataBinding);
                    }
                }
                else
                {
                    LogService.LogError($"Setting ovverride data adress {dataBinding.m_DataAddress} Override {dataBinding.OverrideAddress}");
                    // With an empty binding address, the override becomes empty, so later Bind and
                    // Resolve calls use the serialized address.
                    dataBinding.SetOverrideAddress(bindingAddress);
                }
            }
        }

        private void RemoveOverrideListener(DataBinding binding)
        {
            if (!string.IsNullOrEmpty(binding.OverrideAddress))
            {
                DataPath overridePath = new DataPath(binding.OverrideAddress);
                dataBindingServiceRef.Reference.GetBucket(overridePath.Bucket)?.RemoveDataListener(overridePath.Path, binding);
            }
        }

        public bool Resolve()
        {
            bool lSuccess = true;

            if (m_DataBindings != null)
            {
                if (!m_HasInitialised)
                {
                    InitBindingReferences();
                }

                foreach (var binding in m_DataBindings)
                {
                    // Bind runs for every binding, so forwards bindings get their listener even
                    // though backwards ones are skipped below.
                    binding.Bind();
                    
                    // Don't resolve backwards bindings on activate
                    if (binding.m_Direction != DataBindingDirection.FORWARDS)
                    {
                        continue;
                    }
                    
                    // Report failure if any of the bindings fail to resolve
                    if (binding.Resolve() == false)
                    {
                        lSuccess = false;
                    }
                }
            }

            return lSuccess;
        }

        public void AddDataBinding(iDataBinding bindingComponent, string lBindingID, string lBindingAddress,
            iBindableComponent bindComponent, string lNetActorID = "")
        {
            // The serialized array is rebuilt with the new entry appended; bindings already
            // present are kept in their order.
            var dataBindingsList = new List<DataBinding>();

            if (m_DataBindings != null)
            {
                dataBindingsList.AddRange(m_DataBindings);
            }

            var dataBinding = new DataBinding();
            dataBinding.m_BindableInterface = bindingComponent;
            dataBinding.m_BindID = lBindingID;
            dataBinding.m_BindableComponent = bindComponent;
             
            // Every occurrence of "bucket" is replaced, not just the prefix. For example,
            // "bucket/health" with actor ID "A7" becomes "A7/health".
            if (lBindingAddress.Contains("bucket/"))
            {
                lBindingAddress = lBindingAddress.Replace("bucket", lNetActorID);
            }

            dataBinding.m_DataAddress = lBindingAddress;
            // Runtime-added bindings are always forwards, and their resolve-interface flag stays
            // false, so Init leaves the directly assigned interface alone.
            dataBinding.m_Direction = DataBindingDirection.FORWARDS;
            dataBindingsList.Add(dataBinding);

            m_DataBindings = dataBindingsList.ToArray();
        }

        public bool MarkAsDirty(MonoBehaviour lComponent, string lBindID)
        {
            bool lFound = false;

            foreach (var dataBinding in m_DataBindings)
            {
                // Compared by reference: only a backwards binding whose interface is this same
                // component object, with the given bind ID, matches.
                if (dataBinding.m_Direction == DataBindingDirection.BACKWARDS
                    && dataBinding.m_BindableInterface == lComponent
                    && dataBinding.m_BindID == lBindID)
                {
                    // For a backwards binding, Resolve pushes the component's current value to its
                    // address. Only the first match is pushed.
                    dataBinding.Resolve();
                    lFound = true;
                    break;
                }
            }

            return lFound;
        }
    }
}
