/*
 * Splits a data address of the form "@bucket/path?query" into a bucket name, a path and a
 * collection of query pairs, all computed once in the constructor. A leading "@" is dropped from
 * the bucket. The text before the first slash becomes the bucket. Anything after a "?" in the rest
 * is parsed into name/value pairs and cut off the path.
 */
using System;
using System.Collections.Specialized;
using UnityEngine;

namespace Experimental
{
    public struct DataPath
    {
        public readonly string Bucket;
        public readonly string Path;
        public readonly NameValueCollection DataQuery;

        /// <summary>
        /// Without a slash the bucket comes out empty, so such an address is not valid.
        /// </summary>
        public bool IsValid => (!string.IsNullOrEmpty(Bucket) && !string.IsNullOrEmpty(Path));

        public DataPath(string lDataPath)
        {
            // IndexOf finds the first slash, so later slashes stay in Path;
            // "@ui/menu/title?lang=en" gives index 3, length 3 - 1 = 2, Bucket "ui" and Path
            // "menu/title?lang=en" before the query is cut off.
            var lastIndex = lDataPath.IndexOf('/');
            var length = lastIndex - (lDataPath.StartsWith("@", StringComparison.Ordinal) ? 1 : 0);
            // With no slash the index is -1 and the length goes negative, so clamping to zero
            // yields an empty Bucket, and Path then holds the whole string.
            length = Mathf.Clamp(length, 0, int.MaxValue);
            
            bool isStatic = lDataPath.StartsWith("@", StringComparison.Ordinal);
            
            Bucket = lDataPath.Substring(isStatic ? 1 : 0, length);
            Path = lDataPath.Substring(lastIndex + 1);
            // Assigned before the parse call so every field of the struct is set when the instance
            // method runs; it also keeps DataQuery non-null when there is no query.
            DataQuery = new NameValueCollection();

            const string endLocator = "?";
            int queryStrInd = Path.IndexOf(endLocator[0]);
            if (queryStrInd >= 0)
            {
                // The substring keeps the leading "?", which the parser checks for and skips.
                DataQuery = ParseQueryString(Path.Substring(queryStrInd), System.Text.Encoding.Default);
                Path = Path.Substring(0, queryStrInd);
            }

        }



        /// <summary>
        /// Expects a string starting with "?", splits it on "&amp;" and each segment on its first
        /// "=", taking raw substrings; "?a=1&amp;b=2" yields a→"1" and b→"2". A segment without "="
        /// is added with a null name and the whole segment as value, and a trailing "&amp;" adds an
        /// empty value under a null name.
        /// </summary>
        private NameValueCollection ParseQueryString(string query, System.Text.Encoding encoding)
        {
            NameValueCollection result = new NameValueCollection();
            if (query.Length == 0 || !query.Contains("?"))
            {
                return result;
            }
            int queryLength = query.Length;
            int scanIndex = 0;
            bool isToBeSearchedForPrefix = true;

            while (scanIndex <= queryLength)
            {
                int nameStartIndex = -1, nameEndIndex = -1;
                // Finds the first "=" and the next "&" from the current position; a "=" after the
                // "&" belongs to the next segment.
                for (int index = scanIndex; index < queryLength; index++)
                {
                    if (nameStartIndex == -1 && query[index] == '=')
                    {
                        nameStartIndex = index + 1;
                    }
                    else if (query[index] == '&')
                    {
                        nameEndIndex = index;
                        break;
                    }
                }

                if (isToBeSearchedForPrefix)
                {
                    isToBeSearchedForPrefix = false;
                    if (query[scanIndex] == '?')
                    {
                        scanIndex++;
                    }
                }

                string name;
                if (nameStartIndex == -1)
                {
                    name = null;
                    nameStartIndex = scanIndex;
                }
                else
                {
                    // nameStartIndex points just past the "=", hence the extra -1; for "?a=1"
                    // scanIndex 1 and nameStartIndex 3 give length 1, the name "a".
                    name = query.Substring(scanIndex, nameStartIndex - scanIndex - 1);
                }
                if (nameEndIndex < 0)
                {
                    // -1 marks the last segment, so the loop ends right after adding it.
                    scanIndex = -1;
                    nameEndIndex = query.Length;
                }
                else
                {
                    scanIndex = nameEndIndex + 1;
                }

                string value = query.Substring(nameStartIndex, nameEndIndex - nameStartIndex);
                result.Add(name, value);
                if (scanIndex == -1)
                    break;
            }

            return result;
        }


    }    
}
