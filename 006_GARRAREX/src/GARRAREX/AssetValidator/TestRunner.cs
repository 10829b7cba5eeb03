/*
 * Runs one TestRun over a slice of the shop items selected by its predicate and writes a CSV
 * report row by row. It first reads "Tests/config.csv" to get an output folder, a batch size and a
 * batch index, and points the reporter at a per-run, per-Unity-version, per-platform directory.
 * The header row is written only for batch 0. Each item is loaded through the run's loader, and
 * only if loading succeeds are the tests and then the captures run on it, in array order. The
 * loaded asset is destroyed after the captures.
 */
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace GARRAREX.AssetValidator
{
    public static class TestRunner
    {
        /// <summary>
        /// The coroutine starts at once; the optional callback goes to the task together with the
        /// returned future.
        /// </summary>
        public static Future Run(TestRun lTestRun, Action<Future> lCallback = null)
        {
            var op = new UnityCoroutineTaskRetVal<bool, TestRun>(RunCoroutine, lTestRun, lCallback);
            op.Begin();
            return op;
        }

        private static IEnumerator RunCoroutine(UnityCoroutineTaskRetVal<bool, TestRun>.Context lContext)
        {
            var lTestRun = lContext.Arg;

            StringBuilder lTestReport = new StringBuilder();

            // The config file's first three lines are the folder name, the number of items per
            // batch and the batch index; int.Parse throws if either number line is not an integer.
            var lFile = lTestRun.Reporter.ReadText("Tests/config.csv");
            var lConfigLine = lFile.Split('\n');
            var lFolderName = lConfigLine[0].Trim();
            var lTotalItems = int.Parse(lConfigLine[1]);
            var lStep = int.Parse(lConfigLine[2]);

            // The batch selects a contiguous range: 50 items per batch with batch index 2 gives
            // indices 100 to 149.
            int lStartIndex = lTotalItems * lStep;
            int lEndIndex = lStartIndex + lTotalItems;

            // The directory is built as "Tests/<run name>/", then the folder name unless it is
            // empty or "/", then the Unity version and the platform, each followed by "/".
            StringBuilder lTestSubDirectory = new StringBuilder().Append("Tests/").Append(lTestRun.Name).Append("/");
            if (!string.IsNullOrEmpty(lFolderName) && lFolderName != "/")
            {
                lTestSubDirectory.Append(lFolderName);
            }
            lTestSubDirectory.Append(Application.unityVersion).Append("/").Append(Application.platform.ToString()).Append("/");

            lTestRun.Reporter.SetBasePath(lTestSubDirectory.ToString());
            lTestRun.Reporter.MakeDirectory("");
            // Only batch 0 writes the header, so later batches append rows under the same header.
            if (lStep == 0)
            {
                lTestReport.Append("AssetID").Append(",").Append("AssetBundleName").Append(",");
                lTestReport.Append("Loading").Append(",");
                for (int i = 0; i < lTestRun.TestSet.Length; ++i)
                {
                    lTestReport.Append(lTestRun.TestSet[i].Name).Append(",");
                }
                if (lTestRun.CaptureSet != null)
                {
                    for (int i = 0; i < lTestRun.CaptureSet.Length; ++i)
                    {
                        lTestReport.Append(lTestRun.CaptureSet[i].Name).Append(",");
                    }
                }
                lTestReport.AppendLine();

                lTestRun.Reporter.AppendText("Report.csv", lTestReport.ToString());
            }
            lTestReport.Clear();

            // The item list is fetched in full and then indexed, so the batch range depends on the
            // order FindAllAsync returns.
            var lAssetSetFuture = Services.Shop.FindAllAsync(lTestRun.DataSetPredicate);
            yield return lAssetSetFuture;

            var lAssetSet = lAssetSetFuture.Get();
            int lPreviousRunPercentage = -1;

            // The loop stops at whichever comes first, the end of the batch or the end of the
            // list; a start index past the list runs no iterations.
            for (int lShopItemIdx = lStartIndex; lShopItemIdx < lAssetSet.Count && lShopItemIdx < lEndIndex; ++lShopItemIdx)
            {
                // The percentage is over the whole list, not the batch: index 100 of 400 items
                // logs 25%. A line is logged only when the whole-number value changes.
                var lPercent = Mathf.FloorToInt(((float)lShopItemIdx / lAssetSet.Count) * 100f);
                if (lPercent != lPreviousRunPercentage)
                {
                    lPreviousRunPercentage = lPercent;
                    LogService.LogError("TestRun - " + lTestRun.Name + " : " + lPercent + "%");
                }

                var lShopItem = lAssetSet[lShopItemIdx];
                LogService.LogError("TestRun - Asset: " + lShopItem.ID);

                // ID and bundle name are appended to the file before the load starts, so they are
                // already written even if the load never finishes.
                lTestReport.Append(lShopItem.ID).Append(",").Append(lShopItem.BundleName).Append(",");
                lTestRun.Reporter.AppendText("Report.csv", lTestReport.ToString());
                lTestReport.Clear();

                LogService.LogError("Asset : " + lShopItem.BundleName);

                Future<GameObject> lLoadAssetOp = lTestRun.Loader.LoadAssetAsync(lShopItem);

                yield return lLoadAssetOp;

                if (lLoadAssetOp.IsSuccess)
                {
                    lTestReport.Append("PASS").Append(",");
                }
                else
                {
                    lTestReport.Append("FAILURE").Append(",");
                }

                // If the load fails, the row ends after the FAILURE cell, with no test or capture
                // columns.
                if (lLoadAssetOp.IsSuccess)
                {
                    var lAsset = lLoadAssetOp.Get();

                    for (int i = 0; i < lTestRun.TestSet.Length; ++i)
                    {
                        var lTest = lTestRun.TestSet[i];
                        LogService.LogError("Test : " + lTest.Name);

                        var lTestOp = lTest.Run(lAsset);
                        yield return lTestOp;

                        if (lTestOp.IsSuccess)
                        {
                            lTestReport.Append(lTestOp.Get()).Append(",");
                        }
                        else
                        {
                            // Newlines are removed from failure messages so each item stays on one
                            // CSV line.
                            lTestReport.Append(lTestOp.GetFailure().Message.Replace("\n", "")).Append(",");
                        }
                    }
                    if (lTestRun.CaptureSet != null)
                    {
                        for (int i = 0; i < lTestRun.CaptureSet.Length; ++i)
                        {
                            var lCapture = lTestRun.CaptureSet[i];
                            LogService.LogError("Capture : " + lCapture.Name);

                            var lCaptureOp = lCapture.Run(lTestRun.Reporter, lShopItem, lAsset);
                            yield return lCaptureOp;

                            if (lCaptureOp.IsSuccess)
                            {
                                lTestReport.Append(lCaptureOp.Get()).Append(",");
                            }
                            else
                            {
                                lTestReport.Append(lCaptureOp.GetFailure().Message.Replace("\n", "")).Append(",");
                            }
                        }
                    }
                    // The loader's instance is destroyed only after every test and capture has
                    // used it.
                    GameObject.Destroy(lAsset);
                }
                lTestReport.AppendLine();

                lTestRun.Reporter.AppendText("Report.csv", lTestReport.ToString());
                lTestReport.Clear();
            }

            // The future resolves true once the batch is done, however many items or tests failed.
            lContext.Resolve(true);
        }
    }
}
