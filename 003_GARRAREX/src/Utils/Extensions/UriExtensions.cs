using System;

namespace GARRAREX.Utils.Extensions
{
    public static class UriExtensions
    {
        [Flags]
        public enum eSegmentType
        {
            Scheme = 1,
            Host = 2,
            Path = 4,
            Query = 8,
            Fragment = 16
        }

        /// <summary>
        /// Puts lProtocol (such as "local://") in front of a text that has no "://" of its own.
        /// </summary>
        public static string CheckAddProtocol(this string lPath, string lProtocol)
        {
            if (lPath == null || lPath.Contains("://"))
            {
                return lPath;
            }
            return lProtocol + lPath;
        }

        /// <summary>
        /// The host as written in the original text, its case kept (Uri.Host lowers it).
        /// </summary>
        public static string OriginalHost(this Uri lUri)
        {
            string lRest = AfterScheme(lUri);
            int lEnd = lRest.IndexOfAny(new[] { '/', '?', '#' });
            return lEnd < 0 ? lRest : lRest.Substring(0, lEnd);
        }

        /// <summary>
        /// The original host and path ("Common/icon" for "local://Common/icon?x=1"), unescaped.
        /// </summary>
        public static string OriginalHostAndAbsolutePath(this Uri lUri)
        {
            string lRest = AfterScheme(lUri);
            int lEnd = lRest.IndexOfAny(new[] { '?', '#' });
            return Uri.UnescapeDataString(lEnd < 0 ? lRest : lRest.Substring(0, lEnd));
        }

        /// <summary>
        /// True when both are null, or each chosen segment of the original texts is the same.
        /// </summary>
        public static bool SegmentsEqual(Uri lA, Uri lB, eSegmentType lSegments)
        {
            if (lA == null || lB == null)
            {
                return lA == lB;
            }
            return ((lSegments & eSegmentType.Scheme) == 0 || string.Equals(lA.Scheme, lB.Scheme, StringComparison.OrdinalIgnoreCase))
                && ((lSegments & eSegmentType.Host) == 0 || OriginalHost(lA) == OriginalHost(lB))
                && ((lSegments & eSegmentType.Path) == 0 || Segment(lA, '/', "?#") == Segment(lB, '/', "?#"))
                && ((lSegments & eSegmentType.Query) == 0 || Segment(lA, '?', "#") == Segment(lB, '?', "#"))
                && ((lSegments & eSegmentType.Fragment) == 0 || Segment(lA, '#', "") == Segment(lB, '#', ""));
        }

        private static string AfterScheme(Uri lUri)
        {
            string lText = lUri.OriginalString;
            int lStart = lText.IndexOf("://", StringComparison.Ordinal);
            return lStart < 0 ? lText : lText.Substring(lStart + 3);
        }

        /// <summary>
        /// The part after the host that starts at lStart and runs to any of lEnds.
        /// </summary>
        private static string Segment(Uri lUri, char lStart, string lEnds)
        {
            string lRest = AfterScheme(lUri);
            int lHostEnd = lRest.IndexOfAny(new[] { '/', '?', '#' });
            if (lHostEnd < 0)
            {
                return string.Empty;
            }
            lRest = lRest.Substring(lHostEnd);
            int lFrom = lRest.IndexOf(lStart);
            if (lFrom < 0)
            {
                return string.Empty;
            }
            lRest = lRest.Substring(lFrom);
            int lTo = lEnds.Length == 0 ? -1 : lRest.IndexOfAny(lEnds.ToCharArray(), 1);
            return lTo < 0 ? lRest : lRest.Substring(0, lTo);
        }
    }
}
