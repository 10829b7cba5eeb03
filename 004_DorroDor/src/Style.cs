using System;
using UnityEngine;

namespace DorroDor
{
    /// <summary>
    /// How one kind of item is cut into chains and how those chains move. There is one
    /// preset per kind; a delivered configuration changes the presets in place (Set) and
    /// Restore puts them back.
    /// </summary>
    public sealed class Style
    {
        public Kind Kind;
        /// <summary>The node the chains hang from.</summary>
        public string Root;
        /// <summary>Share of the item's height, from its hem up, that swings.</summary>
        public float Length;
        /// <summary>Height between two points of a chain.</summary>
        public float Spacing;
        /// <summary>The least height a chain must cover to be kept.</summary>
        public float MinSpan;
        public int MaxPoints;
        /// <summary>How many angular sectors the item is cut into, one chain at most each.</summary>
        public int Sectors;
        public float Stiffness;
        public float Damping;
        public float Gravity;
        public float Breeze;
        /// <summary>How far a chain's top is raised toward the shoulders (capes) or the hips.</summary>
        public float Upper;
        /// <summary>Degrees a node may turn out of its rest direction.</summary>
        public float Swing;
        /// <summary>Degrees a node may turn away from the turn its parent made.</summary>
        public float Bend;
        /// <summary>How much softer the hem is than the top of a chain.</summary>
        public float Drape;
        /// <summary>Weight of the rungs between neighbouring chains of one item.</summary>
        public float Link;
        /// <summary>Share of the avatar's motion a node carries on by momentum rather than at once.</summary>
        public float Inertia;
        public float Drag;
        /// <summary>The farthest a node may stray from its target, scaled with the body.</summary>
        public float Reach;
        /// <summary>Parts of an item's name that suggest this style.</summary>
        public string[] Marks;

        public static readonly Style Hair = Preset(Kind.Hair);
        public static readonly Style Cape = Preset(Kind.Cape);
        public static readonly Style Skirt = Preset(Kind.Skirt);
        public static readonly Style Static = Preset(Kind.Static);

        private static readonly Style[] All = { Hair, Cape, Skirt, Static };

        /// <summary>The name a configuration gives a held item: it keeps its chains, frozen to the body.</summary>
        public const string Fixed = "fixed";

        private static Style Preset(Kind kind)
        {
            switch (kind)
            {
                case Kind.Hair:
                    return new Style { Kind = kind, Root = "head", Length = 0.6f, Spacing = 0.05f, MinSpan = 0.08f, MaxPoints = 6, Sectors = 8, Stiffness = 60f, Damping = 4f, Gravity = 9.81f, Breeze = 1f, Upper = 0f, Swing = 35f, Bend = 20f, Drape = 0.5f, Link = 0.3f, Inertia = 0.6f, Drag = 1f, Reach = 0.35f, Marks = new[] { "hair", "ponytail", "braid" } };
                case Kind.Cape:
                    return new Style { Kind = kind, Root = "spine", Length = 0.8f, Spacing = 0.08f, MinSpan = 0.2f, MaxPoints = 8, Sectors = 10, Stiffness = 40f, Damping = 3f, Gravity = 9.81f, Breeze = 2f, Upper = 0.5f, Swing = 45f, Bend = 25f, Drape = 0.6f, Link = 0.5f, Inertia = 0.7f, Drag = 0.8f, Reach = 0.5f, Marks = new[] { "cape", "cloak" } };
                case Kind.Skirt:
                    return new Style { Kind = kind, Root = "pelvis", Length = 0.7f, Spacing = 0.06f, MinSpan = 0.12f, MaxPoints = 6, Sectors = 12, Stiffness = 70f, Damping = 4f, Gravity = 9.81f, Breeze = 1f, Upper = 0.3f, Swing = 30f, Bend = 20f, Drape = 0.4f, Link = 0.8f, Inertia = 0.5f, Drag = 1f, Reach = 0.3f, Marks = new[] { "skirt", "dress", "gown" } };
                default:
                    return new Style { Kind = kind, Root = "head", Length = 0.5f, Spacing = 0.05f, MinSpan = 0.06f, MaxPoints = 5, Sectors = 1, Stiffness = 80f, Damping = 5f, Gravity = 9.81f, Breeze = 0.5f, Upper = 0f, Swing = 25f, Bend = 15f, Drape = 0.3f, Link = 0f, Inertia = 0.5f, Drag = 1f, Reach = 0.25f, Marks = new[] { "tail", "ribbon" } };
            }
        }

        /// <summary>Changes this preset to a delivered configuration; a value left out (0) keeps the preset's own.</summary>
        public void Set(float length, float spacing, float minSpan, float points, float stiffness, float damping, float gravity, float width, float breeze)
        {
            Length = Mathf.Clamp01(length);
            if (spacing > 0f) Spacing = spacing;
            if (minSpan > 0f) MinSpan = minSpan;
            if (points > 0f) MaxPoints = Mathf.Max(3, Mathf.RoundToInt(points));
            if (stiffness > 0f) Stiffness = stiffness;
            if (damping > 0f) Damping = damping;
            if (gravity > 0f) Gravity = gravity;
            Sectors = Mathf.Clamp(Mathf.RoundToInt(360f / width), 1, 36);
            Breeze = Mathf.Max(0f, breeze);
        }

        /// <summary>Puts every preset back as shipped.</summary>
        public static void Restore()
        {
            foreach (Style style in All)
            {
                Style shipped = Preset(style.Kind);
                style.Root = shipped.Root; style.Length = shipped.Length; style.Spacing = shipped.Spacing; style.MinSpan = shipped.MinSpan;
                style.MaxPoints = shipped.MaxPoints; style.Sectors = shipped.Sectors; style.Stiffness = shipped.Stiffness; style.Damping = shipped.Damping;
                style.Gravity = shipped.Gravity; style.Breeze = shipped.Breeze; style.Upper = shipped.Upper; style.Swing = shipped.Swing;
                style.Bend = shipped.Bend; style.Drape = shipped.Drape; style.Link = shipped.Link; style.Inertia = shipped.Inertia;
                style.Drag = shipped.Drag; style.Reach = shipped.Reach; style.Marks = shipped.Marks;
            }
        }

        /// <summary>The preset a configuration names ("Hair", "Cape", "Skirt", "Static", or "fixed"), or null.</summary>
        public static Style Named(string name)
        {
            if (name == Fixed) return Static;
            foreach (Style style in All)
                if (name == Name(style)) return style;
            return null;
        }

        public static string Name(Style style)
        {
            return style == null ? "none" : style.Kind.ToString();
        }

        /// <summary>The style an item's name suggests, or null.</summary>
        public static Style Automatic(string item)
        {
            if (string.IsNullOrEmpty(item)) return null;
            foreach (Style style in All)
                foreach (string mark in style.Marks)
                    if (item.IndexOf(mark, StringComparison.OrdinalIgnoreCase) >= 0) return style;
            return null;
        }

        /// <summary>Whether an item is worth reporting: its name suggests a style, or the configuration chose for it.</summary>
        public static bool Candidate(string item)
        {
            return Automatic(item) != null || (!string.IsNullOrEmpty(item) && ItemPhysics.Choice(item) != null);
        }

        /// <summary>The style an item is planned with: the configuration's choice, else its automatic one; null when off.</summary>
        public static Style For(string item)
        {
            string choice = string.IsNullOrEmpty(item) ? null : ItemPhysics.Choice(item);
            if (choice == "off") return null;
            if (choice == null) return Automatic(item);
            if (choice == Fixed) return Automatic(item) ?? Static;
            return Named(choice);
        }
    }
}
