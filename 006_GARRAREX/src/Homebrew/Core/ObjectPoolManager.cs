/*
 * Keeps stacks of inactive, prebuilt GameObjects keyed by a type's full name, so UI elements can
 * be reused instead of created each time. Awake fills pools for three component types and for
 * plain GameObjects. Spawn pops an item and builds one more when a pool is empty. Each object
 * carries a PoolMember whose Recycle strips components added after creation, re-enables the main
 * component and hands the object back. RecycleObject then resets its transform and either stacks
 * it or destroys it once that type's stack is full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.UI.Components;
using UnityEngine;

namespace Homebrew.Core
{
    public class ObjectPoolManager : MonoBehaviour
    {
        /// <summary>
        /// Each limit sets how many objects Awake prebuilds and also the largest stack size that
        /// recycled objects may return to.
        /// </summary>
        private  int  m_TextLimit        = 10;
        private  int  m_ImageLimit       = 15;
        private  int  m_ButtonLimit      = 10;
        private  int  m_EmptyObjectLimit = 5;
        
        /// <summary>
        /// Keys are Type.FullName strings, the same strings stored in PoolMember.ElementPoolType,
        /// and each stack hands back the most recently recycled object first.
        /// </summary>
        private Dictionary<string, ObjectPool> m_recycledObjects = new Dictionary<string, ObjectPool>();

        public void Awake()
        {
            CreatePoolObjects(typeof(GARRAREXTextMeshProUGUI), m_TextLimit);
            CreatePoolObjects(typeof(GARRAREXButton), m_ButtonLimit);
            CreatePoolObjects(typeof(GARRAREXImage), m_ImageLimit);
            CreatePoolObjects(typeof(GameObject), m_EmptyObjectLimit);
        }

        public GameObject Spawn(Type elementType, ref IPoolMember poolInterface)
        {
            // A missing or empty pool gets one fresh instance, and the recursive call then finds
            // it. A type unknown to GetLimitFromType gets a pool with limit 0, so every such
            // object is destroyed when recycled.
            if (m_recycledObjects.ContainsKey(elementType.FullName) && m_recycledObjects[elementType.FullName].m_objectList.Count > 0)
            {
                var obj = m_recycledObjects[elementType.FullName].m_objectList.Pop();
                // The ref parameter hands the caller the PoolMember so it can later call Recycle
                // on it.
                poolInterface = obj.m_PoolMemeber;
                return obj.m_gameObject;
            }
            else
            {
                CreatePoolObjects(elementType,1);
                return  Spawn(elementType, ref poolInterface);
            }
        }

        public void RecycleObject(ObjectPool.ObjectPoolItem objectToRecycle)
        {
            // Objects built for the plain GameObject pool have no main component, so they are
            // destroyed here rather than stacked. The same happens when Unity reports the
            // component as destroyed.
            if (objectToRecycle.m_PoolMemeber.MainComponent == null)
            {
                Destroy(objectToRecycle.m_gameObject);
                return;
            }
            
            objectToRecycle.m_gameObject.SetActive(false);
            // Reparenting comes first so the following local rotation, position and scale are
            // reset relative to this manager.
            objectToRecycle.m_gameObject.transform.SetParent(transform);
            objectToRecycle.m_gameObject.transform.localRotation = Quaternion.identity;
            objectToRecycle.m_gameObject.transform.localPosition = Vector3.zero;
            objectToRecycle.m_gameObject.transform.localScale = Vector3.one;
            m_recycledObjects[objectToRecycle.m_PoolMemeber.ElementPoolType].RecycleObject(objectToRecycle);
        }

        private void CreatePoolObjects(Type type, int cacheAmount)
        {
            for (int i = 0; i < cacheAmount; i++)
            {
                // RectTransform is added up front so the object can sit in a UI hierarchy.
                var       instance = new GameObject("cached " + type + "Instance", typeof(RectTransform));
                Component component = null;
                if (type != typeof(GameObject) && type != null)
                {
                    component = instance.AddComponent(type);
                }

                instance.transform.SetParent(transform);
                
                var poolMember = instance.AddComponent<PoolMember>();
                // Passing true snapshots the components present now (RectTransform, the main
                // component and PoolMember), so Recycle keeps exactly these.
                poolMember.Initialize(type.FullName, component, true);
                
                if (!m_recycledObjects.ContainsKey(type.FullName))
                {
                    // The limit is looked up only once, when a type's pool is first created.
                    m_recycledObjects.Add(type.FullName, new ObjectPool(GetLimitFromType(type.FullName)));
                }

                m_recycledObjects[type.FullName].m_objectList.Push(new ObjectPool.ObjectPoolItem(instance, poolMember));
                instance.SetActive(false);
            }
        }

        private int GetLimitFromType(string objectType)
        {
            if (objectType == typeof(GARRAREXButton).FullName)
            {
                return m_ButtonLimit;
            }

            if (objectType == typeof(GARRAREXImage).FullName)
            {
                return m_ImageLimit;
            }

            if (objectType == typeof(GARRAREXTextMeshProUGUI).FullName)
            {
                return m_TextLimit;
            }

            if (objectType == typeof(GameObject).FullName)
            {
                return m_EmptyObjectLimit;
            }

            // Unknown types get 0, so their pools never keep recycled objects.
            return 0;
        }

        public class ObjectPool
        {
            public Stack<ObjectPoolItem> m_objectList;

            public int m_objectLimit;
            public ObjectPool(int limit) {
                m_objectList  = new Stack<ObjectPoolItem>();
                m_objectLimit = limit;
            }

            public void RecycleObject(ObjectPoolItem recycledObject)
            {
                // Every child is destroyed. Unity's Destroy is deferred to the end of the frame,
                // so enumerating the transform while destroying is allowed.
                foreach (Transform child in recycledObject.m_gameObject.transform)
                {
                    Destroy(child.gameObject);
                }

                // For example, with the button limit of 10 and 10 buttons already stacked, an
                // eleventh recycled button is destroyed instead.
                if (m_objectList.Count < m_objectLimit)
                {
                    m_objectList.Push(recycledObject);
                }
                else
                {
                    Destroy(recycledObject.m_gameObject);
                }
            }

            public class ObjectPoolItem
            {
                public GameObject m_gameObject;
                public PoolMember m_PoolMemeber;

                public ObjectPoolItem(GameObject gameObject, PoolMember poolMember) {
                    m_gameObject  = gameObject;
                    m_PoolMemeber = poolMember;
                }
            }
        }
        
        public class PoolMember : MonoBehaviour, IPoolMember
        {
            public string ElementPoolType
            {
                get;
                private set;
            }

            public Component MainComponent
            {
                get;
                private set; 
            }

            private List<Component> m_BaseComponents = new List<Component>();

            public void Initialize(string elementPoolType, Component mainComponent, bool cacheBaseComponents = false)
            {
                ElementPoolType = elementPoolType;
                MainComponent   = mainComponent;
                if (cacheBaseComponents)
                {
                    CacheBaseComponents();
                }
            }

            private void CacheBaseComponents()
            {
                m_BaseComponents = gameObject.GetComponents(typeof(Component)).ToList();
            }

            public void Recycle()
            {
                if (gameObject == null) return;
                
                // The components listed here, minus the creation-time snapshot, are the ones added
                // while the object was in use.
                var comps = gameObject.GetComponents(typeof(Component)).ToList();
                foreach (var component in m_BaseComponents)
                {
                    if (comps.Contains(component))
                    {
                        comps.Remove(component);
                    }
                }

                foreach (var component in comps)
                {
                    // Canvas components added during use are kept, while all other added
                    // components are destroyed.
                    if (component is Canvas) continue;
                    Destroy(component);
                }
                
                ResetComponent(MainComponent);
                // The object returns through the manager reached via UIManager, which resets its
                // transform and restacks or destroys it.
                GARRAREX.Services.UIManager.ObjectPoolManager.RecycleObject(new ObjectPoolManager.ObjectPool.ObjectPoolItem(gameObject, this));
            }

            private void ResetComponent(Component component)
            {
                if (component == null)
                {
                    return;
                }

                // Only Behaviour-derived components have an enabled flag, so other main components
                // are left as they are.
                if (component is Behaviour behaviour)
                {
                    behaviour.enabled = true;
                }
            }
        }
    }
}
