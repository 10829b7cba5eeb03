/*
 * Keeps a stack of prebuilt objects per template so template instances can be reused instead of
 * rebuilt. PoolTemplateObjects fills a template's stack, GetTemplateObject hands objects out, and
 * Recycle takes them back. A template ID must be pooled first, otherwise Recycle throws.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using GARRAREX;
using Brivator;
using UnityEngine;
using GARRAREX.Utils.Extensions;

namespace Homebrew.Templates
{
    public class TemplatePoolManager : MonoBehaviour
    {
        /// <summary>
        /// Keyed by template ID. Only objects currently in a stack are tracked; objects already
        /// handed out are not.
        /// </summary>
        private readonly Dictionary<string, Stack<HomebrewGameObject>> _templateObjects = new Dictionary<string, Stack<HomebrewGameObject>>();

        public void Recycle(HomebrewGameObject homebrewObject, string templateID)
        {
            homebrewObject.m_GameObject.SetParentObject(gameObject);
            homebrewObject.m_GameObject.SetActive(false);
            // Throws KeyNotFoundException when the template was never pooled.
            _templateObjects[templateID].Push(homebrewObject);
        }

        public HomebrewGameObject GetTemplateObject(string templateID, HomebrewObjectData panelObjectData)
        {
            if (_templateObjects.ContainsKey(templateID))
            {
                if (_templateObjects[templateID].Count > 0)
                {
                    HomebrewGameObject homebrewObject = _templateObjects[templateID].Pop();
                    // Only the panel data is replaced; the object's parent and active state are
                    // left unchanged.
                    homebrewObject.m_PanelObjectData = panelObjectData;

                    return homebrewObject;
                }
            }
            else
            {
                LogService.LogWarning(ZString.Format("Homebrew cannot find template: {0}", templateID));
            }

            // Null for an empty stack comes without a warning, unlike the null for an unknown
            // template ID.
            return null;
        }

        /// <summary>
        ///     Pool Template objects.
        /// </summary>
        public void PoolTemplateObjects(string templateID, Dictionary<string, object> templateData)
        {
            if (_templateObjects.ContainsKey(templateID))
            {
                while (_templateObjects[templateID].Count > 0)
                {
                    // Re-pooling destroys every object still in the stack before new ones are
                    // built.
                    Destroy(_templateObjects[templateID].Pop().m_GameObject);
                }
            }

            // Works on a copy, so removing TemplateID does not alter the caller's dictionary.
            var tempTemplateData = new Dictionary<string, object>(templateData);

            int poolAmount = 0;

            if (tempTemplateData.ContainsKey("PoolAmount"))
            {
                // The value is unboxed as int, so a PoolAmount stored as any other numeric type
                // throws InvalidCastException.
                poolAmount = (int)tempTemplateData["PoolAmount"];
            }

            // With a missing or non-positive amount, the old stack is emptied but nothing is
            // rebuilt. An amount of 3 builds and pushes three objects.
            if (poolAmount > 0)
            {
                tempTemplateData.Remove("TemplateID");

                var newHomebrewObjectData = new HomebrewObjectData(tempTemplateData);

                if (!_templateObjects.ContainsKey(templateID))
                {
                    _templateObjects.Add(templateID, new Stack<HomebrewGameObject>());
                    LogService.Log(ZString.Format("Homebrew template '{0}' added to pool.", templateID));
                }

                for (var i = 0; i < poolAmount; i++)
                {
                    HomebrewGameObject homebrewObject = PanelCreator.CreateHomebrewObject(gameObject, newHomebrewObjectData);
                    homebrewObject.AttachTemplate(templateID);

                    _templateObjects[templateID].Push(homebrewObject);
                }
            }
        }
    }
}
