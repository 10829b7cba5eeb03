/*
 * Component on a pooled object that sends it back to the shared template pool under its stored
 * template ID.
 */
using static GARRAREX.Services;
using UnityEngine;
using Homebrew.Core;

namespace Homebrew.Templates
{
    public class TemplatePoolMember : MonoBehaviour, IPoolMember
    {
        public HomebrewGameObject TemplateGameObject;
        public string TemplateID;

        public void Recycle() => GARRAREX.Services.UIManager.TemplatePoolManager.Recycle(TemplateGameObject, TemplateID);
    }
}
