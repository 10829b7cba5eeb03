/*
 * Turns a dictionary of layout settings into grid values and copies them onto a Unity
 * GridLayoutGroup. ParseData fills the fields from optional keys, SetConstraintCount can then
 * override the constraint from column and row counts, and SetupLayoutComponent writes the fields
 * onto the component along with the base class Padding and ChildAlignment. A change made after
 * SetupLayoutComponent does not reach a component already set up, so overrides must come before
 * it.
 */
using System;
using System.Collections.Generic;
using Homebrew.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Homebrew.Layouts
{
    public class GridLayout : LayoutGroup
    {
        /// <summary>
        /// Default used when "CellSize" is absent; the other fields start at zero or at the enum's
        /// zero member.
        /// </summary>
        private Vector2 _cellSize = new Vector2(100f, 100f);
        private Vector2 _spacing;
        private GridLayoutGroup.Constraint _constraint;
        private GridLayoutGroup.Axis _startAxis;
        private GridLayoutGroup.Corner _startCorner;
        private int _constraintCount;

        public GridLayout(Dictionary<string, object> layoutData) : base(layoutData)
        {
        }

        protected override void ParseData(Dictionary<string, object> layoutData)
        {
            base.ParseData(layoutData);
            // Each key is optional, and a missing key leaves its field unchanged. Vector data is
            // read by index, so the parsed result needs at least two entries.
            if (layoutData.ContainsKey("Spacing"))
            {
                var spacing = HelperFunctions.ParseVectorData(layoutData["Spacing"]);
                _spacing = new Vector2(spacing[0], spacing[1]);
            }

            if (layoutData.ContainsKey("ConstraintCount"))
            {
                // This is an unboxing cast: the stored object must be a boxed int, and any other
                // numeric type throws InvalidCastException.
                _constraintCount = (int) layoutData["ConstraintCount"];
            }

            if (layoutData.ContainsKey("CellSize"))
            {
                var cell = HelperFunctions.ParseVectorData(layoutData["CellSize"]);
                _cellSize = new Vector2(cell[0], cell[1]);
            }

            if (layoutData.ContainsKey("Constraint"))
            {
                // Enum.Parse matches member names case-sensitively and throws ArgumentException
                // for an unknown name.
                _constraint = (GridLayoutGroup.Constraint) Enum.Parse(typeof(GridLayoutGroup.Constraint), layoutData["Constraint"].ToString()) ;
            }

            if (layoutData.ContainsKey("Axis"))
            {
                _startAxis = (GridLayoutGroup.Axis) Enum.Parse(typeof(GridLayoutGroup.Axis), layoutData["Axis"].ToString());
            }
            
            if (layoutData.ContainsKey("Corner"))
            {
                _startCorner = (GridLayoutGroup.Corner) Enum.Parse(typeof(GridLayoutGroup.Corner), layoutData["Corner"].ToString());
            }
        }

        public bool IsHorizontal()
        {
            return _startAxis == GridLayoutGroup.Axis.Horizontal;
        }
        
        public void SetConstraintCount(int cols, int rows)
        {
            // The constraint follows the fill direction. With a horizontal start axis,
            // SetConstraintCount(4, 3) gives FixedColumnCount with 4; with a vertical one it gives
            // FixedRowCount with 3.
            if (IsHorizontal())
            {
                _constraintCount = cols;
                _constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            }
            else
            {
                _constraintCount = rows;
                _constraint = GridLayoutGroup.Constraint.FixedRowCount;
            }
        }
        
        public override object SetupLayoutComponent(object parentObject)
        {
            // Throws InvalidCastException when the object passed in is not a GridLayoutGroup.
            var layout = (GridLayoutGroup)parentObject;
            layout.padding = Padding;
            layout.childAlignment = ChildAlignment;
            
            layout.cellSize = _cellSize;
            layout.spacing = _spacing;
            
            layout.constraint = _constraint;
            layout.startAxis = _startAxis;
            layout.startCorner = _startCorner;
            layout.constraintCount = _constraintCount;

            return layout;
        }
    }
}
