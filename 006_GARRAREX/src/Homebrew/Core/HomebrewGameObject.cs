/*
 * Wraps a Unity GameObject together with its components registered under string IDs, their
 * Homebrew element data and nested child wrappers, so a panel or template-built object can be
 * wired up, queried and returned to a pool. Components are registered with AddComponentReference.
 * SetComponentReferences then reads the pool member and lets each element resolve its components,
 * recursing into children with one clone ID. GatherAttributeBindings collects element bindings
 * across the child tree. Reset walks the same tree to undo element state, drop template-created
 * children and non-template components, recycle, and clear cached lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Homebrew.Data;
using Homebrew.Elements;
using Homebrew.Templates;
using UnityEngine;

namespace Homebrew.Core
{
    public class HomebrewGameObject
    {
        public GameObject m_GameObject;
        public IPoolMember m_PoolMember;
        /// <summary>
        /// An empty ID marks a child created from a template; Reset removes those from the parent,
        /// while children with an ID stay and can be looked up by GetTemplateChild.
        /// </summary>
        public string m_ChildID = "";
        /// <summary>
        /// Fallback clone ID used by SetComponentReferences when the caller passes none.
        /// </summary>
        public string m_PreSetCloneID = "";
        /// <summary>
        /// The constructor fills exactly one of these two, chosen by its templateData flag.
        /// </summary>
        public HomebrewObjectData m_TemplateObjectData;
        public HomebrewObjectData m_PanelObjectData;
        
        //    Child Objects/Components   //
        
        private List<AbstractHomebrewElement>  _homebrewElements;
        /// <summary>
        /// Both caches are built lazily on first use and set back to null by Reset, so they are
        /// rebuilt once the registered components change.
        /// </summary>
        private List<AttributeBinding>         _attributeBindings;
        
        private readonly Dictionary<string, ComponentReference> _componentReferences = new();
        public List<HomebrewGameObject> _objectChildren = new();
        
        /// <summary>
        /// Holds one entry per registered component, so two components of one type give two
        /// entries; Reset's Remove drops only one, and ContainsComponent stays true while another
        /// remains.
        /// </summary>
        private List<Type> _componentTypes = new();
        
        ///////////////////////////////////
        
        public HomebrewGameObject(HomebrewObjectData objectData, bool templateData = false)
        {
            if (templateData)
            {
                m_TemplateObjectData = objectData;
            }
            else
            {
                m_PanelObjectData = objectData;
            }
        }
        
        public HomebrewGameObject GetTemplateChild(string childID)
        {
            // Returns the first child whose ID matches, or null when none does.
            return _objectChildren.Find(item => item.m_ChildID.Equals(childID));
        }
        
        public void Reset()
        {
            // Reset all component references.
            foreach (ComponentReference componentRef in _componentReferences.Values)
            {
                // Element state is reset before any component is destroyed further down.
                componentRef.ResetComponent();
            }
            
            // Reset all Children.
            var childrenToRemove = new List<HomebrewGameObject>();
            // Children to drop are collected first because removing from a List inside its own
            // foreach throws.
            foreach (HomebrewGameObject child in _objectChildren)
            {
                child.Reset();
                
                if (string.IsNullOrEmpty(child.m_ChildID)) // If object was made via templateObject, remove child since it was created from template.
                {
                    childrenToRemove.Add(child);
                }
            }

            foreach (HomebrewGameObject child in childrenToRemove)
            {
                _objectChildren.Remove(child);
            }
            
            // Ensure the object data for this object is removed.
            m_PanelObjectData = null;
            
            // Is a child or has been made via a template.
            if (m_TemplateObjectData != null || !string.IsNullOrEmpty(m_ChildID))
            {
                // Destroy any components that do not exist on the template
                var removalComponentReferences = new List<string>();

                // Keys are gathered first for the same reason: the dictionary cannot be changed
                // while it is being enumerated.
                foreach (KeyValuePair<string, ComponentReference> componentRef in _componentReferences)
                {
                    if (componentRef.Value.IsTemplateComponent == false) // Any component that wasn't part of the template.
                    {
                        removalComponentReferences.Add(componentRef.Key);
                    }
                }

                foreach (string id in removalComponentReferences)
                {
                    var component = (Component)_componentReferences[id].Object;
                    _componentReferences.Remove(id);
                    _componentTypes.Remove(component.GetType());
                    
                    // Unity's Destroy defers the actual removal to the end of the current frame.
                    Component.Destroy(component);
                }
            }
            
            // Recycle runs before m_GameObject is released, while the pool member still refers to
            // a live object.
            if (m_PoolMember != null)
            {
                m_PoolMember.Recycle();
            }
            
            // Release game object. Finished reset.
            m_GameObject = null;
            _homebrewElements = null;
            _attributeBindings = null;
        }
        
        public object GetComponentObject(string id)
        {
            if (_componentReferences.ContainsKey(id))
            {
                return _componentReferences[id].Object;
            }

            return null;
        }

        public void AddComponentReference(string id, object component, bool templateComponent = false, AbstractHomebrewElement elementData = null)
        {
            _componentTypes.Add(component.GetType());
            // Dictionary.Add throws ArgumentException when the ID is already registered.
            _componentReferences.Add(id, new ComponentReference(component, templateComponent, elementData));
        }
        
        public bool ContainsComponent(Type componentType)
        {
            return _componentTypes.Contains(componentType);
        }
        
        public List<AbstractHomebrewElement> GetHomebrewElements()
        {
            if (_homebrewElements == null)
            {
                // Keeps only references that carry an element, in the dictionary's enumeration
                // order.
                _homebrewElements = _componentReferences.Values.Where(item => item.HomebrewElement != null).Select(item => item.HomebrewElement).ToList();
            }
            
            return _homebrewElements;
        }
        
        /// <summary>
        /// Appends into the given list, parent first, then each child depth-first; a parent with 2
        /// bindings and one child with 3 yields a list of 5.
        /// </summary>
        public List<AttributeBinding> GatherAttributeBindings(List<AttributeBinding> bindings = null)
        {
            if (_attributeBindings == null)
            {
                _attributeBindings = new List<AttributeBinding>();
                
                var elements = GetHomebrewElements();
                foreach (AbstractHomebrewElement element in elements)
                {
                    _attributeBindings.AddRange(element.GetAttributeBindings());
                }
            }
            
            if (bindings == null)
            {
                bindings = new List<AttributeBinding>();
            }
            
            bindings.AddRange(_attributeBindings);
            
            // Add children attribute bindings
            foreach (HomebrewGameObject child in _objectChildren)
            {
                child.GatherAttributeBindings(bindings);
            }
            
            return bindings;
        }
        
        public void SetComponentReferences(string cloneID = "")
        {
            // GetComponent returns null when no IPoolMember is attached, which Reset's null check
            // allows for.
            m_PoolMember = m_GameObject.GetComponent<IPoolMember>();
            
            // The resolved ID is passed down unchanged, so children only fall back to their own
            // preset when the root's ID is also empty.
            if (string.IsNullOrEmpty(cloneID))
            {
                cloneID = m_PreSetCloneID;
            }

            var homebrewElements = GetHomebrewElements();
            foreach (AbstractHomebrewElement homebrewElement in homebrewElements)
            {
                homebrewElement.SetComponentsFromIDs(cloneID);
            }
            
            // Setup children
            foreach (HomebrewGameObject child in _objectChildren)
            {
                child.SetComponentReferences(cloneID);
            }
        }
        
        public TemplatePoolMember AttachTemplate(string templateID)
        {
            // Requires m_GameObject to be set; each call adds another TemplatePoolMember
            // component.
            m_PoolMember = m_GameObject.AddComponent<TemplatePoolMember>();
            var templateMember = (TemplatePoolMember)m_PoolMember;
            
            templateMember.TemplateGameObject = this;
            templateMember.TemplateID = templateID;
            
            return templateMember;
        }
        
        /// <summary>
        /// Immutable record of one registered component, whether it came from the template, and the
        /// element that manages it.
        /// </summary>
        private readonly struct ComponentReference
        {
            public readonly object Object;
            public readonly bool IsTemplateComponent;
            public readonly AbstractHomebrewElement HomebrewElement;
            
            public ComponentReference(object obj, bool template, AbstractHomebrewElement homebrewElement)
            {
                Object = obj;
                IsTemplateComponent = template;
                HomebrewElement = homebrewElement;
            }
            
            public void ResetComponent()
            {
                // References without an element are left untouched.
                HomebrewElement?.ResetComponent(Object);
            }
        }
    }
}
