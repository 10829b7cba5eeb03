/*
 * Keeps each registered Texture2D resident at only part of its mip chain, while a full copy of its
 * raw mip data sits in a disk cache, and moves each texture up or down that chain to stay inside a
 * texture memory budget read from the graphics manager. Create and UpdateTextureData send the full
 * data to disk through the nested FileIO, whose single background consumer performs reads, writes
 * and deletes off the main thread. A loop started by the constructor repeatedly refreshes the
 * budget, runs the fitting pass to pick a target level per texture, and then applies at most four
 * changes per pass. It loads larger levels from the disk copy and cuts smaller ones from what is
 * already resident. Cancelling the shared token in Dispose ends both the loop and the file
 * consumer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Streaming;
using GARRAREX.Telemetry;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Unity.Collections;
using Unity.Profiling;
using UnityEngine;
using UTime = GARRAREX.Utils.UnixTime;

namespace Brivator
{
    /// <summary>
    /// Each instance owns a cancellation source, the update loop and a FileIO; only Dispose stops
    /// them.
    /// </summary>
    public sealed class AvakinTextureStreamSystem : IDisposable
    {
        /// <summary>
        /// Chooses what the fitting pass does once total demand is already under budget. The
        /// constructor always picks MinimizeTextureOperations, and MinimizeMemoryUsage has no
        /// branch in that switch, so it would leave every target at its desired level.
        /// </summary>
        public enum MemoryPolicy
        {
            MaximizeMemoryUsage,
            MinimizeMemoryUsage,
            MinimizeTextureOperations,
        }

        /// <summary>
        /// Outcome of one load or discard. On Failed the update loop marks the texture's disk copy
        /// as corrupted, and that blocks any further loads for it.
        /// </summary>
        private enum TextureStreamResult
        {
            Success,
            Failed
        }
    
        /// <summary>
        /// Added to a texture's score as priority times 0.1, so between textures at the same mip
        /// distance a lower value is reduced sooner and raised later. Normal and Detail both
        /// evaluate to 1, and the low bit is set on every member except None.
        /// </summary>
        [Flags]
        public enum TexturePriority
        {
            /// <summary>Reduced first (dynamic textures).</summary>
            None     = 0,
            /// <summary>
            /// Evaluates to 5, a 0.5 score bonus; Diffuse evaluates to 3, a 0.3 bonus.
            /// </summary>
            Primary  = 4 | 1,
            Diffuse  = 2 | 1,
            Normal   = 0 | 1,
            Detail   = 0 | 1,
        }

        /// <summary>
        /// Input to Create describing the texture at mip 0; the asserts expect Width and Height in
        /// 1..4096.
        /// </summary>
        public struct TextureDescription
        {
            public string Key;
            public string Name; // unity asset name
            public int Width;
            public int Height;
            public TextureFormat Format;
            public TextureWrapMode WrapMode;
            public TexturePriority Priority;
            /// <summary>
            /// Raw bytes of the full mip chain held in 4-byte Color32 elements, whatever Format is.
            /// Create sends a copy to disk and uploads only the part from the starting level
            /// onward.
            /// </summary>
            public NativeArray<Color32> Data;
            /// <summary>
            /// Count of meaningful bytes in Data. Create throws when this does not reach past the
            /// bytes it skips for the starting level.
            /// </summary>
            public int DataSizeInBytes;
        }

        /// <summary>
        /// One queued change for a texture: the level to reach, plus the task that performs it,
        /// which the update loop fills in.
        /// </summary>
        private struct TextureStreamOperation
        {
            public TextureStream TextureHandle;
            public int TargetMipLevel;
            public UniTask<TextureStreamResult> Task;
        }
        
        /// <summary>
        /// Pairs an index into mTextureStreams with its score, so the fitting pass can sort and
        /// reorder entries without moving the streams themselves.
        /// </summary>
        private struct TextureScoreEntry
        {
            public int TextureIdx;
            public float Score;
        }
        
        /// <summary>
        /// These markers wrap the disk upload, the in-place discard and the three phases of the
        /// fitting pass in the profiler.
        /// </summary>
        private static readonly ProfilerMarker LoadMipLevelsFromDiskPerformanceMarker = new(nameof(AvakinTextureStreamSystem) + ".LoadMipLevelsFromDisk");
        private static readonly ProfilerMarker DiscardMipLevelsPerformanceMarker = new(nameof(AvakinTextureStreamSystem) + ".DiscardMipLevels");
        private static readonly ProfilerMarker FittingAlgorithmNoAllocSetupPerformanceMarker = new(nameof(AvakinTextureStreamSystem) + ".FittingAlgorithmNoAlloc._setup");
        private static readonly ProfilerMarker FittingAlgorithmNoAllocSortPerformanceMarker  = new(nameof(AvakinTextureStreamSystem) + ".FittingAlgorithmNoAlloc._sort");
        private static readonly ProfilerMarker FittingAlgorithmNoAllocReducePerformanceMarker  = new(nameof(AvakinTextureStreamSystem) + ".FittingAlgorithmNoAlloc._reduce");
        
        private const string LogChannel = nameof(AvakinTextureStreamSystem);
        /// <summary>
        /// Caps the operations queued per evaluation and sets the length of the loop's
        /// active-operation array. Evaluate asserts that any count passed to it is between 1 and
        /// 63.
        /// </summary>
        private const int MaxTextureStreamOperationsPerEvaluation = 4;

        /// <summary>
        /// Set once in the constructor; the fitting pass reads it only when demand is already
        /// within budget.
        /// </summary>
        private readonly MemoryPolicy mMemoryPolicy;

        private readonly FileIO mFileIO;

        /// <summary>
        /// Reused every loop pass and cleared before each evaluation, so the fitting pass adds
        /// operations without building a new list.
        /// </summary>
        private readonly List<TextureStreamOperation> mTextureStreamOperationList;
        /// <summary>
        /// One source shared by the update loop and the FileIO consumer; cancelling it in Dispose
        /// stops both.
        /// </summary>
        private readonly CancellationTokenSource mLifeCycleCancellationToken;
        /// <summary>
        /// Every live stream in registration order. The score entries and the fitting pass's stack
        /// tables refer to streams by index here, and those indices hold only within one
        /// synchronous evaluation, because Create and Destroy can change the list between passes.
        /// </summary>
        private readonly List<TextureStream> mTextureStreams;
        /// <summary>
        /// Reused across evaluations and cleared at the start of each one; entries exist only for
        /// streams without a forced mip level.
        /// </summary>
        private readonly List<TextureScoreEntry> mTextureScoreEntries;
        private readonly Meter mTextureStreamOperationsMeter;

        /// <summary>
        /// Running sum of each stream's bytes at its current level. Create adds, Destroy and the
        /// loop's cleanup of destroyed textures subtract, and loads and discards add their signed
        /// difference. Only Create reads it, to choose a starting level.
        /// </summary>
        private int mMemoryUsageInBytes;
        /// <summary>
        /// Refreshed from the graphics manager at the start of every loop pass, so a budget change
        /// takes effect at the next evaluation.
        /// </summary>
        private int mMemoryBudgetInBytes;

        /// <summary>
        /// Stamped at the top of each loop pass; HealthCheck reports failure once this value is
        /// more than 10 seconds old.
        /// </summary>
        private long mIncrementalUpdateLastTimeInMilliseconds;

        /// <summary>
        /// Recomputed after each pass over unforced streams only. Example: current level 3 with
        /// desired level 1 adds 2 to the above-desired total, and current 0 with desired 2 adds 2
        /// to the below-desired total.
        /// </summary>
        private int mMipmapLevelsAboveDesired;
        private int mMipmapLevelsBelowDesired;
        
        /// <summary>
        /// A larger level index means a smaller texture, so "above desired" counts levels by which
        /// textures are smaller than wanted.
        /// </summary>
        public int MipmapLevelsAboveDesired => mMipmapLevelsAboveDesired;
        public int MipmapLevelsBelowDesired => mMipmapLevelsBelowDesired;

        /// <summary>
        /// Rate, as the meter computes it per second, at which loads and discards are started; the
        /// loop marks the meter once per started operation.
        /// </summary>
        public float TextureStreamOperationsPerSecond => (float)mTextureStreamOperationsMeter.GetRate(TimeUnit.Second);
        
        /// <summary>
        /// Reads the budget first so Create can size new textures against it. Then it builds the
        /// FileIO, which clears the on-disk cache, and starts the update loop without awaiting it;
        /// the loop needs every field set before it runs.
        /// </summary>
        public AvakinTextureStreamSystem()
        {
            mMemoryPolicy = MemoryPolicy.MinimizeTextureOperations;
            mMemoryUsageInBytes = 0;
            Services.AvakinGraphicsManager.GetTextureMemoryBudgetInMB(out var memoryBudgetInMB);
            DebugAssert.Assert(memoryBudgetInMB >= 32, "memoryBudgetInMB >= 32");
            // Held in bytes as an int, the unit every size comparison in this class uses.
            mMemoryBudgetInBytes = DataUtils.GetSizeInBytes(memoryBudgetInMB, DataUnit.Megabyte);

            mTextureStreams = new List<TextureStream>(256);
            
            mTextureStreamOperationList = new List<TextureStreamOperation>(64);
            mLifeCycleCancellationToken = new CancellationTokenSource();
            mTextureScoreEntries = new List<TextureScoreEntry>(256);
            mFileIO = new FileIO(mLifeCycleCancellationToken.Token);
            mTextureStreamOperationsMeter = new Meter(128);
            
            // Stamped before the loop starts, so HealthCheck passes until the loop's first pass
            // records its own time.
            mIncrementalUpdateLastTimeInMilliseconds = UTime.NowUTCMilliSeconds();
            IncrementalUpdateLoopAsync(mLifeCycleCancellationToken.Token).Forget();
        }
        
        /// <summary>
        /// Only cancels the token. This method leaves the registered textures, the cached files and
        /// the token source itself as they are.
        /// </summary>
        public void Dispose()
        {
            mLifeCycleCancellationToken.Cancel();
        }

        /// <summary>
        /// Picks a starting level that fits beside what is already resident, then creates the
        /// Texture2D at that size, queues the full chain to disk, uploads the matching part of the
        /// data and registers the stream. The write is queued but not awaited; because the FileIO
        /// consumer takes operations in order, any later read of the same key runs after it.
        /// </summary>
        public TextureStream Create(in TextureDescription description)
        {
            DebugAssert.Assert((description.Width > 0 && description.Width <= 4096), 
                "AvakinTextureStreamSystem::CreateStreamingTexture2D - width exceeds maximum supported size, requested width = {0}", description.Width);
            DebugAssert.Assert((description.Height > 0 && description.Height <= 4096), 
                "AvakinTextureStreamSystem::CreateStreamingTexture2D - height exceeds maximum supported size, requested height = {0}", description.Height);

            var mipmapCount = Texture2DExtension.GetMipmapCount(description.Width, description.Height);
            mipmapCount -= 6; // Discard mipmaps below 64x64 because they will never show up on screen

            // Find the smallest mip level that fits within the memory budget
            var currentMipLevel = 0;
            // Each step halves both sides. If no level fits, the loop ends with currentMipLevel
            // equal to the reduced count, and that level is used anyway.
            for (; currentMipLevel < mipmapCount; currentMipLevel++)
            {
                var currentWidth = description.Width >> currentMipLevel;
                var currentHeight =  description.Height >> currentMipLevel;
                var mipLevelSizeInBytes = Texture2DExtension.GetSizeInBytes(currentWidth, currentHeight, description.Format);

                if (mMemoryUsageInBytes + mipLevelSizeInBytes <= mMemoryBudgetInBytes)
                    break;
            }

            // Example: 1024 >> 2 = 256, so a 1024x512 source started at level 2 is created as
            // 256x128.
            var currentTextureWidth = description.Width >> currentMipLevel;
            var currentTextureHeight = description.Height >> currentMipLevel; 
            // Created with mipmaps, so later LoadRawTextureData calls can fill the chain below the
            // top level as well.
            var texture = new Texture2D(currentTextureWidth, currentTextureHeight, description.Format, true)
            {
                name = description.Name,
                wrapMode = description.WrapMode
            };
            // The instance ID makes the cache file name unique among live textures. The same key
            // is used for later updates, reads and the final delete.
            var fileKey = ZString.Format("norravik{0}.bin", texture.GetInstanceID());
            var textureStream = new TextureStream(description, fileKey, currentMipLevel, texture);
            
            var fileDescription = new FileIO.FileDescription
            {
                Key = fileKey,
                Width = description.Width,
                Height = description.Height,
                Format = description.Format,
                Data = description.Data,
                SizeInBytes = description.DataSizeInBytes
            };
            
            // FileWriteAsync copies Data before its first await, so the caller's array is no
            // longer needed by the disk path once this call returns.
            mFileIO.FileWriteAsync(fileDescription).Forget();

            // Size of the full source at level 0 and at the starting level; their difference is
            // how many bytes of Data come before the starting level's data.
            var sourceSizeInBytes = 
                Texture2DExtension.GetSizeInBytes(textureStream.SourceWidth, textureStream.SourceHeight, textureStream.SourceFormat);

            var currentTextureSizeInBytes =
                Texture2DExtension.GetSizeInBytes(currentTextureWidth, currentTextureHeight, textureStream.SourceFormat);
            
            // Without created data nothing is uploaded here, and FileWriteAsync above fails for
            // such data, so no cache file is written either.
            if (description.Data.IsCreated && description.DataSizeInBytes > 0)
            {
                // Example: with a source size of 1,000 bytes and a starting-level size of 250, the
                // first 750 bytes are skipped and the upload begins at byte 750.
                var byteOffset = sourceSizeInBytes - currentTextureSizeInBytes;
                var initialDataBytePtr = IntPtr.Add(description.Data.GetUnsafeIntPtr(), byteOffset);
                var initialDataByteCount = description.DataSizeInBytes - byteOffset;
                // A zero or negative count means the supplied chain ends before the starting
                // level.
                if (initialDataByteCount <= 0)
                {
                    throw new Exception("DynamicTextureStreaming::CreateStreamingTexture2D - invalid mip chain data size");
                }
            
                // Uploads everything from the offset up to DataSizeInBytes, not just
                // currentTextureSizeInBytes.
                texture.LoadRawTextureData(initialDataBytePtr, initialDataByteCount);
                // updateMipmaps false keeps the uploaded mips instead of regenerating them.
                // Keeping the texture readable matters because a later discard reads its raw data
                // back.
                texture.Apply(updateMipmaps: false, makeNoLongerReadable: false);
            }
            
            // Registration happens after the upload, so an exception above leaves the texture
            // unregistered and the memory total unchanged.
            mTextureStreams.Add(textureStream);
            mMemoryUsageInBytes += currentTextureSizeInBytes;
            
            return textureStream;
        }

        /// <summary>
        /// Replaces the content of a registered stream. The whole chain goes to the disk cache and
        /// the part for the current level is uploaded at once, without changing the level or the
        /// memory total. Data must hold at least the level-0 size, counted as 4 bytes per Color32
        /// element.
        /// </summary>
        public void UpdateTextureData(TextureStream textureStream, NativeArray<Color32> data)
        {
            var texture = textureStream.UnityTexture;
            if (texture == null)
                throw new Exception("DynamicTextureStreaming::CreateStreamingTexture2D - texture is no longer valid");
            
            if (!data.IsCreated)
                throw new Exception("DynamicTextureStreaming::CreateStreamingTexture2D - invalid texture data");
            
            var sourceSizeInBytes = 
                Texture2DExtension.GetSizeInBytes(textureStream.SourceWidth, textureStream.SourceHeight, texture.format);

            // Example: a source of 1,048,576 bytes needs at least 262,144 Color32 elements.
            if (sourceSizeInBytes > data.Length * 4)
                throw new Exception("DynamicTextureStreaming::CreateStreamingTexture2D - insufficient texture data size");
            
            var fileDescription = new FileIO.FileDescription
            {
                Key = textureStream.CacheKey,
                Width = textureStream.SourceWidth,
                Height = textureStream.SourceHeight,
                Format = textureStream.UnityTexture.format,
                Data = data,
                SizeInBytes = sourceSizeInBytes
            };
            
            // Queued after any earlier operations on the same key, so a later load reads this new
            // content.
            mFileIO.FileWriteAsync(fileDescription)
                .Forget();
            
            var currentTextureWidth =  textureStream.SourceWidth >> textureStream.CurrentMipLevel;
            var currentTextureHeight = textureStream.SourceHeight >> textureStream.CurrentMipLevel; 
            var currentTextureSizeInBytes =
                Texture2DExtension.GetSizeInBytes(currentTextureWidth, currentTextureHeight, textureStream.SourceFormat);

            // Same offset rule as in Create, but here exactly the current level's byte count is
            // uploaded.
            var byteOffset = sourceSizeInBytes - currentTextureSizeInBytes;
            var initialDataBytePtr = IntPtr.Add(data.GetUnsafeIntPtr(), byteOffset);
            texture.LoadRawTextureData(initialDataBytePtr, currentTextureSizeInBytes);
            texture.Apply(updateMipmaps: false, makeNoLongerReadable: false);
        }

        /// <summary>
        /// Searches by reference. A stream that is not registered is ignored, so its texture and
        /// cache file are left alone. When the stream is found it is removed from the registry
        /// before its texture is destroyed, so the update loop never meets a destroyed texture for
        /// it.
        /// </summary>
        public void Destroy(TextureStream textureStream)
        {
            for (var i = 0; i < mTextureStreams.Count; i++)
            {
                if (mTextureStreams[i] == textureStream)
                {
                    mTextureStreams.RemoveAt(i);

                    mFileIO.FileDeleteAsync(textureStream.CacheKey)
                        .Forget();
                    
                    UnityEngine.Object.Destroy(textureStream.UnityTexture);

                    var currentWidth = textureStream.SourceWidth >> textureStream.CurrentMipLevel;
                    var currentHeight = textureStream.SourceHeight >> textureStream.CurrentMipLevel;
                    var mipLevelSizeInBytes = Texture2DExtension.GetSizeInBytes(currentWidth, currentHeight, textureStream.SourceFormat);
                    // Subtracts the size at the current level, matching what Create and the load
                    // and discard paths added.
                    mMemoryUsageInBytes -= mipLevelSizeInBytes;
                    break;
                }
            }
        }
        
        /// <summary>
        /// True while the update loop has begun a pass within the last 10,000 ms. A stalled or
        /// ended loop turns this false once that time has passed.
        /// </summary>
        public bool HealthCheck()
        {
            if (UnixTime.NowUTCMilliSeconds() - mIncrementalUpdateLastTimeInMilliseconds > 10_000)
                return false;

            return true;
        }
        
        /// <summary>
        /// Score is the mip distance from the desired level, plus a tenth of the priority, plus a
        /// tiebreak from the low 8 bits of the instance ID that is at most 0.0255. Example: target
        /// 3, desired 1, Diffuse (3) and low byte 200 give 2 + 0.3 + 0.02 = 2.32. The tiebreak
        /// stays below the 0.1 priority step, so it only orders textures with equal distance and
        /// priority.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static float CalculateScore(TextureStream texture, int targetMipLevel)
        {
            var hash = texture.UnityTexture.GetInstanceID() & 0xFF;
            var hashScore = (float)hash;
            hashScore *= 0.0001f;
            var priority = (int)texture.Priority;
            var desiredMipLevel = texture.DesiredMipLevel;
            return (targetMipLevel - desiredMipLevel) + (priority * 0.1f) + hashScore;
        }

        /// <summary>
        /// Used when demand exceeds the budget, so the lowest scores are reduced first.
        /// </summary>
        private static int TextureScoreAscendingComparer(TextureScoreEntry a, TextureScoreEntry b)
        {
            return a.Score.CompareTo(b.Score);
        }
        
        /// <summary>
        /// Used when adding quality, so the highest scores grow first.
        /// </summary>
        private static int TextureScoreDescendingComparer(TextureScoreEntry a, TextureScoreEntry b)
        {
            return b.Score.CompareTo(a.Score);
        }
        
        /// <summary>
        /// Builds a target level per stream, fits the total against the budget, and appends up to
        /// operationCount changes to operations, returning how many it added. Two stack tables
        /// indexed like mTextureStreams hold each target level and its byte size.
        /// accumBudgetInBytes is the sum of the size column and is kept in step as targets move.
        /// </summary>
        private unsafe int EvaluateTextureStreamingOperationsNoAlloc(List<TextureStreamOperation> operations
            , int operationCount = MaxTextureStreamOperationsPerEvaluation)
        {
            DebugAssert.Assert(operationCount > 0 && operationCount < 64);
            DebugAssert.Assert(operations != null);
            
            var operationsBeginCount = operations.Count;
            
            var accumBudgetInBytes = 0;

            // The tables are stack memory sized by the stream count, and they last only for this
            // call.
            var targetMipTable = stackalloc int[mTextureStreams.Count];
            var sizeInBytesTable = stackalloc int[mTextureStreams.Count];
            mTextureScoreEntries.Clear();

            using (FittingAlgorithmNoAllocSetupPerformanceMarker.Auto())
            {
                // Get target mip levels, calculate initial memory demand, and cache texture scores
                for (var i = 0; i < mTextureStreams.Count; i++)
                {
                    var textureStream = mTextureStreams[i];
                    
                    var sourceWidth = textureStream.SourceWidth;
                    var sourceHeight = textureStream.SourceHeight;
                    var sourceTextureFormat = textureStream.SourceFormat;
                    
                    // Get desired mip level
                    var targetMipLevel = textureStream.DesiredMipLevel;
                    // A forced level overrides the desired one and is capped at SourceMipCount -
                    // 6, the same floor used when reducing.
                    if (textureStream.ForceMipLevel >= 0)
                    {
                        var maxTextureMipLevel = textureStream.SourceMipCount - 6;
                        targetMipLevel = textureStream.ForceMipLevel;
                        if (targetMipLevel > maxTextureMipLevel)
                        {
                            targetMipLevel = maxTextureMipLevel;
                        }
                    }
                    
                    targetMipTable[i] = targetMipLevel;
    
                    // Get size in bytes at the desired mip level
                    sizeInBytesTable[i] = Texture2DExtension.GetSizeInBytes(sourceWidth >> targetMipLevel, sourceHeight >> targetMipLevel, sourceTextureFormat);
                    accumBudgetInBytes += sizeInBytesTable[i];
    
                    // Only unforced streams get scores, so the fitting steps below never move
                    // forced ones, though forced ones still count toward the total.
                    if (textureStream.ForceMipLevel < 0)
                    {
                        // Calculate texture score
                        var score = CalculateScore(textureStream, targetMipLevel);
                        
                        // Add the newly calculated score to the score table
                        mTextureScoreEntries.Add(
                        new TextureScoreEntry
                        {
                            TextureIdx = i,
                            Score = score
                        });
                    }
                }
            }
            
            // Memory demand is higher than the budget, find mip levels that fit within the budget by reducing textures in score order
            if (accumBudgetInBytes > mMemoryBudgetInBytes)
            {
                // At this point every unforced target equals its desired level, so the mip term is
                // 0 and the ascending order is effectively priority order, with None first.
                using (FittingAlgorithmNoAllocSortPerformanceMarker.Auto())
                {
                    mTextureScoreEntries.Sort(TextureScoreAscendingComparer);
                }

                using (FittingAlgorithmNoAllocReducePerformanceMarker.Auto())
                {
                    var scoreEntriesIdx = 0;
                    while (accumBudgetInBytes > mMemoryBudgetInBytes && scoreEntriesIdx < mTextureScoreEntries.Count)
                    {
                        // Take the next texture from the score table
                        var highestScoreTextureIdx = mTextureScoreEntries[scoreEntriesIdx++].TextureIdx;
                        // Because the list is ascending, the entry taken is the lowest remaining
                        // score.
                        var highestScoreTargetMipLevel = targetMipTable[highestScoreTextureIdx];
                        var highestScoreTextureStream = mTextureStreams[highestScoreTextureIdx];
                        var highestScoreTextureFormat = highestScoreTextureStream.SourceFormat;
                        var highestScoreTextureSourceWidth = highestScoreTextureStream.SourceWidth;
                        var highestScoreTextureSourceHeight = highestScoreTextureStream.SourceHeight;
                        var highestScoreMaxTextureMipLevel = highestScoreTextureStream.SourceMipCount - 6;
                        // Reduces by one level at a time. A stream already at SourceMipCount - 6
                        // has its entry consumed without change, so it drops out of this
                        // evaluation.
                        var targetMipLevel = highestScoreTargetMipLevel + 1;
                        if (targetMipLevel > highestScoreMaxTextureMipLevel)
                            continue; // Can not be reduced any further
                        
                        // Calculate how much memory is saved by reducing the selected texture's size
                        var prevSizeInBytes = sizeInBytesTable[highestScoreTextureIdx];
                        // savingsInBytes is negative, so adding it lowers the total. For a format
                        // whose size scales with pixel count, going from 512x512 to 256x256 cuts
                        // that stream's size to a quarter.
                        var nextSizeInBytes = Texture2DExtension.GetSizeInBytes(highestScoreTextureSourceWidth >> targetMipLevel, highestScoreTextureSourceHeight >> targetMipLevel, highestScoreTextureFormat);
                        sizeInBytesTable[highestScoreTextureIdx]= nextSizeInBytes;
                        var savingsInBytes = nextSizeInBytes - prevSizeInBytes;
                        
                        accumBudgetInBytes += savingsInBytes;
                        targetMipTable[highestScoreTextureIdx] = targetMipLevel;

                        highestScoreTargetMipLevel = targetMipLevel;
                        targetMipLevel++;
                        // When the new level is already the floor there is nothing left to reduce,
                        // so the entry is not reinserted.
                        if (targetMipLevel > highestScoreMaxTextureMipLevel)
                            continue; // Can not be reduced any further

                        // Calculate the texture's updated score and re-insert it into the score table
                        var scoreEntry = new TextureScoreEntry();
                        // The new score is exactly 1 higher than before, because only the target
                        // moved by one level; e.g. 0.32 becomes 1.32.
                        scoreEntry.TextureIdx = highestScoreTextureIdx;
                        scoreEntry.Score = CalculateScore(highestScoreTextureStream, highestScoreTargetMipLevel);
                        // Binary search over the unconsumed range [scoreEntriesIdx, Count) for the
                        // first score not below the new one, which keeps that range ascending and
                        // puts the new entry ahead of equal scores. Example: remaining 0.1, 0.5,
                        // 1.5 with new score 1.1 inserts between 0.5 and 1.5.
                        var it = scoreEntriesIdx;
                        var end = mTextureScoreEntries.Count;
                        while (it < end)
                        {
                            var mid = (it + end) >> 1;
                            if (mTextureScoreEntries[mid].Score < scoreEntry.Score)
                                it = mid + 1;
                            else
                                end = mid;
                        }
                        mTextureScoreEntries.Insert(it, scoreEntry);
                    }
                }
            }
            else
            {
                // Reached only when demand already fits the budget; the policy decides whether and
                // how to use the headroom.
                switch (mMemoryPolicy)
                {
                    // Attempt to maximize memory usage without modifying any textures at suboptimal levels
                    case MemoryPolicy.MaximizeMemoryUsage:
                    {
                        // Highest scores first, so textures furthest from their desired quality
                        // and with the highest priority grow first.
                        using (FittingAlgorithmNoAllocSortPerformanceMarker.Auto())
                        {
                            // Memory headroom exists
                            // Sort by highest score
                            // Maximize usage by increasing high quality textures
                            mTextureScoreEntries.Sort(TextureScoreDescendingComparer);
                        }
    
                        using (FittingAlgorithmNoAllocReducePerformanceMarker.Auto())
                        {
                            var scoreEntriesIdx = 0;
                            // Stops once the total reaches the budget or the entries run out.
                            while (accumBudgetInBytes < mMemoryBudgetInBytes && scoreEntriesIdx < mTextureScoreEntries.Count)
                            {
                                // Take the next texture from the score table
                                var lowestScoreTextureIdx = mTextureScoreEntries[scoreEntriesIdx++].TextureIdx;
                                var lowestScoreTargetMipLevel = targetMipTable[lowestScoreTextureIdx];
                                var lowestScoreTextureStream = mTextureStreams[lowestScoreTextureIdx];
                                var lowestScoreTextureFormat = lowestScoreTextureStream.SourceFormat;
                                var lowestScoreTextureSourceWidth = lowestScoreTextureStream.SourceWidth;
                                var lowestScoreTextureSourceHeight = lowestScoreTextureStream.SourceHeight;

                                // Attempt to increasing the target mip level of the selected texture
                                var attemptedMipLevel = lowestScoreTargetMipLevel - 1;
                                // Level 0 is the full source, so nothing larger exists.
                                if (attemptedMipLevel < 0)
                                    continue; // Can not be increased any further
                                
                                // Calculate the memory increase from increasing the selected texture's quality
                                var prevSizeInBytes = sizeInBytesTable[lowestScoreTextureIdx];
                                var nextSizeInBytes = Texture2DExtension.GetSizeInBytes(lowestScoreTextureSourceWidth >> attemptedMipLevel, lowestScoreTextureSourceHeight >> attemptedMipLevel, lowestScoreTextureFormat);
                                sizeInBytesTable[lowestScoreTextureIdx] = nextSizeInBytes;
                                var inflationInBytes = nextSizeInBytes - prevSizeInBytes;
                                
                                // If this update takes us beyond our budget, skip this texture
                                if ((accumBudgetInBytes + inflationInBytes) > mMemoryBudgetInBytes)
                                    continue;

                                // A step that would pass the budget has already dropped its entry
                                // above, so only fitting steps reach here.
                                accumBudgetInBytes += inflationInBytes;
                                targetMipTable[lowestScoreTextureIdx] = attemptedMipLevel;

                                lowestScoreTargetMipLevel = attemptedMipLevel;
                                attemptedMipLevel--;
                                if (attemptedMipLevel < 0)
                                    continue; // Can not be increased any further 
                                
                                // Calculate the texture's updated score and re-insert it into the score table
                                var scoreEntry = new TextureScoreEntry();
                                // The new score is 1 lower, matching the one-level increase.
                                scoreEntry.TextureIdx = lowestScoreTextureIdx;
                                scoreEntry.Score = CalculateScore(lowestScoreTextureStream, lowestScoreTargetMipLevel);
                                // Mirror of the reduce search for a descending list: finds the
                                // first score not above the new one, so the new entry goes ahead
                                // of equal scores.
                                var it = scoreEntriesIdx;
                                var end = mTextureScoreEntries.Count;
                                while (it < end)
                                {
                                    var mid = (it + end) >> 1;
                                    if (mTextureScoreEntries[mid].Score > scoreEntry.Score)
                                        it = mid + 1;
                                    else
                                        end = mid;
                                }
                                mTextureScoreEntries.Insert(it, scoreEntry);
                            }
                        }
                        break;
                    }
                    // Attempt to minimize the amount of texture operations, but keep memory budget target below budget
                    case MemoryPolicy.MinimizeTextureOperations:
                    {
                        // Do a second pass through the textures, incrementing and checking, in index order
                        for (var textureIdx = 0; textureIdx < mTextureStreams.Count; textureIdx++)
                        {
                            // Forced streams stay on their forced level.
                            var textureStream = mTextureStreams[textureIdx];
                            if (textureStream.ForceMipLevel >= 0)
                                continue; // Do not attempt to increase quality of forced mip level textures
                            
                            var sourceWidth = textureStream.SourceWidth;
                            var sourceHeights = textureStream.SourceHeight;
                            var sourceTextureFormat = textureStream.SourceFormat;
                            
                            var currentMipLevel = textureStream.CurrentMipLevel;
                            var targetMipLevel = targetMipTable[textureIdx];
                            // Only streams held now at a lower-numbered, larger level than their
                            // target are candidates. Example: current 1 with target 2 would
                            // otherwise mean a discard.
                            if (currentMipLevel >= targetMipLevel)
                                continue; // Current actual is greater than the target mip (i.e. higher quality), skip incrementing
                            
                            // Determine how much memory is added by keeping this texture at its current level
                            var prevSizeInBytes = sizeInBytesTable[textureIdx];
                            // Size at the current level, which is larger than at the target
                            // because the current level has the lower index.
                            var nextSizeInBytes =
                                Texture2DExtension.GetSizeInBytes(sourceWidth >> currentMipLevel, sourceHeights >> currentMipLevel, sourceTextureFormat);
                            var inflationInBytes = nextSizeInBytes - prevSizeInBytes;

                            // Increment the texture if memory budget doesn't violate budget
                            if (accumBudgetInBytes + inflationInBytes <= mMemoryBudgetInBytes)
                            {
                                // Setting the target to the current level means the final loop
                                // queues nothing for this stream, avoiding a discard now. Streams
                                // are checked in index order, so earlier ones claim the headroom
                                // first.
                                accumBudgetInBytes += inflationInBytes;
                                targetMipTable[textureIdx] = currentMipLevel;
                            }
                        }
                        break;
                    }
                }
            }

            // Turns target differences into operations in stream order, so when there are many
            // differences the earlier streams are handled first in each pass.
            for (var textureIdx = 0; textureIdx < mTextureStreams.Count; textureIdx++)
            {
                // If current actual isn't the target mip level, queue a texture streaming operation for it
                var textureStream = mTextureStreams[textureIdx];
                var targetMipLevel = targetMipTable[textureIdx];
                if (textureStream.CurrentMipLevel != targetMipLevel)
                {
                    // A stream whose earlier operation failed is never asked to load again, but
                    // discards need no disk read and are still allowed.
                    if (textureStream.DiskCopyCorrupted && targetMipLevel < textureStream.CurrentMipLevel)
                        continue;
                    
                    // The count is checked before each add, so at most operationCount entries are
                    // added; the remaining differences wait for a later evaluation.
                    if (operationCount-- <= 0)
                        break; // Enough operations have been enqueued for this evaluation
                    operations.Add(new TextureStreamOperation
                    {
                        TextureHandle =textureStream,
                        TargetMipLevel = targetMipLevel
                    });
                }
            }

            // Counted against the list's starting length, since operations may already hold
            // entries from the caller.
            return operations.Count - operationsBeginCount;
        }
        
        /// <summary>
        /// Runs until cancelled. Each pass stamps the time, refreshes the budget, evaluates, yields
        /// to the end of the frame, starts the operations, awaits them all, recomputes the stat
        /// totals and yields again. An exception in a pass is logged and the next pass starts
        /// unless the token is cancelled; cancelled yields throw, land in the catch and end the
        /// loop.
        /// </summary>
        private async UniTask IncrementalUpdateLoopAsync(CancellationToken cancellationToken)
        {
            // Allocated once; slot i holds the i-th operation started in the current pass, so its
            // length must match the per-pass cap.
            var activeOperations = new TextureStreamOperation[MaxTextureStreamOperationsPerEvaluation];
            
            while (true)
            {
                try
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;
                    
                    mIncrementalUpdateLastTimeInMilliseconds = UTime.NowUTCMilliSeconds();

                    Services.AvakinGraphicsManager.GetTextureMemoryBudgetInMB(out var memoryBudgetInMB);
                    DebugAssert.Assert(memoryBudgetInMB >= 32, "memoryBudgetInMB >= 32");
                    mMemoryBudgetInBytes = DataUtils.GetSizeInBytes(memoryBudgetInMB, DataUnit.Megabyte);

                    mTextureStreamOperationList.Clear();
                    EvaluateTextureStreamingOperationsNoAlloc(mTextureStreamOperationList);
                    // Operations are chosen before this yield and started after it, so a texture
                    // destroyed in between is caught by the null check below.
                    await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate, cancellationToken);
                    
                    // Extra guard: Evaluate already adds no more than the cap to the freshly
                    // cleared list.
                    var count = Math.Min(mTextureStreamOperationList.Count, MaxTextureStreamOperationsPerEvaluation);
                    for (var idx = 0; idx < count; idx++)
                    {
                        var op = mTextureStreamOperationList[idx];
                        var textureHandle = op.TextureHandle;

                        // Unity's overloaded equality treats a destroyed texture as null. Such a
                        // stream is dropped from the registry, its bytes are released and its file
                        // delete is queued. The slot gets a completed Success task so the await
                        // loop below still finds a task there.
                        if (textureHandle.UnityTexture == null)
                        {
                            DebugAssert.Assert(false, "Texture has been destroyed without being removed from the streaming system");
                            var removed = mTextureStreams.Remove(textureHandle);
                            DebugAssert.Assert(removed, "Failed to remove texture stream from list");
                            if (removed)
                                mMemoryUsageInBytes -= Texture2DExtension.GetSizeInBytes(textureHandle.SourceWidth >> textureHandle.CurrentMipLevel, textureHandle.SourceHeight >> textureHandle.CurrentMipLevel, textureHandle.SourceFormat);
                            mFileIO.FileDeleteAsync(textureHandle.CacheKey).Forget();
                            op.Task = UniTask.FromResult(TextureStreamResult.Success);
                            activeOperations[idx] = op;
                            continue;
                        }

                        // A lower target index means a larger texture, which only the disk copy
                        // can supply; a higher index can be cut from what is resident.
                        if (op.TargetMipLevel < textureHandle.CurrentMipLevel)
                        {
                            op.Task = LoadMipLevelsFromDiskAsync(textureHandle, op.TargetMipLevel, cancellationToken);
                        }
                        else
                        {
                            // Runs synchronously and returns a completed task.
                            op.Task = DiscardMipLevelsAsync(textureHandle, op.TargetMipLevel);
                        }

                        activeOperations[idx] = op;
                        mTextureStreamOperationsMeter.Mark();

                        // Yields after the operations at indices 1 and 3, which spreads the
                        // uploads across frames; with the cap of 4 that adds at most two frames.
                        if ((idx % 2) > 0)
                        {
                            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate, cancellationToken);
                        }
                    }

                    // Tasks are awaited in start order. The load and discard methods turn their
                    // own exceptions into Failed, and a Failed result flags the stream so later
                    // evaluations stop asking it to load.
                    for (var idx = 0; idx < count; idx++)
                    {
                        var operation = activeOperations[idx];
                        var result = await operation.Task;
                        if (result != TextureStreamResult.Success)
                        {
                            operation.TextureHandle.DiskCopyCorrupted = true;
                        }
                    }

                    // Reset and rebuilt from scratch after the operations finish, so the totals
                    // reflect the levels just reached.
                    mMipmapLevelsAboveDesired = mMipmapLevelsBelowDesired = 0;

                    for (var i = 0; i < mTextureStreams.Count; i++)
                    {
                        var textureStream = mTextureStreams[i];
                        
                        // Avoid adding forced mip level textures in the stat
                        if (textureStream.ForceMipLevel == -1)
                        {
                            var diffMipLevel = textureStream.CurrentMipLevel - textureStream.DesiredMipLevel;
                            if (diffMipLevel > 0)
                                mMipmapLevelsAboveDesired += diffMipLevel;
                            else if (diffMipLevel < 0)
                                mMipmapLevelsBelowDesired += -diffMipLevel;
                        }
                    }
                    
                    
                    await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate, cancellationToken);
                }
                catch (Exception exception)
                {
                    // A failing pass is only logged, and the loop goes on, so one bad texture or
                    // disk error does not stop streaming.
                    LogService.LogError(LogChannel, exception.ToString());
                    if (cancellationToken.IsCancellationRequested)
                        break;
                }
            }
        }
        
        /// <summary>
        /// Shrinks a texture in place from the data it already holds, with no disk access, and
        /// returns a completed task. The level check throws before the try block, so that error
        /// reaches the caller as an exception instead of becoming Failed.
        /// </summary>
        private UniTask<TextureStreamResult> DiscardMipLevelsAsync(TextureStream textureStream, int targetMipLevel)
        {
            using var discardMipLevelsMarkerScope = DiscardMipLevelsPerformanceMarker.Auto();

            var result = TextureStreamResult.Success;

            if (targetMipLevel <= textureStream.CurrentMipLevel)
            {
                throw new Exception(ZString.Format("DynamicTextureStreaming::DiscardMipLevelsAsync - invalid target mip level {0} <= {1}",
                    targetMipLevel, textureStream.CurrentMipLevel));
            }
            
            try
            {
                var texture = textureStream.UnityTexture;
                // Captured before Reinitialize, which changes the texture's size.
                var prevFormat = texture.format;
                var prevTextureWidth = texture.width;
                var prevTextureHeight = texture.height;
                var nextTextureWidth = textureStream.SourceWidth >> targetMipLevel;
                var nextTextureHeight = textureStream.SourceHeight >> targetMipLevel;
                
                // Load final mip level overwrites the mip chain starting from 1x1 up to (n - 1) of the picked mip level
                
                // This is more of a discard type operation
                // The new texture is smaller than the original it was based on
                // We need to use a staging buffer and copy into that buffer

                NativeArray<Color32> stagingBuffer;
                // The copy keeps the old chain available after Reinitialize replaces the texture's
                // storage. TempJob memory is released when the using block ends.
                using (stagingBuffer = new NativeArray<Color32>(texture.GetRawTextureData<Color32>(), Allocator.TempJob))
                {
                    // Reinitialize the texture to accept the reduced size
                    texture.Reinitialize(nextTextureWidth, nextTextureHeight, prevFormat, hasMipMap: true);

                    // Get target texture's current size (given the current mip level)
                    var prevMipLevelSizeInBytes = 
                        Texture2DExtension.GetSizeInBytes(prevTextureWidth, prevTextureHeight, prevFormat);
                
                    // The offset is the old top level's size minus the new top level's size;
                    // skipping that many bytes of the old chain reaches the new top level.
                    // Example: 1,000 old bytes and 62 new bytes skip 938.
                    var nextMipLevelSizeInBytes =
                        Texture2DExtension.GetSizeInBytes(nextTextureWidth, nextTextureHeight, prevFormat);
              
                    // Mip chains are sequential with the smallest first, memory layout is the same as an array of structure
                    // where size is 1/4 of the previous
                    // Skip (n - 1) mip levels of the new texture
                    var prevMipLevelByteOffset = prevMipLevelSizeInBytes - nextMipLevelSizeInBytes;

                    // Calculate memory address 
                    var dataBytePtr = IntPtr.Add(stagingBuffer.GetUnsafeIntPtr(), prevMipLevelByteOffset);
                    // Uploads exactly the new level's byte count.
                    var dataByteCount = nextMipLevelSizeInBytes;
                    texture.LoadRawTextureData(dataBytePtr, dataByteCount);
                    texture.Apply(updateMipmaps: false, makeNoLongerReadable: false);
                }

                // The delta is negative, so the total shrinks.
                var prevSizeInBytes = Texture2DExtension.GetSizeInBytes(prevTextureWidth, prevTextureHeight, prevFormat);
                var nextSizeInBytes = Texture2DExtension.GetSizeInBytes(nextTextureWidth, nextTextureHeight, prevFormat);
                var deltaSizeInBytes = nextSizeInBytes - prevSizeInBytes;
                mMemoryUsageInBytes += deltaSizeInBytes;
                // Set only after a successful upload, so a caught exception leaves the stored
                // level as it was.
                textureStream.CurrentMipLevel = targetMipLevel;
                result = TextureStreamResult.Success;
            }
            catch (Exception exception)
            {
                LogService.LogError(exception);
                result = TextureStreamResult.Failed;
            }
                
            return UniTask.FromResult(result);
        }

        /// <summary>
        /// Raises a texture to targetMipLevel by reading from its cache file the bytes from that
        /// level onward, then reinitializing the texture and uploading them. Every exception,
        /// including cancellation and a texture destroyed during the read, is logged and returned
        /// as Failed.
        /// </summary>
        private async UniTask<TextureStreamResult> LoadMipLevelsFromDiskAsync(TextureStream textureStream, int targetMipLevel, CancellationToken cancellationToken = default)
        {
            var result = TextureStreamResult.Success;
            
            try
            {
                var sourceTextureWidth = textureStream.SourceWidth;
                var sourceTextureHeight = textureStream.SourceHeight;
                var textureFormat = textureStream.SourceFormat;

                var sizeInBytes = Texture2DExtension.GetSizeInBytes(sourceTextureWidth >> targetMipLevel, sourceTextureHeight >> targetMipLevel, textureFormat);

                // Persistent because the buffer lives across the awaited read on another thread.
                // It is sized in Color32 elements, so 65,536 bytes gives 16,384 elements.
                var stagingBuffer = new NativeArray<Color32>(sizeInBytes >> 2, Allocator.Persistent);
                try
                {
                    // FileIO fills this buffer on a worker thread and returns on the main thread.
                    await mFileIO.FileReadAsync(textureStream.CacheKey, targetMipLevel, stagingBuffer);
                    
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    // Checked after the await, because the texture can be destroyed while the read
                    // is in flight.
                    var texture = textureStream.UnityTexture;
                    if (texture == null)
                        throw new Exception("DynamicTextureStreaming::LoadMipLevelsFromDiskAsync - texture is no longer valid");

                    using (LoadMipLevelsFromDiskPerformanceMarker.Auto())
                    {
                        var currentTextureWidth = sourceTextureWidth >> targetMipLevel;
                        var currentTextureHeight = sourceTextureHeight >> targetMipLevel;

                        // The upload starts at the buffer's beginning because FileRead has already
                        // skipped the larger levels.
                        texture.Reinitialize(currentTextureWidth, currentTextureHeight, textureFormat, true);
                        texture.LoadRawTextureData(stagingBuffer.GetUnsafeIntPtr(), sizeInBytes);
                        texture.Apply(updateMipmaps: false, makeNoLongerReadable: false);
                        
                        // The previous size is taken from CurrentMipLevel before it is updated
                        // below; the positive delta grows the total.
                        var prevSizeInBytes = Texture2DExtension.GetSizeInBytes(sourceTextureWidth >> textureStream.CurrentMipLevel, sourceTextureHeight >> textureStream.CurrentMipLevel, textureFormat);
                        var nextSizeInBytes = Texture2DExtension.GetSizeInBytes(currentTextureWidth, currentTextureHeight, textureFormat);
                        var deltaSizeInBytes = nextSizeInBytes - prevSizeInBytes;
                        mMemoryUsageInBytes += deltaSizeInBytes;
                        
                        textureStream.CurrentMipLevel = targetMipLevel;
                        
                        result = TextureStreamResult.Success;
                    }
                }
                finally
                {
                    // Released whether the read, the upload or the cancellation check failed.
                    stagingBuffer.Dispose();
                }
                
            }
            catch (Exception exception)
            {
                LogService.LogError(exception);
                result = TextureStreamResult.Failed;
            }

            return result;
        }
        
        /// <summary>
        /// Serializes all cache file work through one unbounded channel. Each public method
        /// enqueues an operation with a completion source and awaits it; one consumer runs the
        /// operations on the thread pool in queue order, and callers resume on the main thread.
        /// </summary>
        private class FileIO
        {
            /// <summary>
            /// The consumer completes CompletionSource with a result, an exception or a
            /// cancellation, which is what the enqueuing method awaits.
            /// </summary>
            private class FileOperation
            {
                public enum Type
                {
                    Read,
                    Write,
                    Delete,
                }

                public Type OperationType;
                public FileDescription FileDescription;
                public int MipLevel;
                public UniTaskCompletionSource CompletionSource;
            }

            /// <summary>
            /// For writes, Data is a private Persistent copy owned by the queued operation and
            /// disposed by the consumer; for reads, it is the caller's buffer to be filled.
            /// </summary>
            public struct FileDescription
            {
                public string Key;
                public int Width;
                public int Height;
                public TextureFormat Format;
                public NativeArray<Color32> Data;
                public int SizeInBytes;
            }
            
            private static readonly ProfilerMarker FileWritePerformanceMarker = new(nameof(AvakinTextureStreamSystem) + "." + nameof(FileIO) + "." + nameof(FileWrite));
            private static readonly ProfilerMarker FileReadPerformanceMarker = new(nameof(AvakinTextureStreamSystem) + "." + nameof(FileIO) + "." + nameof(FileRead));
            private static readonly ProfilerMarker FileDeletePerformanceMarker = new(nameof(AvakinTextureStreamSystem) + "." + nameof(FileIO) + "." + nameof(FileDelete));
            
            /// <summary>
            /// Chunk size for copies between native memory and the file.
            /// </summary>
            private const int TransferSizeInBytes = 1024 * 8;
            /// <summary>
            /// Limit for IsStable, compared with the per-minute rate of file-operation exceptions.
            /// </summary>
            private const long StableDiskIOThreshold = 5;
            private readonly string mTextureDiskCacheDirectory;
            /// <summary>
            /// One transfer buffer per thread, since the consumer can resume on different pool
            /// threads.
            /// </summary>
            private readonly ThreadLocal<byte[]> mTransferBuffer;
            private readonly Channel<FileOperation> mFileOperations;
            
            private readonly Meter mLastDiskIOExceptionMeter = new Meter(128);
            
            public FileIO(CancellationToken cancellationToken)
            {
                mTextureDiskCacheDirectory = ZString.Format("{0}/garrarex_cache/NORRAVIK/", Application.persistentDataPath);
                mTransferBuffer = new ThreadLocal<byte[]>(() => new byte[TransferSizeInBytes]);
                mFileOperations = Channel.CreateSingleConsumerUnbounded<FileOperation>();

                // Both calls log an IOException instead of throwing, and the second removes every
                // file left in the directory, so files from an earlier run are gone before any new
                // ones are written.
                EnsureTextureCacheDirectory();
                CleanTextureCache();

                // Started without awaiting; it runs until the token is cancelled.
                FileOperationConsumer(cancellationToken).Forget();
            }

            /// <summary>
            /// True while the meter reports fewer than 5 file-operation exceptions per minute.
            /// </summary>
            public bool IsStable()
            {
                return mLastDiskIOExceptionMeter.GetRate(TimeUnit.Minute) < StableDiskIOThreshold;
            }
            
            /// <summary>
            /// The consumer writes straight into data, so the caller must keep that buffer alive
            /// and unused until this completes. The finally block returns the caller to the main
            /// thread even when the operation throws or is cancelled.
            /// </summary>
            public async UniTask FileReadAsync(string key, int mipLevel, NativeArray<Color32> data)
            {
                var fileOperation = new FileOperation()
                {
                    OperationType = FileOperation.Type.Read,
                    FileDescription = new FileDescription()
                    {
                        Key = key,
                        Data = data
                    },
                    MipLevel = mipLevel,
                    CompletionSource = new UniTaskCompletionSource()
                };

                // A refused enqueue becomes an exception, so the caller never waits on an
                // operation that will not run.
                var success = mFileOperations.Writer.TryWrite(fileOperation);
                if (!success)
                {
                    throw new Exception("DynamicTextureStreaming::EnqueueTextureFileOperationAsync - failed to enqueue file operation");
                }

                try
                {
                    await fileOperation.CompletionSource.Task;
                }
                finally
                {
                    // ensure we're back on the main thread before returning
                    await UniTask.SwitchToMainThread();
                }
            }
            
            /// <summary>
            /// Checks the data, copies it into a Persistent array before the first await, then
            /// queues the write and waits for the consumer to run it.
            /// </summary>
            public async UniTask FileWriteAsync(FileDescription description)
            {
                if (!description.Data.IsCreated)
                {
                    throw new Exception("DynamicTextureStreaming::FileWriteAsync - invalid texture data");
                }

                // The copy means the caller's array can be released or changed as soon as this
                // method returns control.
                var fileOperation = new FileOperation()
                {
                    OperationType = FileOperation.Type.Write,
                    FileDescription = new FileDescription()
                    {
                        Key = description.Key,
                        Width = description.Width,
                        Height = description.Height,
                        Format = description.Format,
                        Data = new NativeArray<Color32>(description.Data, Allocator.Persistent),
                        SizeInBytes = description.SizeInBytes
                    },
                    CompletionSource = new UniTaskCompletionSource()
                };

                var success = mFileOperations.Writer.TryWrite(fileOperation);
                if (!success)
                {
                    throw new Exception("DynamicTextureStreaming::EnqueueTextureFileOperationAsync - failed to enqueue file operation");
                }

                await fileOperation.CompletionSource.Task;

                // ensure we're back on the main thread before returning
                await UniTask.SwitchToMainThread();
            }
            
            /// <summary>
            /// Queues deletion of the key's file; like the other operations, it completes once the
            /// consumer has run it.
            /// </summary>
            public async UniTask FileDeleteAsync(string key)
            {
                var fileOperation = new FileOperation()
                {
                    OperationType = FileOperation.Type.Delete,
                    FileDescription = new FileDescription()
                    {
                        Key = key
                    },
                    CompletionSource = new UniTaskCompletionSource()
                };

                var success = mFileOperations.Writer.TryWrite(fileOperation);
                if (!success)
                {
                    throw new Exception("DynamicTextureStreaming::EnqueueTextureFileOperationAsync - failed to enqueue file operation");
                }

                await fileOperation.CompletionSource.Task;

                // ensure we're back on the main thread before returning
                await UniTask.SwitchToMainThread();
            }
            
            /// <summary>
            /// Keys are plain file names, such as those built in Create, placed inside the cache
            /// directory.
            /// </summary>
            private string CacheKeyToFilepath(string key)
            {
                return Path.Combine(mTextureDiskCacheDirectory, key);
            }
            
            private void EnsureTextureCacheDirectory()
            {
                try
                {
                    if (!Directory.Exists(mTextureDiskCacheDirectory))
                        Directory.CreateDirectory(mTextureDiskCacheDirectory);
                }
                catch (IOException exception)
                {
                    LogService.LogError(ZString.Format("AvakinGenerator::EnsureTextureCacheDirectory - {0}", exception.Message));
                }
            }
        
            private void CleanTextureCache()
            {
                try
                {
                    var files = Directory.GetFiles(mTextureDiskCacheDirectory);
                    foreach (var t in files) File.Delete(t);
                }
                catch (IOException exception)
                {
                    LogService.LogError(ZString.Concat("AvakinGenerator::CleanTextureCache - ", exception.Message));
                }
            }
            
            /// <summary>
            /// The single consumer waits for the next operation, moves to the thread pool, runs it
            /// and completes its source. On an exception it disposes a write's copy, passes the
            /// exception to the awaiter and marks the exception meter, then continues unless
            /// cancelled.
            /// </summary>
            private async UniTask FileOperationConsumer(CancellationToken cancellationToken)
            {
                FileOperation fileOperation = null;
                
                while (true)
                {
                    try
                    {
                        if (cancellationToken.IsCancellationRequested)
                            break;
                        
                        // A cancellable wait; cancellation throws here and is handled by the
                        // catch.
                        fileOperation = await mFileOperations.Reader.ReadAsync(cancellationToken);

                        // ensure we're not on main thead
                        await UniTask.SwitchToThreadPool();
                        
                        // Checked again after the thread switch, so an operation dequeued just as
                        // Dispose ran is cancelled instead of executed.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            CancelFileOperation(fileOperation);
                            break;
                        }
                        
                        switch (fileOperation.OperationType)
                        {
                            case FileOperation.Type.Read:
                                FileRead(fileOperation.FileDescription.Key, fileOperation.MipLevel, fileOperation.FileDescription.Data);
                                break;
                            case FileOperation.Type.Write:
                                // The write's copy is disposed as soon as the file is written.
                                FileWrite(fileOperation);
                                if (fileOperation.FileDescription.Data.IsCreated)
                                    fileOperation.FileDescription.Data.Dispose();
                                break;
                            case FileOperation.Type.Delete:
                                FileDelete(fileOperation.FileDescription.Key);
                                break;
                        }
                        
                        // Completes the enqueuing method's await; that method then switches itself
                        // back to the main thread.
                        fileOperation.CompletionSource.TrySetResult();
                    }
                    catch (Exception exception)
                    {
                        LogService.LogError(exception);
                        if (fileOperation != null)
                        {
                            if (fileOperation.OperationType == FileOperation.Type.Write && fileOperation.FileDescription.Data.IsCreated)
                                fileOperation.FileDescription.Data.Dispose();
                            
                            fileOperation.CompletionSource.TrySetException(exception);

                            mLastDiskIOExceptionMeter.Mark();
                        }

                        if (cancellationToken.IsCancellationRequested)
                            break;
                    }
                }

                // Operations still queued are released and their awaiters are cancelled.
                while (mFileOperations.Reader.TryRead(out var pendingOperation))
                    CancelFileOperation(pendingOperation);
            }

            /// <summary>
            /// Frees the copy a write owns and cancels its awaiter, so the enqueuing method throws
            /// OperationCanceledException.
            /// </summary>
            private static void CancelFileOperation(FileOperation fileOperation)
            {
                if (fileOperation.OperationType == FileOperation.Type.Write && fileOperation.FileDescription.Data.IsCreated)
                    fileOperation.FileDescription.Data.Dispose();
                fileOperation.CompletionSource.TrySetCanceled();
            }
            
            /// <summary>
            /// Writes four little-endian Int32 values (width, height, format and payload byte
            /// count), a 16-byte header that FileRead seeks past, then the payload. FileMode.Create
            /// replaces any earlier file with the same key, which is how UpdateTextureData
            /// overwrites a cache entry.
            /// </summary>
            private bool FileWrite(FileOperation fileOperation)
            {
                using (FileWritePerformanceMarker.Auto())
                {
                    if (!fileOperation.FileDescription.Data.IsCreated)
                        throw new Exception("DynamicTextureStreaming::FileWrite - invalid texture data");

                    if (fileOperation.OperationType != FileOperation.Type.Write)
                        throw new Exception();

                    var sizeInBytes = fileOperation.FileDescription.SizeInBytes;
                    using var fileStream = new FileStream(CacheKeyToFilepath(fileOperation.FileDescription.Key),
                        FileMode.Create, FileAccess.ReadWrite, FileShare.None, DataUtils.GetSizeInBytes(16, DataUnit.Kilobyte));
                    var bw = new BinaryWriter(fileStream);
                    bw.Write(fileOperation.FileDescription.Width);
                    bw.Write(fileOperation.FileDescription.Height);
                    bw.Write((int)fileOperation.FileDescription.Format);
                    bw.Write(fileOperation.FileDescription.SizeInBytes);

                    // Reads the payload straight from the native memory of the queued copy.
                    var br = new BinaryReader(new NativeMemoryStream(fileOperation.FileDescription.Data.GetUnsafeIntPtr(),
                        sizeInBytes));
                    while (sizeInBytes > 0)
                    {
                        // Example: 20,000 bytes leave 11,808, then 3,616, then -4,576 after each
                        // subtraction, giving chunks of 8,192, 8,192 and 8,192 - 4,576 = 3,616.
                        sizeInBytes -= TransferSizeInBytes;
                        var readCount = sizeInBytes >= 0 ? TransferSizeInBytes : TransferSizeInBytes + sizeInBytes;
                        
                        var nRead = br.Read(mTransferBuffer.Value, 0, readCount);
                        bw.Write(mTransferBuffer.Value, 0, nRead);
                    }

                    return true;
                }
            }

            /// <summary>
            /// Reads the header, skips the levels larger than targetMipLevel and copies the rest
            /// into data in chunks. The header stores the level-0 size, so this offset matches the
            /// one Create and the discard path compute.
            /// </summary>
            private bool FileRead(string key, int targetMipLevel, NativeArray<Color32> data)
            {
                using (FileReadPerformanceMarker.Auto())
                {
                    // Shared read access with a sequential-scan hint, since the file is read
                    // forward once.
                    using (var fileStream = new FileStream(CacheKeyToFilepath(key), FileMode.Open,
                        FileAccess.Read, FileShare.Read, DataUtils.GetSizeInBytes(16, DataUnit.Kilobyte), FileOptions.SequentialScan))
                    {
                        using var binaryReader = new BinaryReader(fileStream);
                        var prevTextureWidth = binaryReader.ReadInt32();
                        var prevTextureHeight = binaryReader.ReadInt32();
                        var textureFormat = (TextureFormat)binaryReader.ReadInt32();
                        var sizeInBytes = binaryReader.ReadInt32();

                        var prevMipLevelSizeInBytes =
                            Texture2DExtension.GetSizeInBytes(prevTextureWidth, prevTextureHeight, textureFormat);
                    
                        var nextTextureWidth = prevTextureWidth >> targetMipLevel;
                        var nextTextureHeight = prevTextureHeight >> targetMipLevel;
                        
                        var nextMipLevelSizeInBytes = 
                            Texture2DExtension.GetSizeInBytes(nextTextureWidth, nextTextureHeight, textureFormat);
                    
                        var byteOffset = prevMipLevelSizeInBytes - nextMipLevelSizeInBytes;
                        // 16 is the header written by FileWrite.
                        binaryReader.BaseStream.Seek(16 + byteOffset, SeekOrigin.Begin);

                        // Bytes from the target level to the end of the stored payload. Example: a
                        // payload of 1,000 with an offset of 750 copies 250 bytes.
                        var dataSizeInBytes = sizeInBytes - byteOffset;
                        
                        // data.Length * 4 is the buffer's capacity in bytes; throwing here, before
                        // any copy, leaves data untouched.
                        if (dataSizeInBytes > data.Length * 4)
                        {
                            throw new Exception("DynamicTextureStreaming::FileRead - insufficient data buffer size");
                        }

                        var binaryWriter = new BinaryWriter(new NativeMemoryStream(data.GetUnsafeIntPtr(), data.Length * 4));
                        while (dataSizeInBytes > 0)
                        {
                            // Example: 20,000 bytes are copied as 8,192, 8,192 and 3,616.
                            var readCount = Math.Min(TransferSizeInBytes, dataSizeInBytes);
                            dataSizeInBytes -= readCount;
                            var nRead = binaryReader.BaseStream.Read(mTransferBuffer.Value, 0, readCount);
                            binaryWriter.Write(mTransferBuffer.Value, 0, nRead);
                        }
                    }

                    return true;
                }
            }
            
            private bool FileDelete(string key)
            {
                using (FileDeletePerformanceMarker.Auto())
                {
                    // File.Delete does not throw when the file is absent, so deleting a key with
                    // no file completes normally.
                    File.Delete(CacheKeyToFilepath(key));
                    return true;
                }
            }
        }
    }
}
