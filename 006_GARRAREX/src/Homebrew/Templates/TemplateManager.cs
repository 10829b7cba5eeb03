/*
 * Holds Homebrew template data loaded from JSON: object templates keyed by TemplateID, animation
 * and colour templates, and the shared keyframes. AddData fills these stores from one JSON
 * document, and the getters serve lookups by id later on. TemplateDefinition wraps one object
 * template and pulls out its TemplateBinding map.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Animations;
using Homebrew.Core;
using Homebrew.Elements;
using JsonFx.Json;
using GARRAREX;
using static GARRAREX.Services;
using UnityEngine;

namespace Homebrew.Templates
{
	public class TemplateDefinition
	{
		public readonly IReadOnlyDictionary<string, object> Definition;
		public readonly IReadOnlyDictionary<string, object> TemplateBindings;

		public TemplateDefinition(IReadOnlyDictionary<string, object> initDefinition) 
		{
			Definition = initDefinition;
			// A missing TemplateBinding entry yields an empty map, so TemplateBindings is never
			// null. A present value of any other type makes the cast throw.
			if (Definition.ContainsKey("TemplateBinding"))
			{
				TemplateBindings = (IReadOnlyDictionary<string, object>)Definition["TemplateBinding"];
			}
			else
			{
				TemplateBindings = new Dictionary<string, object>();
			}
		}
	}

	public class TemplateManager
	{
		private readonly Dictionary<string, TemplateDefinition> _templateDefinitions = new();
		private readonly Dictionary<string, GARRAREXAnimationElement> _animationElements = new();
		private readonly Dictionary<string, Color> _colorTemplates = new();

		public bool ValidTemplateID(string templateID)
		{
			return _templateDefinitions.ContainsKey(templateID);
		}

		public TemplateDefinition GetTemplateDefinition(string templateID)
		{
			if (_templateDefinitions.ContainsKey(templateID))
			{
				return _templateDefinitions[templateID];
			}

			return null;
		}

		public IReadOnlyDictionary<string, object> GetTemplateData(string templateID)
		{
			if (_templateDefinitions.ContainsKey(templateID))
			{
				return _templateDefinitions[templateID].Definition;
			}

			// Misses are logged only in play mode.
			if (Application.isPlaying)
			{
				LogService.LogError(ZString.Format("Template ID '{0}' not found", templateID));
			}

			return null;
		}

		public GARRAREXAnimationElement GetAnimation(string templateAnimationID, string elementID, string parentID, string panelRef)
		{
			if (_animationElements.ContainsKey(templateAnimationID))
			{
				// Each call returns a new element that carries the caller's ids and a copy of the
				// stored template's data, so the stored element itself is never returned. An
				// unknown id returns null.
				var animData= new GARRAREXAnimationElement(elementID, parentID, panelRef, null);
				animData.CopyElementData(_animationElements[templateAnimationID]);
				return animData;
			}

			return null;

		}

		public Color GetTemplateColor(string templateID, out bool success)
		{
			// Named colour templates take priority. Otherwise the id is parsed as an HTML colour
			// string such as "#FF0000", and if both fail, success is false and black is returned.
			if (_colorTemplates.ContainsKey(templateID))
			{
				success = true;
				return _colorTemplates[templateID];
			}

			if (ColorUtility.TryParseHtmlString(templateID, out var color))
			{
				success = true;
				return color;
			}

			success = false;
			return Color.black;
		}

		public void AddTemplateData(Dictionary<string, object> templateDefinition, string templateID)
		{
			// Replaces any existing definition for the id, without the warning that AddData logs.
			if (_templateDefinitions.ContainsKey(templateID))
			{
				_templateDefinitions[templateID] = new TemplateDefinition(templateDefinition);
			}
			else
			{
				_templateDefinitions.Add(templateID, new TemplateDefinition(templateDefinition));
			}
		}

		public void AddData(string json)
		{
			// Any exception, such as an entry lacking TemplateID or an array item that is not a
			// dictionary, is caught and logged, and the remaining entries and sections are
			// skipped. Entries already stored stay in place.
			try
			{
				var obj = JsonReader.Deserialize<Dictionary<string, object>>(json);

				object[] parsedBuckets;

				if (obj.ContainsKey("Animations"))
				{
					if (obj["Animations"] is object[] templateAnimations)
					{
						foreach (Dictionary<string, object> dictionaryAnimations in templateAnimations)
						{
							var templateID = dictionaryAnimations["TemplateID"].ToString();

							var elementData = new GARRAREXAnimationElement(templateID, "template", "", dictionaryAnimations);
							// A later animation template with the same id replaces the earlier
							// one.
							if (_animationElements.ContainsKey(templateID))
							{
								_animationElements[templateID] = elementData;
							}
							else
							{
								_animationElements.Add(templateID, elementData);
							}
						}
					}
				}

				if (obj.ContainsKey("Color"))
				{
					if (obj["Color"] is object[] templateColor)
					{
						foreach (Dictionary<string, object> dictionaryColors in templateColor)
						{
							var templateID = dictionaryColors["TemplateID"].ToString();
							var colorData = HelperFunctions.ParseColorData(dictionaryColors["Value"]);
							if (_colorTemplates.ContainsKey(templateID))
							{
								_colorTemplates[templateID] = colorData;
							}
							else
							{
								_colorTemplates.Add(templateID, colorData);
							}
						}
					}
				}

				if (obj.ContainsKey("Keyframes"))
				{
					if (obj["Keyframes"] is object[] keyframeArray)
					{
						foreach (var keyFrameObj in keyframeArray)
						{
							var keyFrame = new KeyFrameData();
							keyFrame.ParseData((Dictionary<string, object>)keyFrameObj);
							// Keyframes go into the shared KeyFrameContainer, where the first
							// keyframe stored with an id is kept. In the other sections, a later
							// entry overwrites.
							if (!KeyFrameContainer.KeyFrames.ContainsKey(keyFrame.ID))
							{
								KeyFrameContainer.KeyFrames.Add(keyFrame.ID, keyFrame);
							}
						}
					}
				}

				if (!obj.ContainsKey("Objects"))
				{
					return;
				}

				parsedBuckets = obj["Objects"] as object[];

				if (parsedBuckets is null)
				{
					return;
				}

				foreach (Dictionary<string, object> jsonObject in parsedBuckets)
				{
					// Objects without a string TemplateID are skipped rather than failing the
					// whole load.
					if (!jsonObject.ContainsKey("TemplateID"))
					{
						continue;
					}
					
					if (!(jsonObject["TemplateID"] is string templateID))
					{
						continue;
					}

					if (_templateDefinitions.ContainsKey(templateID))
					{
						_templateDefinitions[templateID] = new TemplateDefinition(jsonObject);
						LogService.LogWarning(ZString.Format("Homebrew template manager overwriting template '{0}'", templateID));
					}
					else
					{
						_templateDefinitions.Add(templateID, new TemplateDefinition(jsonObject));
						LogService.Log(ZString.Format("Homebrew template manager stored template '{0}'", templateID));
					}

					// Every stored template, new or overwritten, is passed to the template pool
					// along with its raw JSON object.
					UIManager.TemplatePoolManager.PoolTemplateObjects(templateID, jsonObject);
				}
			}
			catch (Exception e)
			{
				LogService.LogError("Homebrew problem building template data: " + e.Message);
			}
		}
	}
}
