/*
 * A Unity component that holds a list of HomebrewGameObject instances, filled through
 * AddHomebrewGameObject, and a root size vector that starts at zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.Core
{
    public class ElementController : MonoBehaviour
    {
        public List<HomebrewGameObject> HomebrewGOs { get; } = new();

        public Vector2 ReferencedRootSize = Vector2.zero;
        
        public void AddHomebrewGameObject(HomebrewGameObject go)
        {
            this.HomebrewGOs.Add(go);
        }
    }
}
