/*
 * Builds an element's final definition from a named template. The template's definition is copied
 * with placeholder strings filled in, and its component and object lists are extended with the
 * element's own. The element's remaining top-level keys then override or add to the result.
 * MergeObjectData walks the template recursively, so placeholders inside nested components and
 * objects are filled from the same top-level element definition and template bindings. When the
 * template is unknown, the method logs and returns null.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;

namespace Homebrew.Templates
{
    public static class TemplateMerger
    {
        public static Dictionary<string, object> GetTemplateData(IReadOnlyDictionary<string, object> elementDefinition)
        {
            // The element must carry a TemplateID key, otherwise the indexer throws
            // KeyNotFoundException.
            string templateID = elementDefinition["TemplateID"].ToString();
            TemplateDefinition templateDefinition = GARRAREX.Services.UIManager.HomebrewManager.TemplateManager.GetTemplateDefinition(templateID);
            if (templateDefinition == null)
            {
                GARRAREX.LogService.LogError(ZString.Format("Homebrew template cannot be found: {0}", templateID));
                return null;
            }

            var templateObject = new Dictionary<string, object>();
            MergeObjectData(ref templateObject, templateDefinition.Definition, elementDefinition, templateDefinition.TemplateBindings);

            // Concatenate Components?
            if (elementDefinition.ContainsKey("Components"))
            {
                if (!templateObject.ContainsKey("Components"))
                {
                    templateObject.Add("Components", new object[0]);
                }

                // MergeObjectData stores these lists as dictionary arrays, which still match
                // object[] through array covariance, so the concatenation runs. Template entries
                // come first, then the element's.
                if (templateObject["Components"] is object[] templateComponents)
                {
                    if (elementDefinition["Components"] is object[] elementComponents)
                    {
                        templateObject["Components"] = templateComponents.Concat(elementComponents).ToArray();
                    }
                }
            }

            // Concatenate Objects?
            if (elementDefinition.ContainsKey("Objects"))
            {
                if (!templateObject.ContainsKey("Objects"))
                {
                    templateObject.Add("Objects", new object[0]);
                }

                if (templateObject["Objects"] is object[] templateObjects)
                {
                    if (elementDefinition["Objects"] is object[] elementObjects)
                    {
                        templateObject["Objects"] = templateObjects.Concat(elementObjects).ToArray();
                    }
                }
            }

            // Merge Element into Template
            foreach (KeyValuePair<string, object> item in elementDefinition)
            {
                // Keys starting with "$" hold placeholder values and keys starting with "Template"
                // name the template, so neither is copied. For example, a template width of 100
                // and an element width of 200 give 200.
                if (!item.Key.StartsWith("$") && !item.Key.StartsWith("Template") && item.Key != "Objects" && item.Key != "Components")
                {
                    if (templateObject.ContainsKey(item.Key))
                    {
                        templateObject[item.Key] = item.Value;
                    }
                    else
                    {
                        templateObject.Add(item.Key, item.Value);
                    }
                }
            }

            return templateObject;
        }

        private static void MergeObjectData(ref Dictionary<string, object> newDict,
            IReadOnlyDictionary<string, object> templateData,
            IReadOnlyDictionary<string, object> newElementComponents, IReadOnlyDictionary<string, object> templateBindings)
        {
            foreach (KeyValuePair<string, object> data in templateData)
            {
                // Each entry of these lists must be a Dictionary<string, object>, otherwise the
                // casts throw InvalidCastException.
                if (data.Key == "Components" || data.Key == "Objects")
                {
                    List<Dictionary<string, object>> mergedObjects = new List<Dictionary<string, object>>();

                    foreach (Dictionary<string, object> templateComponent in (object[])data.Value)
                    {
                        Dictionary<string, object> mergedTemplateComponent = new Dictionary<string, object>();

                        MergeObjectData(ref mergedTemplateComponent, templateComponent, newElementComponents, templateBindings);
                        mergedObjects.Add(mergedTemplateComponent);
                    }

                    newDict.Add(data.Key, mergedObjects.ToArray());
                }
                else
                {
                    object mergedData = data.Value;

                    if (mergedData is string mergedString)
                    {
                        // Any string containing "$" is treated as a placeholder, but it is looked
                        // up by its whole text. For example, a template value "$Label" with an
                        // element key "$Label" of "Hi" becomes "Hi". With no match in either
                        // source, the string is kept as is.
                        if (mergedString.Contains("$"))
                        {
                            // The element's value wins over the template binding for the same
                            // placeholder.
                            if (newElementComponents.ContainsKey(mergedString))
                            {
                                mergedData = newElementComponents[mergedString];
                            }
                            else if (templateBindings.ContainsKey(mergedString))
                            {
                                mergedData = templateBindings[mergedString];
                            }
                        }
                    }

                    newDict.Add(data.Key, mergedData);
                }
            }
        }
    }
}
