/*
 * Checks data-binding path resolution and value converters. The first test loads a JSON file into
 * a bucket named "ui" and resolves paths. A string value starting with "@" is followed to the path
 * it names, so updating a target changes every reference to it. A dictionary passed to a single
 * call serves as the "local" bucket. The second test decodes strings and numbers into engine and
 * primitive types and builds a callback from a uri/parameter dictionary.
 */
using System.Collections.Generic;
using System.IO;
using Experimental;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// Job F10 of part 003: JSON buckets, bucket paths with references, updates and converters.
    /// </summary>
    public class DataBindingTests
    {
        [Fact]
        public void F10_BucketsResolveChainedPathsAndUpdates()
        {
            var binding = new GARRAREXDataBinding();
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"title\": \"Hello\", \"menu\": {\"label\": \"@ui/title\", \"count\": 3, \"gone\": \"@gone/title\"}}");
            try
            {
                // The file is deleted right after loading, so the resolves that follow depend on
                // data the binding already holds.
                binding.LoadLocalData("ui", file, false, DataBucket.Mode.Dynamic);
            }
            finally
            {
                File.Delete(file);
            }

            // The label holds "@ui/title" and is followed through to "Hello".
            Assert.True(binding.Resolve("@ui/menu/label", out string label));
            Assert.Equal("Hello", label);
            Assert.True(binding.Resolve("@ui/menu/count", out int count));
            Assert.Equal(3, count);
            Assert.False(binding.Resolve("@ui/none", out string _));
            // A reference into a bucket that is not loaded makes the resolve fail instead of
            // returning the raw string.
            Assert.False(binding.Resolve("@ui/menu/gone", out string _));
            // A starred segment over an existing key is expected to succeed with a null value, and
            // one over a missing key is expected to fail.
            Assert.True(binding.Resolve("@ui/*title/x*", out object none));
            Assert.Null(none);
            Assert.False(binding.Resolve("@ui/*nothing/x*", out object _));

            // The update changes the target, so the label that refers to it now reads "Bye".
            Assert.True(binding.UpdateData("@ui/title", "Bye"));
            Assert.True(binding.Resolve("@ui/menu/label", out label));
            Assert.Equal("Bye", label);
            Assert.False(binding.UpdateData("@missing/title", "x"));

            // The dictionary acts as the "local" bucket for this call only.
            Assert.True(binding.Resolve("@local/name", out string name, new Dictionary<string, object> { { "name", "Ann" } }));
            Assert.Equal("Ann", name);
            // The same path in another bucket is no circle.
            Assert.True(binding.Resolve("@local/title", out string moved, new Dictionary<string, object> { { "title", "@ui/title" } }));
            Assert.Equal("Bye", moved);
        }

        [Fact]
        public void F10_ConvertersDecodeStoredValues()
        {
            Assert.Equal(new Color(1, 0, 0, 1), DataConverterStore.Decode(typeof(Color), "#FF0000"));
            Assert.Equal(new Vector3(1, 2, 3), DataConverterStore.Decode(typeof(Vector3), "1,2,3"));
            Assert.Equal(7, DataConverterStore.Decode(typeof(int), "7"));
            // A floating value 2.4 decodes to the int 2, while an unparsable string decodes to
            // null instead of throwing.
            Assert.Equal(2, DataConverterStore.Decode(typeof(int), 2.4));
            Assert.Null(DataConverterStore.Decode(typeof(int), "seven"));
            Assert.Equal("5", DataConverterStore.Decode(typeof(string), 5));

            var fired = new List<string>();
            // The third argument receives the uri and the stored parameter dictionary when the
            // action runs. Invoking it with an empty dictionary therefore still records
            // "app:open/menu 3".
            var action = (UnityAction<Dictionary<string, object>>)DataConverterStore.Decode(
                typeof(UnityAction<Dictionary<string, object>>),
                new Dictionary<string, object> { { "uri", "app:open/menu" }, { "parameter", new Dictionary<string, object> { { "id", "3" } } } },
                (uri, data) => fired.Add(uri + " " + data["id"]));
            action(new Dictionary<string, object>());
            Assert.Equal(new[] { "app:open/menu 3" }, fired);
        }
    }
}
