using System;
using System.Collections.Generic;

namespace GARRAREX
{
    /// <summary>Orders external shop items by colour name (the attribute, else the item's own), ordinal.</summary>
    public class NativeEComColourComparer : IComparer<NativeEComShopItem?>
    {
        public int Compare(NativeEComShopItem? x, NativeEComShopItem? y)
        {
            return string.CompareOrdinal(Colour(x), Colour(y));
        }

        private static string Colour(NativeEComShopItem? item)
        {
            return item.HasValue ? item.Value.Attributes.ActualColor ?? item.Value.Colour : null;
        }
    }

    /// <summary>
    /// Orders external shop items by clothing size: the usual letter sizes from smallest to largest,
    /// then numeric sizes by value, then any other size by name.
    /// </summary>
    public class NativeEComSizeComparer : IComparer<NativeEComShopItem?>
    {
        private static readonly List<string> s_LetterSizes = new List<string> { "XXS", "XS", "S", "M", "L", "XL", "XXL", "XXXL" };

        public int Compare(NativeEComShopItem? x, NativeEComShopItem? y)
        {
            string sizeX = Size(x);
            string sizeY = Size(y);
            int rankX = Rank(sizeX, out double numberX);
            int rankY = Rank(sizeY, out double numberY);
            if (rankX != rankY)
            {
                return rankX.CompareTo(rankY);
            }

            if (rankX == s_LetterSizes.Count)
            {
                return numberX.CompareTo(numberY);
            }

            return string.CompareOrdinal(sizeX, sizeY);
        }

        private static string Size(NativeEComShopItem? item)
        {
            return item.HasValue ? item.Value.Attributes.ClothingSize ?? item.Value.Size : null;
        }

        /// <summary>A letter size's place, the letter sizes' count for a number, one past that for any other.</summary>
        private static int Rank(string size, out double number)
        {
            number = 0;
            if (string.IsNullOrEmpty(size))
            {
                return s_LetterSizes.Count + 1;
            }

            int index = s_LetterSizes.IndexOf(size.Trim().ToUpperInvariant());
            if (index >= 0)
            {
                return index;
            }

            return double.TryParse(size, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? s_LetterSizes.Count : s_LetterSizes.Count + 1;
        }
    }
}
