/*
 * Bundles what a paging indicator needs: a root transform, a template image, and selected and
 * default image names.
 */
using Homebrew.Components;
using UnityEngine;

namespace Homebrew.Elements
{
    public struct PagingData
    {
        public Transform RootTransform;
        public GARRAREX.UI.Components.GARRAREXImage TemplateIndicator;
        public string SelectedImage;
        public string DefaultImage;
    }
}
