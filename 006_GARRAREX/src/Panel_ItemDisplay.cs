/*
 * Declares an empty panel type with no members of its own, so it has only the base Panel
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using EnhancedUI.EnhancedScroller;
using UnityEngine.EventSystems;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.UI;
using TMPro;
using GARRAREX;
using GARRAREX.Utils;
using Cysharp.Text;


public class Panel_ItemDisplay : Panel
{
}
