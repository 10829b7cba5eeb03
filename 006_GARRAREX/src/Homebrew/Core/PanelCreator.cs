/*
 * Builds a Unity UI hierarchy for a homebrew panel from its data objects, and can also clone a
 * single template into an existing hierarchy at runtime. CreateHomebrewObject recursively creates
 * or reuses each GameObject, takes it from the template or object pools in play mode, adds its
 * components and registers it with an ElementController. CreateElement then names and parents
 * every object, lets each element populate its component, and files every component in the panel's
 * PanelReferences under the key cloneID + element ID. PositionElements runs last, over every
 * object the controller holds: first an anchor pass through SetAnchor, then a size pass through
 * SetSize. SetSize reads each parent's rect size, so it depends on the anchor pass having finished
 * for all objects first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Homebrew.Components;
using Homebrew.Elements;
using Homebrew.Panels;
using GARRAREX;
using GARRAREX.UI.Experimental;
using GARRAREX.Utils.Extensions;
using Homebrew.Templates;

namespace Homebrew.Core
{
	public static class PanelCreator
	{
		/// <summary>
		/// Resolution that pixel values are authored against; referenced sizes and paddings are
		/// scaled by the root size divided by this, e.g. a 1280x720 root scales by 2/3.
		/// </summary>
		static readonly Vector2 ReferenceResolution = new Vector2(1920, 1080);

		/// <summary>
		/// Order matters: objects are created, then elements are populated and registered, then
		/// everything is positioned, and only then are component references resolved and the
		/// show/hide animations attached. Each call adds a fresh ElementController to the panel
		/// root.
		/// </summary>
		public static void CreateUI(Panel_HomebrewMiniGame panel, HomebrewPanelData data)
		{
			GameObject rootObj = panel.gameObject;
			ElementController controller = rootObj.AddComponent<ElementController>();
			
			if (Application.isPlaying)
			{
				// In play mode the root is left inactive during construction; nothing in this file
				// activates it again.
				rootObj.gameObject.SetActive(false);
			}

			RectTransform rect = rootObj.gameObject.GetComponent<RectTransform>();
			// Stretching the root first makes its rect equal its parent's, and that measured size
			// becomes ReferencedRootSize, which every later referenced conversion uses.
			rect.SetAnchor(AnchorPresets.StretchAll, false);
			controller.ReferencedRootSize = new Vector2(rect.rect.size.x, rect.rect.size.y);
			
			foreach (HomebrewObjectData panelObjectData in data.PanelObjects)
			{
				// Passing the controller registers this object and its whole subtree in
				// controller.HomebrewGOs, which is what PositionElements later walks.
				HomebrewGameObject newObject = CreateHomebrewObject(rootObj, panelObjectData, false, null, controller);
				// Top-level objects take the preset clone ID that CreateHomebrewObject copied from
				// their data.
				CreateElement(rootObj, newObject, panel, newObject.m_PreSetCloneID);
				panel.References.AddPanelObject(newObject);
			}

			PositionElements(controller);

			foreach (var panelObject in panel.References.PanelObjects())
			{
				// Runs after all objects and references of the panel exist, so lookups between
				// elements can succeed; the empty clone ID means unprefixed keys are used.
				panelObject.SetComponentReferences("");
			}

			if (data.ShowHideAnimation != null)
			{
				GARRAREXAnimationElement animationComponent = new GARRAREXAnimationElement(panel.PanelID + "_GARRAREXAnimationElement", panel.PanelID, panel.PanelRef, data.ShowHideAnimation);

				var am = animationComponent.AddComponent(rootObj.gameObject);
				animationComponent.PopulateComponent(am);
				
				panel.ShowHideAnimation = am;
			}

			// Both animation components are added when both kinds of data are present, but this
			// one is assigned last, so it is the one left in panel.ShowHideAnimation.
			if (data.ShowHideAnimationKeyframe != null)
			{
				GARRAREXKeyframeAnimationElement animationComponent = new GARRAREXKeyframeAnimationElement(panel.PanelID + "_GARRAREXKeyframeAnimationElement", panel.PanelID, panel.PanelRef, data.ShowHideAnimationKeyframe);
				
				var am = animationComponent.AddComponent(rootObj.gameObject);
				animationComponent.PopulateComponent(am);
				// Need to set up references
				animationComponent.SetComponentsFromIDs("");
				
				panel.ShowHideAnimation = am;
			}
		}

		/// <summary>
		/// Two passes over every registered object: anchors, pivot, scale, rotation and base
		/// position first, then sizes and padding. Every object is anchored before any is sized, so
		/// SetSize reads parent rects that have already been laid out.
		/// </summary>
		private static void PositionElements(ElementController controller)
		{
			if (controller == null)
			{
				LogService.LogError("ERROR: Homebrew Controller is null", null);
				return;
			}

			// Position elements
			foreach (HomebrewGameObject ho in controller.HomebrewGOs)
			{
				// Panel data wins over template data whenever both are set; the same choice is
				// made in CreateElement and CloneTemplateObject.
				HomebrewObjectData data = ho.m_PanelObjectData ?? ho.m_TemplateObjectData;
				SetAnchor(ho.m_GameObject.GetComponent<RectTransform>(), data);
			}

			// Set sizes
			foreach (HomebrewGameObject ho in controller.HomebrewGOs)
			{
				HomebrewObjectData data = ho.m_PanelObjectData ?? ho.m_TemplateObjectData;
				SetSize(ho.m_GameObject.GetComponent<RectTransform>(), data, controller);
			}
		}
		
		/// <summary>
		/// Clones one template under parentObject. It uses the nearest ElementController on the
		/// parent or its ancestors, adding one to the parent if none exists. It takes a pooled
		/// instance in play mode and otherwise builds one from data holding only the TemplateID. It
		/// then updates the parent's SimpleLayout, creates elements and references, and repositions
		/// every object the controller holds, not only the clone. Component references are resolved
		/// with the clone ID last.
		/// </summary>
		public static HomebrewGameObject CloneTemplateObject(GameObject parentObject, string templateID, string cloneID, string panelRef = null)
		{
			var cont = parentObject.GetComponentInParent<ElementController>();
			
			if (cont == null)
			{
				cont = parentObject.AddComponent<ElementController>();
			}

			HomebrewGameObject ho = null;
			if (Application.isPlaying)
			{
				// The pool is asked with null data here; only when it returns nothing is a new
				// object built below.
				ho =  Services.UIManager.TemplatePoolManager.GetTemplateObject(templateID, null);
			}

			if (ho == null)
			{
				Dictionary<string, object> data = new Dictionary<string, object>()
				{
					{ "TemplateID", templateID }
				};
				
				if (data != null)
				{
					HomebrewObjectData newData = new HomebrewObjectData(data, "", "Unknown");

					ho = CreateHomebrewObject(parentObject, newData, false, null, cont);
				}
			}
			
			var simpleLayout = parentObject.GetComponent<SimpleLayout>();
			if (simpleLayout != null)
			{
				// The layout receives the clone's data before it recalculates, so the new child is
				// included in the arrangement.
				simpleLayout.AddChildData(ho.m_PanelObjectData ?? ho.m_TemplateObjectData);
				simpleLayout.CalculateLayout(cont);
			}
			
			var panel = Services.UIManager.HomebrewManager.GetLoadedPanel(panelRef);
			// Registers references in the panel resolved from panelRef, which can be absent;
			// AddComponentReference does nothing without a panel.
			CreateElement(parentObject, ho, panel, cloneID);
			
			PositionElements(cont);
			
			if (panelRef != null)
			{
				Services.UIManager.HomebrewManager.GetLoadedPanel(panelRef)?.References.AddPanelObject(ho);
			}

			ho.SetComponentReferences(cloneID);
			return ho;
		}

		/// <summary>
		/// Recursively finishes one object and its children. When cloneID is empty it falls back to
		/// the data's preset clone ID, and that same ID is then passed to every child. The
		/// GameObject, its RectTransform, each populated element object and each additional
		/// component are all filed under cloneID + element ID. The object is activated from
		/// ActiveObject only after its children are done.
		/// </summary>
		private static void CreateElement(GameObject parentObject, HomebrewGameObject objectStructure, Panel_HomebrewMiniGame panel = null, string cloneID = "")
		{
			HomebrewObjectData elementData = objectStructure.m_PanelObjectData ?? objectStructure.m_TemplateObjectData;

			if (string.IsNullOrEmpty(cloneID))
			{
				cloneID = elementData.PreSetCloneID;
			}
			
			GameObject newGO = objectStructure.m_GameObject;
			
			// Add a reference to the game object
			AddComponentReference(elementData, panel, cloneID, newGO.gameObject);
			
			// The clone ID is prepended with no separator, so clone ID "A" and Name "Icon" give
			// "AIcon".
			newGO.name = cloneID + elementData.Name;
			newGO.transform.SetParent(parentObject.transform);

			RectTransform rectTransform = newGO.GetComponent<RectTransform>();

			if (elementData.SetPivot)
			{
				rectTransform.SetPivot(elementData.Pivot);
			}

			if (elementData.UseCustomPivot)
			{
				rectTransform.pivot = elementData.CustomPivotValue;
			}

			// Add the RectTransform reference
			AddComponentReference(elementData, panel, cloneID, rectTransform);

			foreach (var element in elementData.Elements)
			{
				var elTypeStr = element.ElementType.ToString();
				
				// Key is the element type string, the same key CreateHomebrewObject used when it
				// stored the component, so the existing component is reused; when none was stored
				// the element populates the GameObject itself.
				object realComponentObject = objectStructure.GetComponentObject(elTypeStr);

				// Let the element apply itself, it can return an object used for adding missing components from dictionary
				object newObj = element.PopulateComponent(realComponentObject ?? newGO);
				
				// Final fallback, no name has been given by the element...
				if (string.IsNullOrEmpty(newGO.name))
				{
					// Reached only when the name is still empty, meaning both clone ID and Name
					// were empty or the element cleared it. The namespace is stripped, so
					// "UnityEngine.UI.Image" becomes "Image".
					string typeName = element.ElementType.ToString();
					if (typeName.Contains('.'))
					{
						typeName = typeName.Substring(typeName.LastIndexOf('.') + 1);
					}
					newGO.name = typeName;
				}
				
				// Store a reference to that component
				AddComponentReference(elementData, panel, cloneID, newObj);
			}

			// Final fallback
			if (string.IsNullOrEmpty(newGO.name))
			{
				newGO.name = "Empty";
			}
			
			// Now populate children
			foreach (var child in objectStructure._objectChildren)
			{
				// Children are built after this object's elements but before its additional
				// components are registered.
				CreateElement(newGO, child, panel, cloneID);
			}
			
			// Finally create the additional components
			for (int i = 0; i < elementData.AdditionalComponents.Count; i++)
			{
				// "AdditionalComponent" + index matches the key CreateHomebrewObject stored each
				// added component under.
				AddComponentReference(elementData, panel, cloneID, objectStructure.GetComponentObject("AdditionalComponent" + i));
			}
			
			// Finally activate the object
			newGO.SetActive(elementData.ActiveObject);
			
			// Ultimate back up for the actual name
			if (string.IsNullOrEmpty(newGO.name))
				newGO.name = "Homebrew Object";
		}

		/// <summary>
		/// Scales a pixel value authored at the reference resolution to the root size. Example:
		/// "20" horizontally with a 1280-wide root gives 20 / 1920 * 1280 = 13.33. Convert.ToSingle
		/// reads it with the invariant culture and throws if it is not a number.
		/// </summary>
		private static float ConvertReferencedPadding(string input, ElementController controller, bool horizontal)
		{
			float conversionMultiplier = Convert.ToSingle(input, CultureInfo.InvariantCulture) / (horizontal ? ReferenceResolution.x : ReferenceResolution.y);
			return (horizontal ? controller.ReferencedRootSize.x : controller.ReferencedRootSize.y) * conversionMultiplier;
		}

		public static void SetSize(RectTransform rectTransform, HomebrewObjectData data, ElementController controller)
		{
			// Zero means the axis is not fixed; each axis is tested on its own below.
			var fixedSize = (data.FixedWidth == 0 && data.FixedHeight == 0)
				? Vector2.zero
				: new Vector2(data.FixedWidth, data.FixedHeight);

			// If we are fixing width, adjust anchors
			if (fixedSize.x != 0)
			{
				// Get the anchor width
				float xAnchor = ((rectTransform.anchorMax.x - rectTransform.anchorMin.x) / 2f);
				// Collapses the horizontal anchors to their midpoint so the width can be set
				// absolutely; anchors 0.2 to 0.8 give a half-span of 0.3 and both become 0.5.
				rectTransform.anchorMin = new Vector2(rectTransform.anchorMin.x + xAnchor, rectTransform.anchorMin.y);
				rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x - xAnchor, rectTransform.anchorMax.y);
			}

			if (fixedSize.y != 0)
			{
				// Get the anchor height
				float yAnchor = ((rectTransform.anchorMax.y - rectTransform.anchorMin.y) / 2f);
				rectTransform.anchorMin = new Vector2(rectTransform.anchorMin.x, rectTransform.anchorMin.y + yAnchor);
				rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x, rectTransform.anchorMax.y - yAnchor);
			}

			bool applyAsReferenced = data.UseReferencedFixedSize;

			// One percent of the parent's current rect size; "%" paddings and "Percent" position
			// offsets are multiplied by this.
			var parentSize = rectTransform.parent.GetComponent<RectTransform>().rect.size;
			var percentSize = new Vector2(parentSize.x / 100f, parentSize.y / 100f);

			// Four strings: index 0 left, 1 right, 2 top, 3 bottom, as the offset code below
			// applies them. A value with "%" is that percent of the parent, so "10%" of an
			// 800-wide parent is 80. Other values are scaled from the reference resolution when
			// UseReferencedFixedSize is set, or else read as raw units. Text that is not a number
			// makes Convert.ToSingle throw.
			var padding = data.Padding;
			float xMinPadding = padding[0].Contains("%")
				? percentSize.x * Convert.ToSingle(padding[0].Replace("%", ""), CultureInfo.InvariantCulture)
				: applyAsReferenced
					? ConvertReferencedPadding(padding[0], controller, true)
					: Convert.ToSingle(padding[0], CultureInfo.InvariantCulture);
			
			float xMaxPadding = padding[1].Contains("%")
				? percentSize.x * Convert.ToSingle(padding[1].Replace("%", ""), CultureInfo.InvariantCulture)
				: applyAsReferenced
					? ConvertReferencedPadding(padding[1], controller, true)
					: Convert.ToSingle(padding[1], CultureInfo.InvariantCulture);
			
			float yMinPadding = padding[2].Contains("%")
				? percentSize.y * Convert.ToSingle(padding[2].Replace("%", ""), CultureInfo.InvariantCulture)
				: applyAsReferenced
					? ConvertReferencedPadding(padding[2], controller, false)
					: Convert.ToSingle(padding[2], CultureInfo.InvariantCulture);
			
			float yMaxPadding = padding[3].Contains("%")
				? percentSize.y * Convert.ToSingle(padding[3].Replace("%", ""), CultureInfo.InvariantCulture)
				: applyAsReferenced
					? ConvertReferencedPadding(padding[3], controller, false)
					: Convert.ToSingle(padding[3], CultureInfo.InvariantCulture);

			// Use fixed width
			if (fixedSize.x != 0)
			{
				// Convert if set to referenced fixed size
				float xSize = fixedSize.x;
				// A referenced width scales like padding: 300 at a 1280-wide root gives 300 / 1920
				// * 1280 = 200.
				if (data.UseReferencedFixedSize)
				{
					float sizeMultiplier = xSize / ReferenceResolution.x;
					xSize = controller.ReferencedRootSize.x * sizeMultiplier;
				}

				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, xSize);
				// Left padding 30 and right padding 10 move the element 20 units right of the
				// collapsed anchor.
				rectTransform.anchoredPosition = new Vector2(
					(xMinPadding - xMaxPadding),
					rectTransform.anchoredPosition.y);
			}
			else if (rectTransform.parent.GetComponent<SimpleLayout>() is var parentElement &&
			         (data.PercentageWidth != 0 && (parentElement == null ||
			                                        parentElement.LayoutType == GARRAREXLayoutGroup.eLayoutType.Vertical)))
			{
				// Chosen only for a nonzero PercentageWidth when the parent has no SimpleLayout or
				// a vertical one; 50% of an 800-wide parent with 20 padding on each side gives
				// 360. The "is var" pattern always matches, so parentElement can be null here.
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
					((parentSize.x / 100f) * data.PercentageWidth) - xMinPadding - xMaxPadding);
			}
			else
			{
				// Use padding and size
				if (rectTransform.GetAnchor() == AnchorPresets.StretchAll)
				{
					// For stretch anchors the offsets are set outright; other anchors add the
					// padding to the offsets SetAnchor already produced.
					rectTransform.offsetMin = new Vector2(xMinPadding, rectTransform.offsetMin.y);
					rectTransform.offsetMax = new Vector2(-xMaxPadding, rectTransform.offsetMax.y);
				}
				else
				{
					rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x + xMinPadding, rectTransform.offsetMin.y);
					rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x - xMaxPadding, rectTransform.offsetMax.y);
				}
			}

			// Use fixed height
			if (fixedSize.y != 0)
			{

				float ySize = fixedSize.y;
				if (data.UseReferencedFixedSize)
				{
					float sizeMultiplier = ySize / ReferenceResolution.y;
					ySize = controller.ReferencedRootSize.y * sizeMultiplier;
				}

				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ySize);
				// Vertical position is bottom padding minus top padding, so 30 bottom and 10 top
				// move the element up by 20.
				rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x,
					(yMaxPadding - yMinPadding));
			}
			else if (rectTransform.parent.GetComponent<SimpleLayout>() is var parentElement &&
			         (data.PercentageHeight != 0 && (parentElement == null ||
			                                         parentElement.LayoutType == GARRAREXLayoutGroup.eLayoutType
				                                         .Horizontal)))
			{
				// Mirrors the width rule, applying only when the parent has no SimpleLayout or a
				// horizontal one.
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
					((parentSize.y / 100f) * data.PercentageHeight) - yMinPadding - yMaxPadding);
			}
			else
			{
				// Use padding and size
				if (rectTransform.GetAnchor() == AnchorPresets.StretchAll)
				{
					// Index 3 insets the bottom edge through offsetMin and index 2 insets the top
					// edge through offsetMax.
					rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, yMaxPadding);
					rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -yMinPadding);
				}
				else
				{
					rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, rectTransform.offsetMin.y + yMaxPadding);
					rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, rectTransform.offsetMax.y - yMinPadding);
				}
			}

			// If simple layout set position
			SimpleLayout simpleLayout = rectTransform.GetComponent<SimpleLayout>();
			// An object that carries its own SimpleLayout lays out its children here; otherwise a
			// nonzero data Position replaces whatever anchored position the branches above set.
			if (simpleLayout != null && controller != null)
			{
				simpleLayout.CalculateLayout(controller);
			}
			else if (data.Position.magnitude > 0)
			{
				rectTransform.anchoredPosition = new Vector2(data.Position.x, data.Position.y);
			}

			// Apply position offset if valid
			if (data.OverridePositionOffset.Count <= 0)
				return;
			
			// Offsets are added on top of the final anchored position.
			Vector2 cachedPosition = rectTransform.anchoredPosition;
			Vector2 additionalPosition = Vector2.zero;
			
			foreach (var kvp in data.OverridePositionOffset)
			{
				// A key containing "0_" targets x and any other key targets y; a key with
				// "Percent" scales its value by one percent of the parent, so 5 on an 800-wide
				// parent adds 40. Later keys for the same axis replace earlier ones rather than
				// summing.
				bool isX = kvp.Key.Contains("0_");

				if (kvp.Key.Contains("Percent")) // Percentage
				{
					float mult = isX ? percentSize.x : percentSize.y;
					float adjusted = mult * kvp.Value;
					
					if (isX)
					{
						additionalPosition.x = adjusted;
					}
					else
					{
						additionalPosition.y = adjusted;
					}
				}
				else // Plain value
				{
					if (isX)
					{
						additionalPosition.x = kvp.Value;
					}
					else
					{
						additionalPosition.y = kvp.Value;
					}
				}
			}
			
			cachedPosition.x += additionalPosition.x;
			cachedPosition.y += additionalPosition.y;
			
			rectTransform.anchoredPosition = cachedPosition;
		}
		
		/// <summary>
		/// Builds the object tree for one data node and recurses through its children. A passed
		/// template child is reused and given the data, but in play mode a node with a TemplateID
		/// is replaced by a pooled template object, and otherwise a new HomebrewGameObject is made.
		/// Components already present are not added again, so reused or pooled objects keep theirs.
		/// In play mode the object is left inactive until CreateElement activates it.
		/// </summary>
		public static HomebrewGameObject CreateHomebrewObject(GameObject parentObject, HomebrewObjectData objectData, bool templateObject = false, HomebrewGameObject templateChildObject = null, ElementController elementController = null)
		{
			HomebrewGameObject newHomeBrewObject = templateChildObject;
			if (newHomeBrewObject != null)
				newHomeBrewObject.m_PanelObjectData = objectData;
			
			if (!string.IsNullOrEmpty(objectData.TemplateID) && Application.isPlaying)
			{
				newHomeBrewObject = Services.UIManager.TemplatePoolManager.GetTemplateObject(objectData.TemplateID, objectData);
			}
			
			if (newHomeBrewObject == null)
			{
				newHomeBrewObject = new HomebrewGameObject(objectData, templateObject);
			}

			GameObject newObject = newHomeBrewObject.m_GameObject;
			if (newObject == null)
			{
				// The first element's type decides what is spawned or added; a node with no
				// elements gets a bare GameObject.
				var geType = objectData.Elements.Count > 0 ? objectData.Elements[0].ElementType : typeof(GameObject);
				
				if (Application.isPlaying && !templateObject)
				{
					// Try spawn from the pool
					newObject = Services.UIManager.ObjectPoolManager.Spawn(geType, ref newHomeBrewObject.m_PoolMember);
				}

				if (newObject == null)
				{
					// Newly built objects always get a RectTransform, which the positioning code
					// relies on. The type-string name is temporary and is replaced by the data
					// name below.
					newObject = new GameObject(geType.ToString(), typeof(RectTransform));
					if (geType != typeof(GameObject))
					{
						newObject.AddComponent(geType);
					}
				}
			}
			
			// Just for easy access
			HomebrewObjectData elementData = newHomeBrewObject.m_PanelObjectData ?? newHomeBrewObject.m_TemplateObjectData;
			
			// Registration happens before children are built, so parents come before children in
			// the controller's list.
			newHomeBrewObject.m_GameObject = newObject.gameObject;
			if (elementController != null)
			{
				elementController.AddHomebrewGameObject(newHomeBrewObject);
			}

			newObject.name = objectData.Name;
			newObject.transform.SetParent(parentObject.transform);
			// Local position is zeroed so pooled objects do not keep an old placement before
			// positioning runs.
			newObject.transform.localPosition = Vector3.zero;

			// Set post cloned ID
			newHomeBrewObject.m_PreSetCloneID = elementData.PreSetCloneID;
			
			// Handle elements
			foreach (var element in elementData.Elements)
			{
				if (
					!newHomeBrewObject.ContainsComponent(element.ElementType) &&
					element.ElementType != typeof(GameObject))
				{
					newHomeBrewObject.AddComponentReference(element.ElementType.ToString(), element.AddComponent(newObject), templateObject, element);
				}
			}

			// Handle children
			for (var i = 0; i < elementData.Children.Count; i++)
			{
				var child = elementData.Children[i];
				// Template children are matched by their index as a string; template builds assign
				// the same index as the child ID just below.
				var newChild = CreateHomebrewObject(newObject, child, templateObject, newHomeBrewObject.GetTemplateChild(i.ToString()), elementController);
				if (templateObject)
				{
					newChild.m_ChildID = i.ToString();
				}
				// A child that already has a child ID is appended only during a template build; in
				// other builds only children without an ID are appended.
				if (string.IsNullOrEmpty(newChild.m_ChildID) | templateObject)
				{
					newHomeBrewObject._objectChildren.Add(newChild);
				}
			}

			// Add additional components
			for (int i = 0; i < elementData.AdditionalComponents.Count; i++)
			{
				if (elementData.AdditionalComponents[i] == null ||
				    newHomeBrewObject.ContainsComponent(elementData.AdditionalComponents[i]))
					continue;
				
				// The key keeps index i even when earlier entries were skipped, so CreateElement
				// can find each component by the same index.
				UnityEngine.Component additionalComponent = newObject.AddComponent(elementData.AdditionalComponents[i]);
				newHomeBrewObject.AddComponentReference("AdditionalComponent" + i, additionalComponent, templateObject, null);

				SetupAdditionalComponentParams(elementData, additionalComponent);
			}

			if (Application.isPlaying)
				newObject.SetActive(false);
			
			return newHomeBrewObject;
		}

		/// <summary>
		/// Sets values from AdditionalComponentParams, looked up by the component's runtime type,
		/// onto public or non-public instance fields, or on properties when no field has that name.
		/// A value whose type differs from the member's is converted through
		/// HelperFunctions.ParseAdditionalComponentParam first. Keys matching neither a field nor a
		/// property are ignored.
		/// </summary>
		private static void SetupAdditionalComponentParams(HomebrewObjectData elementData, object componentObject)
		{
			for (int i = 0; i < elementData.AdditionalComponents.Count; i++)
			{
				if (elementData.AdditionalComponents[i] == null ||
				    !elementData.AdditionalComponentParams.ContainsKey(componentObject.GetType()))
					continue;
				
				// Loop through the params within the component and see if any exist in the params dictionary
				foreach (var kvp in (Dictionary<string, object>)elementData.AdditionalComponentParams[componentObject.GetType()])
				{
					// Check if it's a field
					var fInfo = componentObject.GetType().GetField(kvp.Key, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic  | global::System.Reflection.BindingFlags.Instance);
					if (fInfo != null)
					{
						object fieldVal = kvp.Value;
						
						// Sort the object out
						if (fInfo.FieldType != kvp.Value.GetType())
						{
							fieldVal = HelperFunctions.ParseAdditionalComponentParam(fieldVal, fInfo.FieldType);
						}
						
						fInfo.SetValue(componentObject, fieldVal);
					}
					else
					{
						// Check if it's a property
						var pInfo = componentObject.GetType().GetProperty(kvp.Key, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic  | global::System.Reflection.BindingFlags.Instance);
						if (pInfo != null)
						{

							object propVal = kvp.Value;
							
							// Sort the object out
							if (pInfo.PropertyType != kvp.Value.GetType())
							{
								propVal = HelperFunctions.ParseAdditionalComponentParam(propVal, pInfo.PropertyType);
							}
							
							pInfo.SetValue(componentObject, propVal, null);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// References are stored only when there is a panel and the data has an ID; the key is the
		/// clone prefix joined to the ID with no separator.
		/// </summary>
		private static void AddComponentReference(HomebrewObjectData elementData, Panel_HomebrewMiniGame panel, string cloneRefID, object componentRef)
		{
			if (panel != null && !string.IsNullOrEmpty(elementData.ID))
			{
				panel.References.AddElementReference(cloneRefID + elementData.ID, componentRef, elementData);
			}
		}
		
		/// <summary>
		/// Applies anchors, pivot, scale, rotation and a base position and size. For the StretchAll
		/// preset (non-custom anchors), an axis that reaches anchor 1 is set as insets instead.
		/// Position (10, 20) with FixedWidth 30 and FixedHeight 40 gives left 10, right 30, bottom
		/// 40, top 20, and those axes are then kept out of the final anchoredPosition and sizeDelta
		/// writes.
		/// </summary>
		private static void SetAnchor(RectTransform rectTrans, HomebrewObjectData elementData)
		{
			Vector2 sizeDelta = new Vector2(elementData.FixedWidth, elementData.FixedHeight);
			
			bool setPositionX = false;
			bool setPositionY = false;

			if (elementData.UseCustomAnchors)
			{
				rectTrans.anchorMin = elementData.CustomMinAnchor;
				rectTrans.anchorMax = elementData.CustomMaxAnchor;
			}
			else
			{
				rectTrans.SetAnchor(elementData.Anchor, !elementData.SetPivot);
			}
			
			if (elementData.SetPivot)
			{
				rectTrans.SetPivot(elementData.Pivot);
			}

			
			rectTrans.localScale = elementData.Scale;

			rectTrans.localRotation = Quaternion.Euler(elementData.Rotation);

			
			// Need to set to delta instead of fixed with the stretch anchors to get fancy sizes
			if (elementData.UseCustomAnchors == false && elementData.Anchor == AnchorPresets.StretchAll)
			{
				Vector2 minOffset = rectTrans.offsetMin;
				Vector2 maxOffset = rectTrans.offsetMax;

				if (rectTrans.anchorMax.x >= 1 && rectTrans.anchorMin.x < 1)
				{
					setPositionX = true;
					minOffset.x = elementData.Position.x;
					maxOffset.x = -sizeDelta.x;
				}

				if (rectTrans.anchorMax.y >= 1 && rectTrans.anchorMin.y < 1)
				{
					setPositionY = true;
					minOffset.y = sizeDelta.y;
					maxOffset.y = -elementData.Position.y;
				}

				rectTrans.offsetMax = maxOffset;
				rectTrans.offsetMin = minOffset;
			}

			// Set position and size
			rectTrans.anchoredPosition = new Vector2(setPositionX ? rectTrans.anchoredPosition.x : elementData.Position.x, setPositionY ? rectTrans.anchoredPosition.y : elementData.Position.y);
			rectTrans.sizeDelta = new Vector2(setPositionX ? rectTrans.sizeDelta.x : sizeDelta.x, setPositionY ? rectTrans.sizeDelta.y : sizeDelta.y);
		}

		/// <summary>
		/// Clones with no panel reference, so the clone is not added to any panel's object list.
		/// </summary>
		public static GameObject CloneScrollerCell(GameObject parentObject, string templateID, string cloneID)
		{
			return CloneTemplateObject(parentObject, templateID, cloneID).m_GameObject;
		}
	}
}
