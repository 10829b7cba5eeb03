/*
 * Holds the per-panel registry of created objects, elements and component references so other code
 * can find components by element ID and type. AddElementReference files objects under a string ID,
 * keeping one object per full type name with the first one added kept. GetElementOfType looks the
 * ID up directly, and failing that rewrites a scroller cell prefix to the prefix registered for it
 * and tries again. Reset empties the object, reference and scroller maps.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using Cysharp.Text;
using Homebrew.Elements;

namespace Homebrew.Core
{
	public class PanelReferences
	{
		private readonly string _panelID;
		
		private readonly Dictionary<string, ElementReference> _availableElements = new Dictionary<string, ElementReference>();
		private readonly List<HomebrewGameObject> _panelObjects = new List<HomebrewGameObject>();
		private readonly List<AbstractHomebrewElement> _panelElements = new List<AbstractHomebrewElement>();
		private readonly List<AbstractHomebrewFeedbackElement> _panelFeedbackElements = new List<AbstractHomebrewFeedbackElement>();
		/// <summary>
		/// Maps a scroller cell prefix to the prefix whose references should answer lookups for it.
		/// </summary>
		private readonly Dictionary<string, string> _scrollerReferences = new Dictionary<string, string>();
		
		public PanelReferences(string panelID)
		{
			_panelID = panelID;
		}
		
		public void AddPanelObject(HomebrewGameObject panelObject)
		{
			_panelObjects.Add(panelObject);
		}

		public void RemovePanelObject(HomebrewGameObject panelObject)
		{
			_panelObjects.Remove(panelObject);
		}
		
		public List<HomebrewGameObject> PanelObjects()
		{
			return _panelObjects;
		}
		
		public void AddPanelElement(AbstractHomebrewElement element)
		{
			_panelElements.Add(element);

			// Feedback elements go into both lists.
			if (element is AbstractHomebrewFeedbackElement feedbackElement)
			{
				_panelFeedbackElements.Add(feedbackElement);
			}
		}
		
		public List<AbstractHomebrewElement> PanelElements()
		{
			return _panelElements;
		}
		
		public List<AbstractHomebrewFeedbackElement> PanelFeedbackElements()
		{
			return _panelFeedbackElements;
		}
		
		public void AddScrollerReference(string elementPrefix, string recycledElementPrefix)
		{
			LogService.Log(ZString.Format("Homebrew scroller reference prefix '{0}' set to '{1}'", elementPrefix, recycledElementPrefix));
			// A later call for the same prefix replaces the earlier mapping.
			_scrollerReferences[elementPrefix] = recycledElementPrefix;
		}
		
		public void RemoveScrollerReference(string elementPrefix)
		{
			LogService.Log(ZString.Format("Homebrew scroller reference prefix '{0}' removed", elementPrefix));
			_scrollerReferences.Remove(elementPrefix);
		}
		
		/// <summary>
		/// A null or empty ID is ignored. Repeated calls for one ID add to the same entry, and the
		/// stored data is replaced only when non-null data is passed.
		/// </summary>
		public void AddElementReference(string elementID, object componentObject, HomebrewObjectData elementData = null)
		{
			if (!string.IsNullOrEmpty(elementID))
			{
				ElementReference element = null;
				if (_availableElements.ContainsKey(elementID))
				{
					element = _availableElements[elementID];
				}
				else
				{
					element = new ElementReference();
					_availableElements.Add(elementID, element);
				}

				if (elementData != null)
				{
					element.elementData = elementData;
				}

				element.AddElement(componentObject);
			}
		}
		
		public T GetElementOfType<T>(string elementID)
		{
			if (_availableElements.ContainsKey(elementID))
			{
				// When the entry holds nothing of type T, the inner lookup logs a warning and
				// returns null, which becomes null for reference types.
				var reference = _availableElements[elementID].GetElementReference(typeof(T).FullName);
				return (T) reference;
			}
			
			string cellPrefix = Utils.GetScrollerCellPrefix(elementID);
			if (_scrollerReferences.ContainsKey(cellPrefix))
			{
				string recycledPrefix = _scrollerReferences[cellPrefix];
				// Replace swaps every occurrence of the prefix in the ID, not just a leading one.
				string newID = elementID.Replace(cellPrefix, recycledPrefix);
				
				if (_availableElements.ContainsKey(newID))
				{
					var reference = _availableElements[newID].GetElementReference(typeof(T).FullName);
					return (T) reference;
				}
			}

			LogService.LogWarning(ZString.Format("Homebrew failed to retrieve element '{0}' of type '{1}' from '{2}', returning default", elementID, typeof(T).FullName, _panelID));
			return default;
		}

		/// <summary>
		/// Panel objects and the data behind each reference are reset before the collections are
		/// cleared; the element and feedback element lists are left as they are.
		/// </summary>
		public void Reset()
		{
			foreach (var po in _panelObjects)
			{
				po.Reset();
			}

			foreach (var ar in _availableElements)
			{
				ar.Value.elementData?.Reset();
			}
			
			_panelObjects.Clear();
			_availableElements.Clear();
			_scrollerReferences.Clear();
		}

		private class ElementReference
		{
			private readonly Dictionary<string, object> _elementObjects = new Dictionary<string, object>();
			public HomebrewObjectData elementData = null;

			public void AddElement(object elementObject)
			{
				Type type = elementObject.GetType();
				if (type.FullName != null)
				{
					// Only the first object of each full type name is kept; later ones are
					// silently ignored.
					if (!_elementObjects.ContainsKey(type.FullName))
					{
						_elementObjects.Add(type.FullName, elementObject);
					}
				}
				else
				{
					LogService.LogError(ZString.Format("Homebrew cannot add element without type {0}", elementObject));
				}
			}
		
			public object GetElementReference(string fullTypeName)
			{
				if (_elementObjects.ContainsKey(fullTypeName))
				{
					return _elementObjects[fullTypeName];
				}

				LogService.LogWarning("Element reference not found! " + fullTypeName);
				return null;
			}
		}
	}
}
