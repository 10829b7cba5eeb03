/*
 * Describes one cell of a date carousel, holding a day, month or year value or a spacer. The
 * scroller reads the cell identifier and size, and GetLocalisation turns the value into display
 * text.
 */
using GARRAREX.Utils;
using Brivator;
using DG.Tweening;
using System;
using UnityEngine;

namespace GARRAREX.UI.Components
{
    public class ScrollEntry : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        public enum DateType
        {
            Day,
            Month,
            Year,
            Spacing
        }

        public int Value { get; }
        public DateType Type { get; }
        public TextAlignment Alignment { get; }
        private bool LocaFull { get; }
        const string CellId = "CarouselData";

        #region Shared Data

        /// <summary>
        /// Indexed by Value from 0 for January to 11 for December. The English names serve as
        /// localisation keys.
        /// </summary>
        static readonly string[] ShortMonth = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        static readonly string[] FullMonth = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

        #endregion

        #region iSingleCellInformation Methods

        public string CellIdentifier { get; set; }
        public float CellSize { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Every entry shares the same cell identifier. The integer cell size is stored as a float
        /// for the scroller.
        /// </summary>
        public ScrollEntry(int value, DateType dateType, TextAlignment alignment = TextAlignment.Center, bool locaFull = true, int cellSize = 100)
        {
            Value = value;
            Type = dateType;
            Alignment = alignment;
            LocaFull = locaFull;
            CellIdentifier = CellId;
            CellSize = cellSize;
        }

        #endregion

        #region Other Methods

        public string GetLocalisation()
        {
            switch (Type)
            {
                case DateType.Day:
                    // Days are zero-padded to two digits, so 7 becomes "07".
                    return Value.ToString("D2");

                case DateType.Month:
                    // Value must be a zero-based month index from 0 to 11, or the array lookup
                    // throws. LocaFull picks the key, so 2 gives "March" or "Mar".
                    return Localisation.GetText(LocaFull ? FullMonth[Value] : ShortMonth[Value]);

                case DateType.Year:
                    return Value.ToString();

                // Spacing entries, and any other type, show no text.
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
