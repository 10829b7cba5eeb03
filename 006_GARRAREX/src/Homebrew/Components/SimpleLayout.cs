/*
 * Lays out the RectTransform children of this object along one axis, using per-child sizing data
 * matched to the children by index. SetupHomebrewData copies a SimpleLayoutConfig in and must run
 * first; until then the data list is null, so AddChildData throws and CalculateLayout returns
 * without changing anything. CalculateLayout turns each child's fixed, percentage and grow sizes
 * into fractions of the parent's length, fits the spacing and trims any overflow. It then writes
 * anchor ranges for StretchAll, or point anchors with explicit sizes for any other preset.
 * Vertical layouts walk the data in reverse, so the first child ends up topmost.
 */
using Homebrew.Core;
using GARRAREX.UI.Experimental;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Homebrew.Components
{
    /// <summary>
    /// A very simple layout class for a certain setup of ui elements
    /// </summary>
    [System.Serializable]
    public class SimpleLayout : MonoBehaviour
    {
        #region Fields / Properties (6)

        /// <summary>
        /// Overwritten by SetupHomebrewData. StretchAll sizes children through anchor ranges; any
        /// other preset places them at a point anchor with explicit sizes.
        /// </summary>
        [SerializeField]
        private AnchorPresets _alignment = AnchorPresets.StretchAll;
        /// <summary>
        /// Requested gap between neighbours, in the parent's units. CalculateLayout may shrink it
        /// so that the gaps fit in the space the fixed sizes leave.
        /// </summary>
        [SerializeField]
        private float _spacing;
        [SerializeField]
        private GARRAREXLayoutGroup.eLayoutType _layoutType = GARRAREXLayoutGroup.eLayoutType.Horizontal;
        /// <summary>
        /// Chooses the axis children are laid along and whether the width or height fields of the
        /// data are read.
        /// </summary>
        public GARRAREXLayoutGroup.eLayoutType LayoutType
        {
            get { return _layoutType; }
            private set { _layoutType = value; }
        }

        /// <summary>
        /// Fetched on the first CalculateLayout and reused on every later call.
        /// </summary>
        private RectTransform _cachedTrans = null;
        /// <summary>
        /// Rebuilt on every CalculateLayout from the current direct children, so it reflects
        /// children added or removed since the last call.
        /// </summary>
        private List<RectTransform> _childTrans = null;
        /// <summary>
        /// Paired with _childTrans by index. Layout writes aspect-ratio sizes and default grow
        /// weights back into these entries.
        /// </summary>
        private List<HomebrewObjectData> _childObjectData = null;

        #endregion Fields / Properties


        #region Methods (5) 

        /// <summary>
        /// Drops both lists; until SetupHomebrewData runs again, CalculateLayout returns early and
        /// AddChildData throws. Unity also calls a method with this name in the editor when the
        /// component is added or reset.
        /// </summary>
        public void Reset()
        {
            _childTrans = null;
            _childObjectData = null;
        }

        /// <summary>
        /// Appends data for one more child. CalculateLayout does nothing until the number of
        /// RectTransform children matches the data count again.
        /// </summary>
        public void AddChildData(HomebrewObjectData objectData)
        {
            _childObjectData.Add(objectData);
        }

        /// <summary>
        /// Removes only the first matching entry; an entry that is not present leaves the list
        /// unchanged.
        /// </summary>
        public void RemoveChildData(HomebrewObjectData objectData)
        {
            if (_childObjectData.Contains(objectData))
            {
                _childObjectData.Remove(objectData);
            }

        }

        /// <summary>
        /// Setup with a data config
        /// </summary>
        public void SetupHomebrewData(SimpleLayoutConfig config)
        {
            LayoutType = config.LayoutType;
            _spacing = config.Spacing;

            _alignment = config.Alignment;

            // A new list is built, so adding or removing entries here leaves the config's own list
            // unchanged.
            _childObjectData = new List<HomebrewObjectData>();
            foreach (HomebrewObjectData childData in config.ChildObjectData)
            {
                _childObjectData.Add(childData);
            }
        }

        /// <summary>
        /// elementController is only read for children with UseReferencedFixedSize, and it must be
        /// non-null when any such child has a fixed size.
        /// </summary>
        public void CalculateLayout(ElementController elementController = null)
        {
            // Get the trans
            if (_cachedTrans == null)
            {
                _cachedTrans = GetComponent<RectTransform>();
            }

            // Collect the child transforms
            _childTrans = new List<RectTransform>();
            // Enumerating a Transform yields its direct children in sibling order; children
            // without a RectTransform are not counted.
            foreach (Transform childTransform in transform)
            {
                RectTransform childRect = childTransform.GetComponent<RectTransform>();
                if (childRect != null)
                {
                    _childTrans.Add(childRect);
                }
            }


            // Data entry i describes the i-th RectTransform child, so any count mismatch skips the
            // whole layout rather than pairing data with the wrong child.
            if ((_childObjectData == null) ||
                (_childTrans.Count != _childObjectData.Count))
            {
                return; // Masks etc will mess stuff up
            }

            // Calculate the SET and PERCENTAGE sizes
            // Keep track of the percentage widths, that we can calculate the grow percentages from it
            // The set values should always have priority over the percentage ones

            // Set element variables
            float parentWidth = LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? _cachedTrans.rect.size.x : _cachedTrans.rect.size.y;
            // Sum of the percentage sizes as a fraction, so a value of 50 adds 0.5.
            float occupiedPercent = 0.0f;   // Total occupied percent (Percentage sized)
            // Sum of the grow weights, used later to split the space left for grow children.
            float totalPercentageSize = 0.0f;   // Total percent to use for everything
            // Starts at the full length and loses each fixed child's share; a fixed size of 200 in
            // an 800 parent leaves 0.75.
            float remainingPercentage = 1.0f - 0.0f;    // Column sizes combined // Set to full width, then we remove percentages
            // Each child's share of the parent length, indexed by data index rather than by
            // placement order.
            float[] currTotalSize = new float[_childObjectData.Count];

            // This first pass only gathers totals; the shares themselves are set in the second
            // pass, once the free space is known.
            for (int i = 0; i < _childObjectData.Count; i++)
            {
                int idx = i;
                if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Vertical)
                {
                    // Reverses the order for vertical layouts: with 3 children, i values 0, 1 and
                    // 2 visit data entries 2, 1 and 0.
                    idx = Mathf.Abs(i - (_childTrans.Count - 1));
                }

                float fixedVal = LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? _childObjectData[idx].FixedWidth : _childObjectData[idx].FixedHeight;
                // Only fixed width for the minute
                if (fixedVal == 0.0f)
                {
                    // Check if we have an aspect ratio element
                    foreach (var homebrewElem in _childObjectData[idx].Elements)
                    {
                        // This is an exact type match, so subclasses of the aspect element are not
                        // recognised.
                        if (homebrewElem.GetType() == typeof(Elements.SimpleAspectRatioElement))
                        {
                            // We have an aspect ratio, we are allowed to fix the width
                            var aspectElem = homebrewElem as Elements.SimpleAspectRatioElement;
                            if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal &&
                                aspectElem.m_AspectMode == AspectRatioFitter.AspectMode.HeightControlsWidth)
                            {
                                // A height of 50 and a ratio of 1.5 give a fixed width of 75. The
                                // value is stored, truncated, in FixedWidth, so the second pass
                                // treats the child as fixed and later calls keep that value
                                // instead of deriving it again.
                                fixedVal = _childTrans[idx].rect.height * aspectElem.m_AspectRatio;
                                _childObjectData[idx].FixedWidth = (int)fixedVal;
                            }
                            else if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Vertical &&
                                    aspectElem.m_AspectMode == AspectRatioFitter.AspectMode.WidthControlsHeight)
                            {
                                // A zero ratio yields 0, which leaves the child unfixed instead of
                                // dividing by zero.
                                fixedVal = aspectElem.m_AspectRatio == 0 ? 0 : _childTrans[idx].rect.width / aspectElem.m_AspectRatio;
                                _childObjectData[idx].FixedHeight = (int)fixedVal;
                            }
                        }
                    }
                }
                if (fixedVal > 0.0f)
                {
                    // Make sure we convert it over
                    if (_childObjectData[idx].UseReferencedFixedSize)
                    {
                        // Replaces fixedVal with the size scaled from the reference resolution to
                        // the current root size.
                        CalculateReferencedFixedVal(out fixedVal, fixedVal, elementController);
                    }

                    remainingPercentage -= fixedVal / parentWidth;
                }
                float percentageVal = LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? _childObjectData[idx].PercentageWidth : _childObjectData[idx].PercentageHeight;
                if (percentageVal > 0.0f)
                {
                    // Percentages are read on a 0 to 100 scale.
                    occupiedPercent += percentageVal / 100.0f;
                }

                float growPercent = LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? _childObjectData[idx].GrowWidth : _childObjectData[idx].GrowHeight;
                // A child with no fixed, percentage or grow size gets a grow weight of 1. The
                // weight is written back so the second pass and later calls see it.
                if ((growPercent == 0.0f) &&
                    (fixedVal == 0.0f) &&
                    percentageVal == 0.0f)
                {
                    growPercent = 1.0f;
                    if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal)
                    {
                        _childObjectData[idx].GrowWidth = growPercent;
                    }
                    else
                    {
                        _childObjectData[idx].GrowHeight = growPercent;
                    }
                }
                if (growPercent > 0.0f)
                {
                    totalPercentageSize += growPercent;
                }
            }

            // Space left for grow children: 0.75 left after fixed sizes, minus 0.25 of
            // percentages, leaves 0.5. A negative value means the percentages alone overflow.
            float remainingForGrow = remainingPercentage - occupiedPercent; // Amount available for the grows
            // Total of all shares, with spacing added later, then compared with 1.
            float relPercentage = 0.0f;
            float fixedPercentage = 0.0f;
            // Counts the fixed children so the overflow trim can leave them out.
            int fixedCounter = 0;
            for (int i = 0; i < _childObjectData.Count; i++)
            {
                int idx = i;
                if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Vertical)
                {
                    idx = Mathf.Abs(i - (_childTrans.Count - 1));
                }

                // Read again from the data, so sizes derived from an aspect ratio in the first
                // pass count as fixed here.
                float fixedVal = LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? _childObjectData[idx].FixedWidth : _childObjectData[idx].FixedHeight;
                if (fixedVal > 0.0f)
                {
                    // Make sure we convert it over
                    if (_childObjectData[idx].UseReferencedFixedSize)
                    {
                        CalculateReferencedFixedVal(out fixedVal, fixedVal, elementController);
                    }

                    currTotalSize[idx] = fixedVal / parentWidth;
                    fixedCounter++;

                    fixedPercentage += currTotalSize[idx];
                }

                float percentageVal = LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? _childObjectData[idx].PercentageWidth : _childObjectData[idx].PercentageHeight;
                if ((percentageVal) > 0.0f)
                {
                    if (remainingForGrow < 0.0f)
                    {
                        // Overflowing percentages are scaled to share what the fixed sizes leave.
                        // With 0.6 left and two 50% children, each gets 0.6 / 1.0 * 0.5 = 0.3.
                        currTotalSize[idx] = (remainingPercentage / occupiedPercent) * (percentageVal / 100.0f);
                    }
                    else
                    {
                        currTotalSize[idx] = (percentageVal / 100.0f);
                    }
                }

                float growPercent = LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? _childObjectData[idx].GrowWidth : _childObjectData[idx].GrowHeight;
                // Grow weights split the leftover space proportionally: 0.5 left with weights 1
                // and 3 gives 0.125 and 0.375. With no room left, a grow child keeps any share set
                // above, otherwise 0. Each rule overwrites currTotalSize, so a child with several
                // sizes keeps the last rule that applies: grow over percentage over fixed.
                if (growPercent > 0.0f &&
                    remainingForGrow > 0.0f)
                {
                    currTotalSize[idx] = (remainingForGrow / totalPercentageSize) * growPercent;

                }

                relPercentage += currTotalSize[idx];
            }

            // Check how much spacing we will need, and make adjustments
            float totalSpacing = 0.0f;
            // Pixels not taken by fixed children; an 800 parent with 0.25 fixed leaves 600.
            float spaceAvail = (1.0f - fixedPercentage) * parentWidth;    // Amount left after setting up our fixed sizes
            if (spaceAvail > 0.0f)
            {
                // Caps each gap so the gaps alone cannot exceed that space: 600 across 5 children
                // (4 gaps) allows at most 150 each. With one child the division gives infinity, so
                // _spacing is kept, but it is then multiplied by zero gaps.
                totalSpacing = Mathf.Min(_spacing, spaceAvail / (_childTrans.Count - 1));
            }
            // Adds all the gaps to the total as a fraction of the parent length.
            relPercentage += ((totalSpacing / parentWidth) * (_childTrans.Count - 1));

            // Make sure our relative percentage is exactly 1, remove fixed from the equation, because it's there already, we don't want to reduce it
            float adjustmentPercent = (relPercentage - 1) / (_childTrans.Count - fixedCounter);
            if (adjustmentPercent > 0.0f)
            {
                // We have too many child transforms, recalculate
                for (int i = 0; i < _childObjectData.Count; i++)
                {
                    // Indexes the data directly, which matches how currTotalSize is indexed. The
                    // FixedWidth and FixedHeight checks also cover sizes derived from aspect
                    // ratios.
                    if (((LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal && _childObjectData[i].FixedWidth == 0.0f)) ||
                         (LayoutType == GARRAREXLayoutGroup.eLayoutType.Vertical && _childObjectData[i].FixedHeight == 0.0f))
                    {
                        currTotalSize[i] -= adjustmentPercent;    // Subtract it, we don't want to affect set sizes        
                    }

                }

                relPercentage = 1.0f;    // The adjustments should fix that for us
            }

            // If we are using stretch, calculate the amount we are gonna need and offset
            float padding = 0.0f;
            if (_alignment == AnchorPresets.StretchAll)
            {
                // Splits the unused fraction into one padding per child: 0.8 used by 4 children
                // gives 0.05 each. Half a padding goes before the first child and a full one after
                // each child, which leaves half at the end, so the run is centred.
                padding = (parentWidth * (1.0f - relPercentage) / _childTrans.Count) / parentWidth;
            }


            // From here it is completely controlled by the percentage value we calculated
            Vector2 startVal = ConvertAnchor(_alignment);  // Set up the alignment anchor
            if (_alignment != AnchorPresets.StretchAll)
            {
                // We are gonna assume that the size is equal

                // Calculate the initial start offsets
                if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Vertical)
                {
                    startVal.x = 0.0f;
                    if (_alignment != AnchorPresets.StretchAll)
                    {
                        // Offsets the run so it ends flush with the aligned edge. With a total of
                        // 0.6, upper alignment starts at 0.4, middle at 0.2 and lower at 0.
                        startVal.y -= (relPercentage * startVal.y);
                    }
                    else
                    {
                        startVal.y -= padding / 2.0f;
                    }
                }
                else if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal)
                {
                    startVal.y = 0.0f;
                    if (_alignment != AnchorPresets.StretchAll)
                    {
                        // Same offset on x. With a total of 0.6, left starts at 0, centre at 0.2
                        // and right at 0.4, so the run ends at 1.
                        startVal.x -= (relPercentage * startVal.x);
                    }
                    else
                    {
                        startVal.x -= padding / 2.0f;
                    }
                }


            }
            else
            {
                // Stretch starts half a padding in along the main axis, and at 0 on the cross
                // axis.
                startVal = new Vector2((LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? (padding / 2.0f) : 0.0f), (LayoutType == GARRAREXLayoutGroup.eLayoutType.Vertical ? (padding / 2.0f) : 0.0f));
            }

            for (int i = 0; i < _childTrans.Count; i++)
            {
                int idx = i;
                if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Vertical)
                {
                    idx = Mathf.Abs(i - (_childTrans.Count - 1));
                }

                // The cross axis runs to 1, and its start is 0, so a stretched child fills the
                // full cross length.
                Vector2 endVal = Vector2.one;  // End Position

                if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal)
                {
                    endVal.x = startVal.x + currTotalSize[idx];
                }
                else
                {
                    endVal.y = startVal.y + currTotalSize[idx];
                }

                if (_alignment == AnchorPresets.StretchAll)
                {
                    // The anchors alone define the slot here; size and offsets are left unchanged.
                    _childTrans[idx].anchorMin = startVal;
                    _childTrans[idx].anchorMax = endVal;
                }
                else
                {
                    Vector2 rectSize = _cachedTrans.rect.size;
                    // The cross-axis size defaults to the parent's full size unless the child's
                    // data sets one.
                    float width = rectSize.x, height = rectSize.y;
                    // Otherwise convert to fixed values... Thanks Unity

                    if (LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal)
                    {
                        // Main-axis pixels from the share: 0.25 of an 800-wide parent gives 200.
                        width = _cachedTrans.rect.size.x * currTotalSize[idx];
                        // Calculate the size of the element, check if we have a set height
                        if (_childObjectData[idx].FixedHeight != 0.0f)
                        {
                            height = _childObjectData[idx].FixedHeight;
                        }
                        else if (_childObjectData[idx].PercentageHeight != 0.0f)
                        {
                            // A percentage of the parent's cross length: 50 of 300 gives 150.
                            height = (_cachedTrans.rect.size.y / 100.0f) * _childObjectData[idx].PercentageHeight;
                        }
                    }
                    else
                    {
                        height = _cachedTrans.rect.size.y * currTotalSize[idx];
                        if (_childObjectData[idx].FixedWidth != 0.0f)
                        {
                            width = _childObjectData[idx].FixedWidth;
                        }
                        else if (_childObjectData[idx].PercentageWidth != 0.0f)
                        {
                            width = (_cachedTrans.rect.size.x / 100.0f) * _childObjectData[idx].PercentageWidth;
                        }
                    }


                    Vector2 alignment = ConvertAnchor(_alignment);
                    // A point inside the child's slot at the alignment fraction: the slot start
                    // for left or bottom, its middle for centre, and its end for right or top.
                    Vector2 modVector = new Vector2(startVal.x + (endVal.x - startVal.x) * alignment.x, startVal.y + (endVal.y - startVal.y) * alignment.y);

                    // Adjust the end point, convert it towards the correct alignment rules
                    // Set it to the alignment
                    if (_alignment == AnchorPresets.UpperLeft ||
                        _alignment == AnchorPresets.UpperCenter ||
                        _alignment == AnchorPresets.UpperRight)
                    {
                        // For upper alignments the point moves down by half the element's height,
                        // in anchor units; lower alignments move it up by the same amount.
                        modVector.y -= ((height / 2.0f) / _cachedTrans.rect.size.y);
                    }
                    else if (_alignment == AnchorPresets.LowerLeft ||
                            _alignment == AnchorPresets.LowerCenter ||
                            _alignment == AnchorPresets.LowerRight)
                    {
                        modVector.y += ((height / 2.0f) / _cachedTrans.rect.size.y);
                    }

                    // CHECK LEFT
                    if (_alignment == AnchorPresets.LowerLeft ||
                        _alignment == AnchorPresets.MiddleLeft ||
                        _alignment == AnchorPresets.UpperLeft)
                    {
                        // Left alignments move the point half the width to the right; right
                        // alignments move it half the width to the left.
                        modVector.x += (width / 2.0f) / _cachedTrans.rect.size.x;
                    }
                    else if (_alignment == AnchorPresets.LowerRight ||
                            _alignment == AnchorPresets.MiddleRight ||
                            _alignment == AnchorPresets.UpperRight)
                    {
                        modVector.x -= (width / 2.0f) / _cachedTrans.rect.size.x;
                    }


                    // Equal min and max anchors make a point anchor, so SetSizeWithCurrentAnchors
                    // sets the size directly.
                    _childTrans[idx].anchorMin = modVector;  // Set the anchors
                    _childTrans[idx].anchorMax = modVector;
                    _childTrans[idx].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    _childTrans[idx].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                }

                // Update the start values, and we will take spacing into account now
                startVal = new Vector2((LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? (endVal.x + (padding + (totalSpacing / parentWidth))) : 0.0f), (LayoutType == GARRAREXLayoutGroup.eLayoutType.Vertical ? (endVal.y + (padding + (totalSpacing / parentWidth))) : 0.0f));
            }
        }

        /// <summary>
        /// Will calculate the exact width to maintain referenced width scaling
        /// </summary>
        private void CalculateReferencedFixedVal(out float refVal, float startFixedVal, ElementController elementController)
        {
            // Reference resolution that fixed sizes are given against.
            Vector2 referencedSize = new Vector2(1920.0f, 1024.0f); // Default to our base resolution
            float percentageOfWidth = startFixedVal / (LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? referencedSize.x : referencedSize.y);

            float currentRootWidth = LayoutType == GARRAREXLayoutGroup.eLayoutType.Horizontal ? elementController.ReferencedRootSize.x : elementController.ReferencedRootSize.y;
            // Keeps the same fraction of the current root size: a horizontal fixed size of 192 is
            // 0.1 of 1920, so a root 1280 wide gives 128.
            refVal = currentRootWidth * percentageOfWidth;
        }

        /// <summary>
        /// Maps a preset to a normalised point. StretchAll maps to the upper left (0, 1), and any
        /// preset not listed keeps 0.5 on that axis.
        /// </summary>
        private Vector2 ConvertAnchor(AnchorPresets anchor)
        {
            Vector2 retVec = new Vector2(0.5f, 0.5f);
            switch (anchor)
            {
                case AnchorPresets.UpperLeft:
                case AnchorPresets.MiddleLeft:
                case AnchorPresets.LowerLeft:
                case AnchorPresets.StretchAll:
                    retVec.x = 0.0f;
                    break;
                case AnchorPresets.UpperCenter:
                case AnchorPresets.MiddleCenter:
                case AnchorPresets.LowerCenter:
                    break;
                case AnchorPresets.UpperRight:
                case AnchorPresets.MiddleRight:
                case AnchorPresets.LowerRight:
                    retVec.x = 1.0f;
                    break;
            }

            switch (anchor)
            {
                case AnchorPresets.UpperLeft:
                case AnchorPresets.UpperCenter:
                case AnchorPresets.UpperRight:
                case AnchorPresets.StretchAll:
                    retVec.y = 1.0f;
                    break;
                case AnchorPresets.MiddleLeft:
                case AnchorPresets.MiddleCenter:
                case AnchorPresets.MiddleRight:
                    break;
                case AnchorPresets.LowerLeft:
                case AnchorPresets.LowerCenter:
                case AnchorPresets.LowerRight:
                    retVec.y = 0.0f;
                    break;
            }

            return retVec;
        }

        /// <summary>
        /// Returns the pivot with the same name for each of the nine point presets; anything else,
        /// StretchAll included, gives MiddleCenter.
        /// </summary>
        private PivotPresets ConvertPivotFromAnchor(AnchorPresets anchor)
        {
            PivotPresets resVal = PivotPresets.MiddleCenter;
            switch (anchor)
            {
                case AnchorPresets.LowerLeft:
                    resVal = PivotPresets.LowerLeft;
                    break;
                case AnchorPresets.LowerCenter:
                    resVal = PivotPresets.LowerCenter;
                    break;
                case AnchorPresets.LowerRight:
                    resVal = PivotPresets.LowerRight;
                    break;

                case AnchorPresets.MiddleLeft:
                    resVal = PivotPresets.MiddleLeft;
                    break;
                case AnchorPresets.MiddleCenter:
                    resVal = PivotPresets.MiddleCenter;
                    break;
                case AnchorPresets.MiddleRight:
                    resVal = PivotPresets.MiddleRight;
                    break;

                case AnchorPresets.UpperLeft:
                    resVal = PivotPresets.UpperLeft;
                    break;
                case AnchorPresets.UpperCenter:
                    resVal = PivotPresets.UpperCenter;
                    break;
                case AnchorPresets.UpperRight:
                    resVal = PivotPresets.UpperRight;
                    break;
                default:
                    resVal = PivotPresets.MiddleCenter;
                    break;
            }
            return resVal;
        }

        #endregion Methods 
    }
}
