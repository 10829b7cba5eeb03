/*
 * Presents a date picker made of three snapping scrollers for day, month and year, and keeps
 * CurrentDate in step with whichever scroller last snapped. Awake orders the columns, sizes cells
 * from the layout height, wires each scroller's cell and snap callbacks, and fills the entry
 * lists. It then seeds CurrentDate ten years before server time and positions the scrollers one
 * frame later. Each snap handler rebuilds CurrentDate from the snapped index, clamps the day when
 * the month length changes, reloads the day column if needed and raises OnDateSelected. Indices
 * are shifted by SelectionOffset so the selected value sits in the middle visible row rather than
 * the top one.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GARRAREX.UI.Components
{
    public class GARRAREXDateCarousel : MonoBehaviour
    {
        private enum DateType
        {
            DayMonthYear = 0,
            MonthDayYear = 1,
            YearMonthDay = 2
        }

        /// <summary>
        /// Years listed before the server year; with the current year included, the year column
        /// holds TotalYears + 1 real entries.
        /// </summary>
        private const int TotalYears = 100;

        #region Private variables
        
        [Header("Scrollers")]
        [SerializeField]
        private GARRAREXEnhancedScroller DayScroller;
        [SerializeField]
        private GARRAREXEnhancedScroller MonthScroller;
        [SerializeField]
        private GARRAREXEnhancedScroller YearScroller;
        [SerializeField]
        private RectTransform LayoutRectTransform;

        [Header("List of Snap Scroller")]
        [SerializeField]
        private List<ScrollerSnap> SnapScrollerList;

        [Header("Display Setup")]
        [SerializeField]
        [Range(1, 7)]
        private int DisplayCount = 3;
        [SerializeField]
        private bool DisplayMonthInFull = true;
        [SerializeField]
        private DateType DisplayType;
        [SerializeField]
        private bool EnableAudio = true;
        #endregion

        #region Properties
        
        /// <summary>
        /// True until the first full positioning pass finishes; it is passed to every cell's Init,
        /// and SetSelectionDate sets it back to true.
        /// </summary>
        private bool FirstTime { get; set; } = true;
        /// <summary>
        /// Cleared only while ScrollerUpdateDays reloads the day column, and passed as the update
        /// flag to day cells.
        /// </summary>
        private bool UpdateCell { get; set; } = true;
        private int CellSize { get; set; } = 100;
        /// <summary>
        /// Rows between the top visible row and the middle selection row; data indices reported by
        /// the scrollers are shifted by it. Example: DisplayCount 5 gives 2.
        /// </summary>
        private int SelectionOffset { get; set; } = 1;
        private List<ScrollEntry> DayData { get; } = new List<ScrollEntry>(capacity: 31);
        private List<ScrollEntry> MonthData { get; } = new List<ScrollEntry>(capacity: 12);
        /// <summary>
        /// After generation, holds SelectionOffset spacing entries at each end around the real
        /// years, so the first and last year can reach the middle row.
        /// </summary>
        private List<ScrollEntry> YearData { get; } = new List<ScrollEntry>(capacity: TotalYears);
        public DateTime CurrentDate { get; private set; }
        private TextAlignment MonthAlignment {get; set; }
        #endregion
        
        /// <summary>
        /// Raised with the new CurrentDate after each snap and after SetSelectionDate.
        /// </summary>
        public Action<DateTime> OnDateSelected;
        
        public void Awake()
        {
            SetupDisplay();
            ScrollerSetupDelegates();
            ScrollerGenerateData();
            // Runs after ScrollerGenerateData, which reads server time separately to fix the year
            // range.
            CurrentDate = WebServices.ServerTime.AddYears(-10);
            // Fire-and-forget: positioning waits a frame, so when Awake returns FirstTime is still
            // true and the scrollers have not jumped yet.
            ScrollerUpdateData().Forget();
        }

        public bool IsScrolling()
        {
            return DayScroller.EnhancedScrollerComponent.IsScrolling ||
                   MonthScroller.EnhancedScrollerComponent.IsScrolling ||
                   YearScroller.EnhancedScrollerComponent.IsScrolling;
        }

        public void StopMovement()
        {
            // Snaps only the columns still in motion, so each one settles on a cell instead of
            // drifting.
            if (DayScroller.EnhancedScrollerComponent.IsScrolling)
                DayScroller.EnhancedScrollerComponent.Snap();
            if (MonthScroller.EnhancedScrollerComponent.IsScrolling)
                MonthScroller.EnhancedScrollerComponent.Snap();
            if (YearScroller.EnhancedScrollerComponent.IsScrolling)
                YearScroller.EnhancedScrollerComponent.Snap();
        }
        
        public void SetSelectionDate(DateTime selectedDate)
        {
            // FirstTime is restored so the cells drawn during the delayed reload receive the same
            // flag as at start-up.
            FirstTime = true;
            CurrentDate = selectedDate;
            ScrollerUpdateData().Forget();
            // The event fires now, a frame before the scrollers are repositioned.
            OnDateSelected.AttemptInvoke(CurrentDate);
        }
        
        private void SetupDisplay()
        {
            // Sibling order sets the column order; only the two outer columns are moved, and the
            // remaining one is left between them.
            switch (DisplayType)
            {
                case DateType.DayMonthYear:
                    DayScroller.transform.SetAsFirstSibling();
                    YearScroller.transform.SetAsLastSibling();
                    MonthAlignment = TextAlignment.Left;
                    break;
                case DateType.MonthDayYear:
                    MonthScroller.transform.SetAsFirstSibling();
                    YearScroller.transform.SetAsLastSibling();
                    MonthAlignment =  TextAlignment.Center;
                    break;
                case DateType.YearMonthDay:
                    YearScroller.transform.SetAsFirstSibling();
                    DayScroller.transform.SetAsLastSibling();
                    MonthAlignment = TextAlignment.Left;
                    break;
                default:
                    // Any DateType value outside the three named ones stops setup with an
                    // exception.
                    throw new ArgumentOutOfRangeException();
            }

            if (DisplayCount % 2 == 0) DisplayCount++;
            // Cells share the layout height evenly, truncated to whole units; e.g. a height of 320
            // with 3 rows gives 106.
            CellSize = (int) (LayoutRectTransform.rect.height / DisplayCount);
            // Rows above the middle: 3 gives 1, 5 gives 2, 7 gives 3, and a single row has no
            // offset.
            SelectionOffset = DisplayCount == 1 ? 0 : Mathf.RoundToInt((DisplayCount - 1) * 0.5f);

            // Half a row as a fraction of the viewport, e.g. 1/6 for 3 rows, used as each
            // scroller's snap watch offset.
            var offset = 1f / (DisplayCount * 2);
            DayScroller.EnhancedScrollerComponent.snapWatchOffset = offset;
            MonthScroller.EnhancedScrollerComponent.snapWatchOffset = offset;
            YearScroller.EnhancedScrollerComponent.snapWatchOffset = offset;

            foreach (var variable in SnapScrollerList)
            {
                variable.EnableAudio = EnableAudio;
                // Passes the reciprocal of the cell size, e.g. 0.01 for a cell size of 100.
                variable.CellSize = 1f / CellSize;
            }
        }
        private void ScrollerSetupDelegates()
        {
            // Each column gets its own cell filler and snap handler, assigned here before
            // ScrollerUpdateData first reloads them.
            DayScroller.CellHandling = DayCellHandling;
            DayScroller.EnhancedScrollerComponent.scrollerSnapped = DayScrollerSnapped;
            
            MonthScroller.CellHandling = MonthCellHandling;
            MonthScroller.EnhancedScrollerComponent.scrollerSnapped = MonthScrollerSnapped;
            
            YearScroller.CellHandling = YearCellHandling;
            YearScroller.EnhancedScrollerComponent.scrollerSnapped = YearScrollerSnapped;
        }

        private void ScrollerGenerateData()
        {
            // All 31 day entries are created once; the day scroller is reloaded with only the
            // current month's length, so the later entries go unused in shorter months.
            for (var i = 1; i <= 31; i++)
                DayData.Add(new ScrollEntry(i, ScrollEntry.DateType.Day, TextAlignment.Center, true, CellSize));
            
            // Month values are zero-based, 0 through 11.
            for (var i = 0; i < 12; i++) 
                MonthData.Add(new ScrollEntry(i, ScrollEntry.DateType.Month, MonthAlignment, DisplayMonthInFull, CellSize));
                
            // The year range is fixed at start-up: for a server year Y it runs from Y-100 up to Y
            // inclusive.
            var currentYear = WebServices.ServerTime.Year;
            for (var i = currentYear - TotalYears; i <= currentYear; i++) 
                YearData.Add(new ScrollEntry(i, ScrollEntry.DateType.Year, TextAlignment.Center, true, CellSize));
            
            // Pads both ends of the year list with SelectionOffset spacing entries of value -1;
            // the day and month lists get no padding, and their index math wraps round instead.
            for (var i = 0; i < SelectionOffset; i++)
            {
                YearData.Insert(0, new ScrollEntry(-1, ScrollEntry.DateType.Spacing, TextAlignment.Center, true, CellSize));
                YearData.Insert(YearData.Count, new ScrollEntry(-1, ScrollEntry.DateType.Spacing, TextAlignment.Center, true, CellSize));
            }
        }

        private async UniTaskVoid ScrollerUpdateData()
        {
            // Waits one Update frame, so the reloads and jumps below run in a later frame than the
            // caller.
            await UniTask.DelayFrame(1, PlayerLoopTiming.Update);
            
            var day = CurrentDate.Day;
            var month = CurrentDate.Month;
            var year = CurrentDate.Year;
            var daysInMonth = DateTime.DaysInMonth(year, month);
            // Each index targets the top visible row, SelectionOffset before the selected value,
            // and wraps round for day and month.
            var dayIndex = ConvertDayToIndex(day, daysInMonth);
            var monthIndex = ConvertMonthToIndex(month);
            var yearIndex = ConvertYearToIndex(year);
            
            // Days are reloaded with the month's length as the count, so only valid days show even
            // though DayData holds 31.
            UpdateScrollerData(DayData, DayScroller, daysInMonth, dayIndex);
            UpdateScrollerData(MonthData, MonthScroller, jumpToIndex: monthIndex);
            UpdateScrollerData(YearData, YearScroller, jumpToIndex: yearIndex);

            // Cleared only after all three reloads, so cells filled during this pass see FirstTime
            // true.
            FirstTime = false;
        }
        
        private void ScrollerUpdateDays()
        {
            var daysInMonth = DateTime.DaysInMonth(CurrentDate.Year, CurrentDate.Month);
            var dayIndex = ConvertDayToIndex(CurrentDate.Day, daysInMonth);
            // UpdateCell is false only around this reload, so day cells filled during it are
            // initialised with update false.
            UpdateCell = false;
            UpdateScrollerData(DayData, DayScroller, daysInMonth, dayIndex);
            UpdateCell = true;
            // Rebuilds the content layout at once and refreshes the visible cells, so the new day
            // count shows without waiting for the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(DayScroller.ScrollRect.content);
            DayScroller.EnhancedScrollerComponent.RefreshActiveCellViews();
        }
        
        private int ConvertDayToIndex(int day, int daysInMonth)
        {
            // With SelectionOffset 1, day 1 gives -1, which wraps to 30 in a 31-day month, putting
            // the last day above the middle row.
            var index = day - 1 - SelectionOffset;
            if (index < 0) index += daysInMonth;
            return index;
        }
        
        private int ConvertMonthToIndex(int month)
        {
            // With SelectionOffset 1, month 1 gives -1, which wraps to 11, the last month's row.
            var index = month - 1 - SelectionOffset;
            if (index < 0) index += 12;
            return index;
        }
        
        private int ConvertYearToIndex(int year)
        {
            // Linear search for the year entry. The returned top index is the year's position
            // minus SelectionOffset, which can land on padding so the year sits in the middle.
            // With offset 1 the earliest year sits at position 1 and returns 0. A year outside the
            // generated range also returns 0.
            for (var i = 0; i < YearData.Count; i++)
                if (YearData[i].Value == year)
                    return i - SelectionOffset;
            return 0;
        }
        
        private static void UpdateScrollerData(List<ScrollEntry> cellData, GARRAREXEnhancedScroller scroller, int count = -1, int jumpToIndex = -1)
        {
            // Null or empty lists leave the scroller untouched.
            if (cellData == null || cellData.Count == 0)
                return;

            var ScrollerData = GARRAREXAbstractScrollData.CastToInterface(cellData);

            // If the cast yields nothing, the scroller is emptied rather than left showing stale
            // cells.
            if (ScrollerData == null || ScrollerData.Count == 0)
            {
                scroller.Reload(0);
                return;
            }

            // The entries are handed to the scroll data component before Reload, which reads the
            // cell count through it.
            scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(ScrollerData);
            // A count of -1 means the whole list; only the day column passes a smaller count.
            scroller.Reload(count == -1 ? cellData.Count : count);

            // A jumpToIndex of -1 skips positioning; JumpToData also does nothing while the scroll
            // rect is disabled.
            if (jumpToIndex >= 0)
                scroller.JumpToData(jumpToIndex);
        }

        private static void CellHandling(EnhancedScrollerCellView cell, ScrollEntry entry, EnhancedScroller scroller,
            bool firstTime, bool update = true)
        {
            // Cells that are not CarouselDate views are ignored.
            var CarouselEntry = cell as CarouselDate;
            if (CarouselEntry != null)
                CarouselEntry.Init(entry, scroller, firstTime, update);
        }

        private void DayScrollerSnapped(EnhancedScroller scroller, int cellIndex, int dataIndex)
        {
            var daysInMonth = DateTime.DaysInMonth(CurrentDate.Year, CurrentDate.Month);
            // Maps the top-row index to the middle row and wraps by the month length: with offset
            // 1 in a 30-day month, index 29 gives 0, which is day 1.
            var modularMath = Math.Max(0, (dataIndex + SelectionOffset) % daysInMonth);
            CurrentDate = new DateTime(CurrentDate.Year, CurrentDate.Month, DayData[modularMath].Value);
            OnDateSelected.AttemptInvoke(CurrentDate);
        }

        private void MonthScrollerSnapped(EnhancedScroller scroller, int cellIndex, int dataIndex)
        {
            // Index 11 with offset 1 gives 0; month is the one-based result, from 1 to 12.
            var modularMath = Math.Max(0, (dataIndex + SelectionOffset) % 12);
            var month = Math.Max(1, (modularMath+1) % 13);
            
            var lastDaysInMonth = DateTime.DaysInMonth(CurrentDate.Year, CurrentDate.Month);
            var daysInMonth = DateTime.DaysInMonth(CurrentDate.Year, month);
            // The day is clamped to the new month, so the 31st moved into a 30-day month becomes
            // the 30th.
            var day = Math.Min(CurrentDate.Day, daysInMonth);
            CurrentDate = new DateTime(CurrentDate.Year, month, day);
            
            // The day column is reloaded only when the month length changes, e.g. between a 31-day
            // and a 30-day month.
            if (lastDaysInMonth != daysInMonth)
                ScrollerUpdateDays();

            OnDateSelected.AttemptInvoke(CurrentDate);
        }

        private void YearScrollerSnapped(EnhancedScroller scroller, int cellIndex, int dataIndex)
        {
            // Accounting for modular selection count
            if (dataIndex + SelectionOffset >= YearData.Count)
                dataIndex = YearData.Count - SelectionOffset;
            else if (YearData[dataIndex + SelectionOffset].Type == ScrollEntry.DateType.Year)
                dataIndex += SelectionOffset;
            
            // Only the year changes, but month length can still differ through leap years: 29
            // February moved to a non-leap year becomes the 28th, and that change reloads the day
            // column.
            var lastDaysInMonth = DateTime.DaysInMonth(CurrentDate.Year, CurrentDate.Month);
            var daysInMonth = DateTime.DaysInMonth(YearData[dataIndex].Value, CurrentDate.Month);
            var day = Math.Min(CurrentDate.Day, DateTime.DaysInMonth(YearData[dataIndex].Value, CurrentDate.Month));
            CurrentDate = new DateTime(YearData[dataIndex].Value, CurrentDate.Month, day);
            
            if (lastDaysInMonth != daysInMonth)
                ScrollerUpdateDays();
            
            OnDateSelected.AttemptInvoke(CurrentDate);
        }

        /// <summary>
        /// Only day cells receive UpdateCell; month and year cells use the default update value of
        /// true.
        /// </summary>
        private void DayCellHandling(EnhancedScrollerCellView cell, int index) =>
            CellHandling(cell, DayData[index], DayScroller.EnhancedScrollerComponent, FirstTime, UpdateCell);

        private void MonthCellHandling(EnhancedScrollerCellView cell, int index) =>
            CellHandling(cell, MonthData[index], MonthScroller.EnhancedScrollerComponent, FirstTime);

        private void YearCellHandling(EnhancedScrollerCellView cell, int index) =>
            CellHandling(cell, YearData[index], YearScroller.EnhancedScrollerComponent, FirstTime);
    }
}
