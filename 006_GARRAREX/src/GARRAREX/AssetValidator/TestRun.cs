/*
 * Holds, unchanged after construction, everything one validation pass needs: a name, a filter that
 * picks the shop items, a loader, the tests and, optionally, captures and a reporter.
 */
using System;

namespace GARRAREX.AssetValidator
{
    public class TestRun
    {
        public readonly string Name;
        public readonly Predicate<ShopItem> DataSetPredicate;
        public readonly IAssetLoader Loader;
        public readonly IAssetTest[] TestSet;
        /// <summary>
        /// Null unless given; TestRunner skips all capture work and capture header columns when it
        /// is null.
        /// </summary>
        public readonly IAssetCapture[] CaptureSet;
        public readonly IReporter Reporter;

        public TestRun(string lName, Predicate<ShopItem> lDataSet, IAssetLoader lAssetLoader, IAssetTest[] lTestSet, IAssetCapture[] lCaptureSet = null, IReporter lReport = null)
        {
            Name = lName;
            DataSetPredicate = lDataSet;
            Loader = lAssetLoader;
            TestSet = lTestSet;
            CaptureSet = lCaptureSet;
            Reporter = lReport;
        }
    }
}
