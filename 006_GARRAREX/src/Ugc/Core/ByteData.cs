/*
 * Holds one downloadable byte resource and tracks its load state through LoadStatus. Load either
 * resolves a local-scheme URL synchronously through Utils or requests the URL from
 * ResourceManager, and can pull one named entry out of a downloaded zip. A failed download is
 * retried after its cached entry is purged. GetBytes calls Load and then polls Status until it
 * leaves LOADING, so callers need not call Load first. Unload hands the bytes back to
 * ResourceManager and resets the attempt counter, so the resource can be loaded again later.
 */
using System;
using System.IO;
using System.IO.Compression;
using Cysharp.Text;
using UnityEngine;
using GARRAREX;
using GARRAREX.Data.Resources;
using static GARRAREX.Services;
using Cysharp.Threading.Tasks;
using Debug = UnityEngine.Debug;

namespace Ugc.Core
{
    public class ByteData
    {
        /// <summary>
        /// Fixed bytes given to the private constructor by DefaultTexture; that instance starts in
        /// DEFAULT, so Load returns at once and GetBytes returns these bytes.
        /// </summary>
        private static readonly byte[] _defaultTexture = new byte[]
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52, 0x00, 0x00, 0x00, 0x01,
            0x00, 0x00, 0x00, 0x01, 0x08, 0x02, 0x00, 0x00, 0x00, 0x90, 0x77, 0x53, 0xDE, 0x00, 0x00, 0x00, 0x09, 0x70, 0x48, 0x59,
            0x73, 0x00, 0x00, 0x2E, 0x23, 0x00, 0x00, 0x2E, 0x23, 0x01, 0x78, 0xA5, 0x3F, 0x76, 0x00, 0x00, 0x00, 0x0C, 0x49, 0x44,
            0x41, 0x54, 0x08, 0x99, 0x63, 0xF8, 0xFF, 0xFF, 0x3F, 0x00, 0x05, 0xFE, 0x02, 0xFE, 0x58, 0xF2, 0x6B, 0x0E, 0x00, 0x00,
            0x00, 0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82
        };
        
        /// <summary>
        /// Shared by every ResourceManager request this class issues; it is configured once in the
        /// static constructor before any instance exists.
        /// </summary>
        private static readonly ResourceOptions ResourceOptions;

        public readonly string Name;
        private readonly string _url;
        private readonly string _archiveFilename;
        
        public LoadStatus Status { get; private set; }
        private byte[] _bytes;

        /// <summary>
        /// Counts requests issued since construction or the last Unload; Load refuses to retry a
        /// FAILED resource once this reaches MaxLoadAttempts.
        /// </summary>
        private int _loadAttempts;
        private const int MaxLoadAttempts = 5;
        
        static ByteData()
        {
            ResourceOptions = ResourceOptions.Default();
            ResourceOptions.SetBehaviour(ResourceOptions.Behaviour.NONE);
            ResourceOptions.SetAllChannelMask();
        }
        
        /// <summary>
        /// Empty placeholder: it is READY with no bytes and no URL, so Load returns at once,
        /// GetBytes yields null and Unload skips it because Name is empty.
        /// </summary>
        public ByteData()
        {
            Name = "";
            Status = LoadStatus.READY;
        }

        /// <summary>
        /// Used to represent default Texture
        /// </summary>
        private ByteData(byte[] bytes)
        {
            Name = "";
            Status = LoadStatus.DEFAULT;
            _bytes = bytes;
        }

        /// <summary>
        /// Used for individual Bytes Data resource
        /// </summary>
        public ByteData(string name, string url)
        {
            Name = name;
            _url = url;
            Status = LoadStatus.NOT_LOADED;
        }

        /// <summary>
        /// Used for individual Bytes Data resource which are embedded in a Zip Archive.
        /// </summary>
        public ByteData(string name, string url, string archiveFilename) : this(name, url)
        {
            _archiveFilename = archiveFilename;
        }

        /// <summary>
        /// Load can be called multiple times; it only loads again after a failure, up to a limited number of attempts.
        /// GetBytes calls Load before it runs in case Load has not been called yet.
        /// Therefore it supports lazy loading
        /// </summary>
        public void Load()
        {
            // Only NOT_LOADED, or FAILED with attempts left, goes on to a new load; READY, LOADING
            // and DEFAULT return here, so repeated Load and GetBytes calls issue no duplicate
            // requests.
            if (Status != LoadStatus.NOT_LOADED)
            {
                if (Status != LoadStatus.FAILED)
                {
                    return;
                }

                if (_loadAttempts >= MaxLoadAttempts)
                {
                    return;
                }
            }

            // Local-scheme URLs never reach ResourceManager and are not counted as an attempt: a
            // recognised one fills the bytes synchronously and stays READY, and an unrecognised
            // one ends FAILED.
            if (_url.StartsWith("avacraft://"))
            {
                Status = LoadStatus.READY;
                if (Utils.IsAvacraftUrl(_url))
                {
                    _bytes = Utils.GetAvacraftUrl(_url);
                    return;
                }

                Status = LoadStatus.FAILED;
                LogService.LogError(
                    ZString.Format("UGC Byte Data failed to recognise local resource '{0}' from: '{1}'", Name, _url),
                    file: "C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Ugc\\Core\\ByteData.cs"
                );
                return;
            }

            // Set before the request, so a GetBytes that arrives meanwhile returns early from Load
            // and waits instead of issuing a second request.
            Status = LoadStatus.LOADING;

            ResourceManager.Get<byte[]>(_url, ResourceOptions, future =>
            {
                if (future.IsSuccess)
                {
                    if (string.IsNullOrEmpty(_archiveFilename)) 
                    {
                        _bytes = future.Get();
                    }
                    else
                    {
                        // Entries are matched by Name and the first match is kept; with no match
                        // the bytes stay unset, and the status line below turns that into DEFAULT.
                        using var zipArchive = Utils.ConvertZipArchive(future.Get(), _url);
                        foreach (var archiveEntry in zipArchive.Entries)
                        {
                            if (archiveEntry.Name == _archiveFilename)
                            {
                                using var memoryStream = new MemoryStream();
                                using var entryStream = archiveEntry.Open();
                                entryStream.CopyTo(memoryStream);
                                _bytes = memoryStream.ToArray();
                                break;
                            }
                        }
                    }

                    // When no bytes were set, for example because no archive entry matched, the
                    // result is DEFAULT rather than READY, and GetBytes then returns null.
                    Status = _bytes != null ? LoadStatus.READY : LoadStatus.DEFAULT;
                }
                else
                {
                    Status = LoadStatus.FAILED;
                    LogService.LogError(
                        ZString.Format("UGC Byte Data failed to download '{0}' from: '{1}'", Name, _url),
                        file: "C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Ugc\\Core\\ByteData.cs"
                    );
                }

                // The nested Load sets LOADING again before this callback ends, so a GetBytes that
                // is already waiting keeps waiting through the retries.
                if (Status == LoadStatus.FAILED && _loadAttempts < MaxLoadAttempts)
                {
                    LogService.Log(ZString.Format("UGC Byte Data attempting again to download '{0}' from: '{1}'. Attempt {2} of {3}.", Name, _url, _loadAttempts, MaxLoadAttempts), file: "C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Ugc\\Core\\ByteData.cs");
                    ResourceManager.Purge<byte[]>(_url);
                    Load();
                }
            });

            // Counted after the request is issued; with MaxLoadAttempts at 5, Load stops retrying
            // a FAILED resource once five requests have been counted.
            _loadAttempts++;
        }

        public void Unload()
        {
            // Only READY and FAILED resources with a non-empty Name are released, and the counter
            // reset gives a later Load the full attempt budget again; the unnamed placeholder and
            // default-texture instances are never touched.
            switch (Status)
            {
                case LoadStatus.READY:
                case LoadStatus.FAILED:
                    if (Name != "")
                    {
                        Status = LoadStatus.NOT_LOADED;
                        ResourceManager.Unload(_bytes);
                        _bytes = null;
                        _loadAttempts = 0;
                    }

                    break;
            }
        }

        /// <summary>
        /// Retrieves the resource Bytes.
        /// Will call Load automatically if Load has not been called.
        /// Supports lazy loading.
        /// </summary>
        public async UniTask<byte[]> GetBytes()
        {
            Load();

            // Status is polled each frame; the array returned is null when the load ended FAILED,
            // or DEFAULT without bytes.
            if (Status == LoadStatus.LOADING)
            {
                await UniTask.WaitWhile(() => Status == LoadStatus.LOADING);
            }
            
            return _bytes;
        }

        /// <summary>
        /// Each call returns a new instance, and all of them share the same static byte array.
        /// </summary>
        public static ByteData DefaultTexture()
        {
            return new ByteData(_defaultTexture);
        }
    }
}
