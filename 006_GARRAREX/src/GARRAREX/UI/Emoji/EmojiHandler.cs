/*
 * Loads an emoji package (a zip holding data.json plus images), builds a character trie and
 * TextMeshPro sprite tables from it, and then rewrites, measures and strips chat text so emojis
 * show as sprites packed into dynamic atlases. Awake subscribes to the "Emoji" configuration; the
 * first config callback runs Init, which finds the zip under the persistent data path, extracts it
 * from streaming files or downloads it, and then LoadZip opens it into the static s_ZipFileHandle
 * and LoadJson fills the key dictionary, trie, emoticons and categories. Text components call
 * RequestEmojis to register the emojis they show. LateUpdate hands queued emojis to the atlas
 * handler, counts down to an optional repack and applies atlas changes. The text methods share the
 * static m_StringBuilder, so each call overwrites the buffer the previous one built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Chat.UI.Emojis;
using Chat.UI.Interaction;
using Cysharp.Text;
using Google.Protobuf.Collections;
using UnityEngine;
using Unity.SharpZipLib.Zip;
using JsonFx.Json;
using GARRAREX.UI.Components;
using GARRAREX.UI.DynamicAtlas;
using Brivator;
using GARRAREX.Android;
using GARRAREX.Streaming;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.Utils.Extensions;
using RTLSupport;
using TMPro;
using ZipEntry = ICSharpCode.SharpZipLib.Zip.ZipEntry;

namespace GARRAREX.UI.Emoji
{
    #region Handler

    public class EmojiHandler : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Single char written into InterpretEmojis output for each recognized emoji sequence, so
        /// one output char stands for the whole sequence and replacement positions line up with the
        /// output string.
        /// </summary>
        public const string EMOJI_PLACEHOLDER = "\uE000";
        /// <summary>
        /// Numeric and string forms of the Unicode replacement character; InterpretEmojis writes
        /// the string form where a surrogate pair matches no known emoji.
        /// </summary>
        public const int INVALID_EMOJI_INT = 0xFFFD;
        public const string INVALID_EMOJI = "\uFFFD";

        /// <summary>
        /// Name of the room variable OnEnterRoom reads to decide whether emojis are allowed in the
        /// room just entered.
        /// </summary>
        private const string ROOM_VARIABLE_KEY = "emoji_enabled";
        private const string DefaultDataFile = "Chat/emoji-test";
        private const string GroupLineStart = "# group: ";
        private const string FullyQualifiedIdentifier = "fully-qualified";
        private const char CodeEndChar = ';';
        private const char CommentCharacter = '#';

        /// <summary>
        /// Base of the keys LoadJson hands out: the entry at zero-based position n in the "emojis"
        /// array gets EMOJI_KEY_START + n, e.g. the third entry gets 0x100002. The same int is
        /// stored on the trie node that ends the sequence and indexes m_EmojiDict.
        /// </summary>
        public const int EMOJI_KEY_START = 0x100000;

        #endregion

        #region Statics

        /// <summary>
        /// Built in Init from Config.regex and used only by the static RemoveEmojis(string); stays
        /// as it was when the config has no regex.
        /// </summary>
        private static Regex s_Regex = null;

        /// <summary>
        /// Static handle on the open package; OpenZipFile refuses a second open while it is set. It
        /// is handed to EmojiAtlasHandler in LoadJson, so it has to stay open while atlases load
        /// images, and is closed in OnDestroy or when LoadJson fails.
        /// </summary>
        private static ZipFile s_ZipFileHandle = null;

        /// <summary>
        /// Set in Awake; GetZipPath combines it with the version, so nothing may build a zip path
        /// before Awake has run.
        /// </summary>
        private static string m_RootPath = null;

        /// <summary>
        /// Scratch buffer shared by static and instance text methods; each method resets it, so a
        /// result must be turned into a string before the next call.
        /// </summary>
        private static readonly StringBuilder m_StringBuilder = new StringBuilder();

        /// <summary>
        /// Used only by GetNonPrintableCharCount in rich-text mode, where RichTextFixer.FindTag
        /// needs this builder type.
        /// </summary>
        private static readonly RTLSupport.FastStringBuilder m_FastStringBuilder = new RTLSupport.FastStringBuilder(32);

        #endregion

        #region Members
        //  EMOJI STRUCTURE
        private EmojiNode m_RootNode = new EmojiNode(-1);

        /// <summary>
        /// BMP chars that are not surrogates but can still begin an emoji sequence; InterpretEmojis
        /// and FindNextEmoji only try a trie match on a surrogate or a member of this set.
        /// </summary>
        private HashSet<char> m_NonSurrogateChars = new HashSet<char>();

        /// <summary>
        /// Created in Awake over m_RootNode; it walks the trie one char at a time and must be Reset
        /// before each match attempt.
        /// </summary>
        private EmojiReplacementBuilder m_EmojiReplacementBuilder;

        //  EMOJI DATA
        private Dictionary<int, EmojiData> m_EmojiDict = new Dictionary<int, EmojiData>();

        /// <summary>
        /// Maps an emoticon token to the UTF-16 text of its emoji; several tokens can share one
        /// value, but a token listed twice makes Dictionary.Add throw and fails the whole load.
        /// </summary>
        private Dictionary<string, string> m_EmoticonDict = new Dictionary<string, string>();

        /// <summary>
        /// Emojis registered by some component that have no atlas segment yet; the Contains checks
        /// in RequestEmojis keep each emoji in the list once, and PackPendingEmojis drains it in
        /// the next LateUpdate.
        /// </summary>
        private List<EmojiData> m_PendingEmojis = new List<EmojiData>();

        /// <summary>
        /// Picker categories in data.json order; a category is kept only if at least one of its ids
        /// matches a loaded emoji.
        /// </summary>
        private List<EmojiCategory> m_categories = new List<EmojiCategory>();

        /// <summary>
        /// Set at the end of PrewarmEmojis; a second run of the coroutine exits at once when it is
        /// true.
        /// </summary>
        private bool m_EmojisReady;

        /// <summary>
        /// Set once the recent emojis have gone through the prewarm text, before any category is
        /// processed.
        /// </summary>
        private bool m_RecentEmojisReady;

        //  EMOJI RENDERING
        private EmojiAtlasHandler m_EmojiAtlasHandler;

        /// <summary>
        /// Read from "emoji_size"; width and height in pixels of the placeholder glyph and the cell
        /// size handed to the atlas handler.
        /// </summary>
        private int m_EmojiSize;

        /// <summary>
        /// Set when the repack timer runs out or by TriggerRepack, and consumed by the next
        /// LateUpdate.
        /// </summary>
        private bool m_RepackNextUpdate;

        /// <summary>
        /// Makes the next repack skip the active-ratio threshold test; only TriggerRepack sets it.
        /// </summary>
        private bool m_ForceRepack;

        /// <summary>
        /// One sprite asset per atlas, added by CreateSpriteAsset and removed by
        /// DestroySpriteAtlas, so emoji moves can find the asset that owns an atlas.
        /// </summary>
        private Dictionary<DynamicAtlas<EmojiSegment>, TMP_SpriteAsset>
            m_SpriteAssetsLookup =
                new Dictionary<DynamicAtlas<EmojiSegment>, TMP_SpriteAsset>();

        /// <summary>
        /// Sprite assets whose glyph or character tables changed; UpdateSpriteAssets renumbers each
        /// one, rebuilds its lookups and empties the set.
        /// </summary>
        private HashSet<TMP_SpriteAsset> m_DirtySpriteAssets = new HashSet<TMP_SpriteAsset>();

        /// <summary>
        /// Square glyph living in the default sprite asset; ResetCharacter points each emoji
        /// character at it until the emoji's image sits in an atlas.
        /// </summary>
        private TMP_SpriteGlyph m_DefaultGlyph = new TMP_SpriteGlyph();

        //  EMOJI CONFIG
        private bool m_EnabledInCurrentRoom;

#endregion

#region Debug

        /// <summary>
        /// Scroll state for the atlas list in the debug window; kept in a static because
        /// DebugVUWindow is static and is redrawn each GUI pass.
        /// </summary>
        private static Vector2 s_DebugVUScrollPosition = Vector2.zero;

#endregion

#region Properties

        /// <summary>
        /// True only after LoadJson completes; LateUpdate and both RequestEmojis overloads do
        /// nothing until then, and a failed load sets it back to false.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Stored by EmojiConfigListener; null until the first successful config read, which
        /// LateUpdate and IsEnabled test for.
        /// </summary>
        private ConfigurationClasses.Emoji Config { get; set; }

        /// <summary>
        /// Needs the global flag and, when scene_restriction is on, the flag from the current room;
        /// e.g. enabled with scene_restriction in a room lacking the variable gives false, while
        /// enabled without scene_restriction gives true in any room.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (Config == null)
                {
                    return false;
                }

                return Config.enabled && (!Config.scene_restriction || m_EnabledInCurrentRoom);
            }
        }

        public int EmojiSize
        {
            get { return m_EmojiSize; }
        }

        public int EmojiCount
        {
            get { return m_EmojiDict.Count; }
        }

        public int NonSurrogateCharCount
        {
            get { return m_NonSurrogateChars?.Count ?? 0; }
        }

        /// <summary>
        /// Seconds left before auto-repack sets m_RepackNextUpdate; counted down in LateUpdate and
        /// reloaded by ResetRepackTimer.
        /// </summary>
        public float RepackTimer { get; private set; }

        /// <summary>
        /// Length of the longest id sequence seen while building the trie; only grows, since each
        /// sequence is compared with Mathf.Max.
        /// </summary>
        public int MaxCharCount { get; private set; }

        public EmojiAtlasHandler AtlasHandler
        {
            get { return m_EmojiAtlasHandler; }
        }

#endregion

#region Unity Msgs

        /// <summary>
        /// Builds the replacement builder here, before any config arrives, because LoadJson only
        /// sets flags on it and the text methods use it directly.
        /// </summary>
        private void Awake()
        {
            // Packages live under persistent data so a downloaded zip survives restarts;
            // GetZipPath appends the versioned file name to this folder.
            m_RootPath = Path.Combine(Application.persistentDataPath, "emoji");

            // separate folder per texture format on mobile
            if (Valmetix.StreamingFiles.OnMobile)
            {
                m_RootPath = Path.Combine(m_RootPath, EmojiAtlasHandler.GetTextureFormat().ToString().ToLower());
            }

            m_EmojiReplacementBuilder = new EmojiReplacementBuilder(m_RootNode);
            Services.Configuration.AddListener(
                "Emoji", EmojiConfigListener);
        }

        /// <summary>
        /// Stores the config, starts Init when emojis may be used somewhere and a package version
        /// is set, and then unsubscribes. A failed read returns before RemoveListener, so the
        /// listener stays for the next change.
        /// </summary>
        private void EmojiConfigListener(string key, Configuration.ValueOverrideLevel value)
        {
            if (!Services.Configuration.GetValue("Emoji", out ConfigurationClasses.Emoji emojiConfig))
            {
                DebugAssert.Message("EmojiHandler::EmojiConfigListener - Failed to get emoji config");
                return;
            }

            Config = emojiConfig;

            // Config is stored even when Init is skipped, so IsEnabled still reflects the flags;
            // Init itself returns at once when IsInitialized is already true.
            if (!IsInitialized)
            {
                if (emojiConfig.enabled || emojiConfig.scene_restriction)
                {
                    //  Guard clause is to ensure emoji data has been set up
                    if (emojiConfig.version > -1)
                    {
                        Init();
                    }
                }
            }

            // Removed after the first successful read, so later config changes are not seen and
            // Config keeps the first values.
            Services.Configuration.RemoveListener(
                "Emoji", EmojiConfigListener);
        }

        /// <summary>
        /// Order per frame: send newly requested emojis to the atlas handler, count down the repack
        /// timer, repack if due, then Apply. A frame that sends pending emojis reloads the timer,
        /// so auto-repack only fires after repack_check_interval seconds without new loads.
        /// </summary>
        private void LateUpdate()
        {
            if (!IsInitialized || Config == null)
            {
                return;
            }

            if (PackPendingEmojis())
            {
                ResetRepackTimer();
            }
            else if (Config.auto_repack.enabled)
            {
                // E.g. with an interval of 60, the timer runs from 60 toward zero; the first frame
                // that finds it at or below zero sets the flag, which the block below handles in
                // that same frame.
                if (RepackTimer > 0f)
                {
                    RepackTimer -= Time.deltaTime;
                }
                else
                {
                    m_RepackNextUpdate = true;
                }
            }

            if (m_RepackNextUpdate)
            {
                ResetRepackTimer();
                // Repack runs only when atlases exist and GetActiveRatio is under
                // repack_threshold, unless forced; e.g. a threshold of 0.3 repacks at a ratio of
                // 0.25 and skips at 0.4.
                if (m_EmojiAtlasHandler.AtlasCount > 0)
                {
                    if (m_ForceRepack || m_EmojiAtlasHandler.GetActiveRatio() < Config.auto_repack.repack_threshold)
                    {
                        m_EmojiAtlasHandler.Repack();
                    }
                }

                // Both flags clear even when the repack was skipped, so the next attempt waits for
                // the timer to expire again.
                m_RepackNextUpdate = false;
                m_ForceRepack = false;
            }

            m_EmojiAtlasHandler.Apply();
        }

        /// <summary>
        /// Releases atlases, closes the shared zip handle and unhooks room events; the Exists check
        /// avoids touching a wrapper that was never created.
        /// </summary>
        private void OnDestroy()
        {
            m_EmojiAtlasHandler?.Dispose();
            CloseZipFile();
            if (Services.Ref.SmartFoxWrapper.Exists)
            {
                Services.SmartFoxWrapper.OnEnterRoom -= OnEnterRoom;
                Services.SmartFoxWrapper.OnLeaveRoom -= OnLeaveRoom;
            }
        }

#endregion

#region Init

        /// <summary>
        /// Looks for the versioned zip on disk, tries to extract it from streaming files, and
        /// downloads it when both fail; loading runs at once when the file exists or later from the
        /// download callback.
        /// </summary>
        private void Init()
        {
            if (!IsInitialized)
            {
                LogService.Log("EmojiHandler::Init - Begin");

                // The regex is optional; with an empty value s_Regex keeps whatever it held
                // before.
                if (!string.IsNullOrEmpty(Config.regex))
                {
                    s_Regex = new Regex(Config.regex);
                }

                // if already packaged in the application, extract package to save some milliseconds
                string path = GetZipPath(Config.version);

                // try on-device resolution texture format first
                if (!File.Exists(path))
                {
                    // The format-specific path is tried first and the generic one only when that
                    // extraction returns false; e.g. version 7 looks for
                    // emoji/<format>/package007.zip, then emoji/package007.zip, both written to
                    // the same local path.
                    if (!Valmetix.StreamingFiles.ExtractFile(ZString.Format("emoji/{0}/package{1:D3}.zip", EmojiAtlasHandler.GetTextureFormat().ToString().ToLower(), Config.version), path))
                    {
                        Valmetix.StreamingFiles.ExtractFile(ZString.Format("emoji/package{0:D3}.zip", Config.version), path);
                    }
                }

                // The download is asynchronous, so Init returns here and LoadZip runs from
                // DownloadFinishedCallback.
                if (!File.Exists(path))
                {
                    StartCoroutine(DownloadDataFile(path));
                    return;
                }

                LogService.Log(ZString.Format("EmojiHandler::Init - Emoji Package found at {0}", path));
                LoadZip();
            }
        }

        /// <summary>
        /// Waits frame by frame until an IResourceManager is registered, then requests the
        /// format-specific package only; the bytes reach disk through DownloadFinishedCallback.
        /// </summary>
        private IEnumerator DownloadDataFile(string path)
        {
            while (!ServiceLocator.Instance.HasService<IResourceManager>())
            {
                yield return null;
            }

            string downloadURL =
                Globals.ContentDataURL(
                    ZString.Format("emoji/{0}/package{1:D3}.zip", EmojiAtlasHandler.GetTextureFormat().ToString().ToLower(), Config.version));
            ResourceOptions ops = ResourceOptions.Default()
                .SetWriteMode(ResourceOptions.WriteMode.NONE);

            LogService.Log(ZString.Format("EmojiHandler::Init - Emoji Package unfound. Initiate download {0}",
                downloadURL));
            Services.ResourceManager?.Get<byte[]>(downloadURL, ops, DownloadFinishedCallback);
        }

        /// <summary>
        /// Creates the root folder if needed, writes the zip, deletes older package versions and
        /// loads the new one; any exception here is logged and leaves the handler uninitialized.
        /// </summary>
        private void DownloadFinishedCallback(Future<byte[]> future)
        {
            if (future.IsSuccess)
            {
                try
                {
                    LogService.Log("EmojiHandler::DownloadFinishedCallback - Download success!!");

                    //Make directory if needed
                    if (!Directory.Exists(m_RootPath))
                    {
                        Directory.CreateDirectory(m_RootPath);

                        LogService.Log(
                            ZString.Format("EmojiHandler::DownloadFinishedCallback - Root directory created: {0}",
                                m_RootPath));
                    }

                    //  Write package file
                    string path = GetZipPath(Config.version);
                    if (!File.Exists(path))
                    {
                        // FileMode.CreateNew would throw if the file appeared meanwhile; the
                        // Exists check above keeps an existing file and skips the write.
                        using (FileStream stream = new FileStream(path, FileMode.CreateNew, FileAccess.ReadWrite))
                        {
                            byte[] bytes = future.Get();
                            stream.Write(bytes, 0, bytes.Length);
                        }

                        LogService.Log(
                            ZString.Format("EmojiHandler::DownloadFinishedCallback - Write file success: {0}", path));
                    }

                    //  Remove previous packages if any exists
                    for (int version = Config.version - 1; version > -1; version--)
                    {
                        path = GetZipPath(version);
                        if (File.Exists(path))
                        {
                            File.Delete(path);

                            LogService.Log(ZString.Format(
                                "EmojiHandler::DownloadFinishedCallback - Removed previous package: {0}", path));
                        }
                    }

                    LoadZip();
                }
                catch (Exception e)
                {
                    LogService.LogError(
                        ZString.Format("EmojiHandler::DownloadFinishedCallback - Exception: {0}",
                            e.Message));
                }
            }
            else
            {
                LogService.LogError("EmojiHandler::DownloadFinishedCallback - Failed to download");
            }
        }

        /// <summary>
        /// If the zip does not open or has no data.json entry, LoadJson never runs and
        /// IsInitialized stays false.
        /// </summary>
        private void LoadZip()
        {
            string zipPath = GetZipPath(Config.version);
            if (OpenZipFile(zipPath))
            {
                if (ZipEntryRead("data.json", out byte[] bytes))
                {
                    LoadJson(Encoding.UTF8.GetString(bytes));
                }
            }
        }

        /// <summary>
        /// Builds all emoji state from data.json in a fixed order: size, default sprite asset, keys
        /// and trie, non-surrogate chars, emoticons, categories, prewarm, atlas handler, builder
        /// flags, then room hooks. Any exception jumps to the catch, which undoes the partial
        /// state.
        /// </summary>
        private void LoadJson(string json)
        {
            try
            {
                if (string.IsNullOrEmpty(json))
                {
                    throw new Exception("Read JSON failure");
                }

                // The cast throws if the top-level JSON value is not an object; the catch below
                // handles it like any other load failure.
                Dictionary<string, object> emojiDataDict = (Dictionary<string, object>) JsonReader.Deserialize(json);

                // check for Emoji Size
                if (!emojiDataDict.GetValidEntry("emoji_size", out m_EmojiSize))
                {
                    throw new Exception("Emoji Size Not Defined");
                }

                #region Sprite Asset

                // Empties TextMeshPro's global default sprite asset so the emoji assets become its
                // only fallbacks; CreateSpriteAsset then adds the placeholder asset as the first
                // fallback.
                TMP_Settings.defaultSpriteAsset.fallbackSpriteAssets.Clear();
                TMP_Settings.defaultSpriteAsset.spriteCharacterTable.Clear();
                TMP_Settings.defaultSpriteAsset.spriteGlyphTable.Clear();
                TMP_Settings.defaultSpriteAsset.UpdateLookupTables();

                // Passing no atlas keeps this asset out of m_SpriteAssetsLookup; it holds every
                // emoji character while that emoji has no atlas image.
                m_DefaultSpriteAsset = CreateSpriteAsset(null);

                m_DefaultGlyph.glyphRect = new UnityEngine.TextCore.GlyphRect(0, 0, EmojiSize, EmojiSize);
                // GlyphMetrics takes width, height, bearing X, bearing Y and advance; e.g. a size
                // of 64 gives a 64x64 glyph with bearing Y 57.6 and advance 64.
                m_DefaultGlyph.metrics = new UnityEngine.TextCore.GlyphMetrics(m_EmojiSize, m_EmojiSize, 0, m_EmojiSize * 0.9f, m_EmojiSize);
                m_DefaultGlyph.scale = 1f;
                m_DefaultSpriteAsset.spriteGlyphTable.Add(m_DefaultGlyph);

                #endregion

                #region Emoji Data

                // Create Emojis
                Dictionary<string, object>[] emojiArray = null;
                if (!emojiDataDict.GetValidEntry("emojis", out emojiArray))
                {
                    throw new Exception("Emoji Node Tree failed to initiate");
                }

                // Each entry gets the next key, is registered, has its sprite character pointed at
                // the placeholder, and adds every one of its id sequences to the trie; each int in
                // a sequence is one trie step.
                foreach (Dictionary<string, object> emojiEntry in emojiArray)
                {
                    // get main emoji data
                    emojiEntry.GetValidEntry("ids", out int[][] emojiIDs);
                    emojiEntry.GetValidEntry("name", out string name);

                    // Keys come from the dictionary size before the Add, so they are consecutive;
                    // e.g. with 5 emojis loaded the next key is EMOJI_KEY_START + 5.
                    int emojiKey = m_EmojiDict.Count + EMOJI_KEY_START;

                    EmojiData emoji = new EmojiData(emojiKey, name);

                    m_EmojiDict.Add(emojiKey, emoji);

                    // Must run after m_DefaultSpriteAsset is created, because ResetCharacter
                    // points the character at that asset.
                    ResetCharacter(emoji.SpriteCharacter);

                    m_DefaultSpriteAsset.spriteCharacterTable.Add(emoji.SpriteCharacter);

                    // Sequences share prefix nodes; e.g. [A,B] and [A,B,C] both walk through A and
                    // B, the B node takes the first key and a new C node the second. Null
                    // sequences are skipped.
                    foreach (int[] ids in emojiIDs)
                    {
                        if (ids != null)
                        {
                            // update max char count
                            MaxCharCount = Mathf.Max(MaxCharCount, ids.Length);

                            // start from root node
                            EmojiNode parent = m_RootNode;

                            for (int i = 0; i < ids.Length; i++)
                            {
                                // get child node
                                EmojiNode child = parent.GetChildNode(ids[i]);

                                // if child not created, then create node
                                if (child == null)
                                {
                                    // New nodes start with -1, the same value the root uses, until
                                    // SetEmojiKey marks one as the end of a sequence.
                                    child = new EmojiNode(-1);
                                    parent.AttachChildNode(ids[i], child);
                                }

                                // if last character, save emoji key to node
                                if (i == ids.Length - 1)
                                {
                                    child.SetEmojiKey(emojiKey);
                                }
                                // else, go to the next child node
                                else
                                {
                                    parent = child;
                                }
                            }
                        }
                    }
                }

                // Create Non-Surrogate Chars
                string[] nonSurrogates = null;
                // Only the first char of each string is kept, and the set built here replaces the
                // empty one from the field initializer.
                if (emojiDataDict.GetValidEntry("non-surrogate_chars", out nonSurrogates))
                {
                    m_NonSurrogateChars = new HashSet<char>();
                    for (int i = 0; i < nonSurrogates.Length; i++)
                    {
                        m_NonSurrogateChars.Add(nonSurrogates[i][0]);
                    }
                }

                // Create Emoticons
                Dictionary<string, object>[] emoticonArray = null;
                if (emojiDataDict.GetValidEntry("emoticons", out emoticonArray))
                {
                    foreach (Dictionary<string, object> emoticonEntry in emoticonArray)
                    {
                        // Each utf16 int is cast to a char and appended, so the value is the exact
                        // UTF-16 text; e.g. a high and a low surrogate give a two-char string, and
                        // every emoticon in the entry maps to that same string.
                        emoticonEntry.GetValidEntry("utf16", out int[] utf16ids);
                        emoticonEntry.GetValidEntry("emoticon", out string[] emoticons);

                        if (emoticons != null && utf16ids != null)
                        {
                            m_StringBuilder.Length = 0;
                            for (int idx = 0; idx < utf16ids.Length; idx++)
                            {
                                m_StringBuilder.Append((char) utf16ids[idx]);
                            }

                            for (int idx = 0; idx < emoticons.Length; idx++)
                            {
                                m_EmoticonDict.Add(emoticons[idx], m_StringBuilder.ToString());
                            }
                        }
                    }
                }

                // Rebuilds each loaded emoji's text from its FileName: dash-separated hex code
                // points, each turned into a string by ConvertFromUtf32, e.g. "41-42" gives "AB".
                // The query is lazy and runs in the loop below.
                IEnumerable<string> emojiStringKeys =
                    from emoji in m_EmojiDict
                    select string.Concat(from x in
                            emoji.Value.FileName.Split(new[] {'-'}, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, NumberStyles.HexNumber))
                        select char.ConvertFromUtf32(x));

                // Lets category ids be filtered down to emojis this package actually contains.
                HashSet<string> emojiKeysHashSet = new HashSet<string>();

                foreach (var element in emojiStringKeys)
                {
                    emojiKeysHashSet.Add(element);
                }

                // Descriptions are keyed by name and later looked up by the category id string, so
                // each matched id must have a description entry; otherwise the indexer throws and
                // the catch undoes the whole load.
                Dictionary<string, string> emojiDescriptionsDict = new Dictionary<string, string>();
                Dictionary<string, object>[] descriptionArray = null;
                if (emojiDataDict.GetValidEntry("descriptions", out descriptionArray))
                {
                    foreach (Dictionary<string, object> descriptionEntry in descriptionArray)
                    {
                        descriptionEntry.GetValidEntry("name", out string name);
                        descriptionEntry.GetValidEntry("desc", out string description);
                        // Indexer assignment, so a repeated name keeps its last description
                        // instead of throwing.
                        emojiDescriptionsDict[name] = description;
                    }
                }

                #endregion

                #region Categories

                Dictionary<string, object>[] groupDataArray = null;
                if (emojiDataDict.GetValidEntry("groups", out groupDataArray))
                {
                    foreach (Dictionary<string, object> groupEntry in groupDataArray)
                    {
                        groupEntry.GetValidEntry("name", out string group);
                        groupEntry.GetValidEntry("ids", out string[] emojiIDs);

                        EmojiCategory emojiCategory = new EmojiCategory(group);

                        foreach (string emojiId in emojiIDs)
                        {
                            // Same hex-to-text conversion as above, so an id and a FileName naming
                            // the same code points produce equal strings.
                            string emojiKeys = string.Concat(from x in
                                    emojiId.Split(new[] {'-'}, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, NumberStyles.HexNumber))
                                select char.ConvertFromUtf32(x));

                            if (!emojiKeysHashSet.Contains(emojiKeys))
                            {
                                continue;
                            }

                            global::Chat.UI.Emojis.Emoji emoji = new global::Chat.UI.Emojis.Emoji(emojiKeys, emojiDescriptionsDict[emojiId]);
                            emojiCategory.m_Emojis.Add(emoji);
                        }

                        // Categories whose ids matched nothing are left out of the picker.
                        if (emojiCategory.m_Emojis.Count > 0)
                            m_categories.Add(emojiCategory);
                    }
                }

                #endregion

                // The coroutine runs up to its first yield right away and then continues over
                // later frames, while the rest of this method finishes now.
                StartCoroutine(PrewarmEmojis());

                // The atlas handler reads emoji images through the shared zip handle, so that
                // handle must stay open for the handler's lifetime.
                m_EmojiAtlasHandler =
                    new EmojiAtlasHandler(s_ZipFileHandle, Config.atlas_sizes, new Vector2(m_EmojiSize, m_EmojiSize));

                // Rebuilds the placeholder asset's lookups after all characters have been added to
                // it.
                m_DefaultSpriteAsset.UpdateLookupTables();

                #region Emoji Replacement Builder

                bool flag;
                // The builder is told to ignore joiners or validators only when the entry reads as
                // false; otherwise its defaults stay.
                if (emojiDataDict.GetValidEntry("contains_joiner", out flag, false))
                {
                    if (!flag)
                    {
                        m_EmojiReplacementBuilder.IgnoreJoiner = true;
                    }
                }

                if (emojiDataDict.GetValidEntry("contains_validator", out flag, false))
                {
                    if (!flag)
                    {
                        m_EmojiReplacementBuilder.IgnoreValidator = true;
                    }
                }

                #endregion

                // Set before HookSFS and the summary log; an exception after this point still
                // reaches the catch, which sets it back to false.
                IsInitialized = true;

                StartCoroutine(HookSFS());

                m_StringBuilder.Length = 0;
                m_StringBuilder.AppendLine("==========Emoji Handler==========");
                m_StringBuilder.AppendLine("Emoji Handler Initialised Successfully!");
                m_StringBuilder.Append("Emoji Size: ");
                m_StringBuilder.AppendLine(m_EmojiSize.ToString());
                m_StringBuilder.Append("Emoji Count: ");
                m_StringBuilder.AppendLine(m_EmojiDict.Count.ToString());
                m_StringBuilder.Append("Non-Surrogate Char Count: ");
                m_StringBuilder.AppendLine(m_NonSurrogateChars.Count.ToString());
                m_StringBuilder.Append("Emoticon Count: ");
                m_StringBuilder.AppendLine(m_EmoticonDict.Count.ToString());
                LogService.Log(m_StringBuilder.ToString(), Color.cyan);
            }
            catch (Exception e)
            {
                // Resets dictionaries, trie root, atlases and sprite assets so the handler acts as
                // never loaded; closing the static zip lets a later OpenZipFile succeed.
                LogService.LogError(ZString.Format("EmojiHandler::LoadEmojiData Exception: {0}",
                    e.Message));

                if (s_ZipFileHandle != null)
                {
                    s_ZipFileHandle.Close();
                    s_ZipFileHandle = null;
                }

                m_EmojiDict.Clear();
                m_EmoticonDict.Clear();
                m_NonSurrogateChars.Clear();
                m_EmojiAtlasHandler?.Dispose();
                m_RootNode = null;

                if (m_DefaultSpriteAsset != null)
                {
                    Destroy(m_DefaultSpriteAsset);
                    m_DefaultSpriteAsset = null;
                }

                m_DefaultGlyph = null;
                // Takes emoji assets out of TextMeshPro's global fallback list, including any
                // atlas assets CreateSpriteAsset inserted.
                TMP_Settings.defaultSpriteAsset.fallbackSpriteAssets.Clear();

                IsInitialized = false;
            }
        }

        private bool OpenZipFile(string zipPath)
        {
            if (s_ZipFileHandle != null)
            {
                LogService.LogWarning("EmojiHandler::LoadZip - ZipFile already loaded");
                return false;
            }

            try
            {
                Stream baseStream = null;
                if (zipPath.CustomStartsWith("jar:file://"))
                {
                    // SplitZipPath yields the archive path and the entry inside it; if the split
                    // or the read fails, baseStream stays null and the ZipFile constructor below
                    // receives it.
                    string[] jarPathTokens = IOSupport.SplitZipPath(zipPath);
                    if (jarPathTokens != null)
                    {
                        byte[] entryData = null;
                        if (IOSupport.ZipEntryRead(jarPathTokens[0], jarPathTokens[1], out entryData))
                        {
                            baseStream = new MemoryStream(entryData);
                        }
                    }
                }
                else
                {
                    baseStream = new BufferedStream(new FakeReadOnlyFileStream(zipPath), 16384);
                }

                s_ZipFileHandle = new ZipFile(baseStream);
                // Makes closing the ZipFile also close the underlying stream, so CloseZipFile and
                // the LoadJson catch release the file too.
                s_ZipFileHandle.IsStreamOwner = true;
            }
            catch (Exception e)
            {
                LogService.LogError(ZString.Format("EmojiHandler::LoadZip - Failed to open zip file at {0}. Exception: {1}",
                    zipPath, e.Message));
            }

            return s_ZipFileHandle != null;
        }

        private void CloseZipFile()
        {
            if (s_ZipFileHandle != null)
            {
                s_ZipFileHandle.Close();
                s_ZipFileHandle = null;
            }
        }

        /// <summary>
        /// Reads a whole entry into a new array sized by entry.Size. Returns false, with data null,
        /// when no zip is open, the entry is missing or reading throws; only the first and last
        /// cases are logged.
        /// </summary>
        public static bool ZipEntryRead(string entryName, out byte[] data)
        {
            data = null;

            if (s_ZipFileHandle != null)
            {
                try
                {
                    ZipEntry entry = s_ZipFileHandle.GetEntry(entryName);
                    if (entry != null)
                    {
                        data = new byte[entry.Size];
                        s_ZipFileHandle.GetInputStream(entry).Read(data, 0, data.Length);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    LogService.LogError(ZString.Format("EmojiHandler::ZipEntryRead - Failed to read entry {0} from zip file. Exception: {1}",
                        entryName, e.Message));
                }
            }
            else
            {
                LogService.LogError(ZString.Format("EmojiHandler::ZipEntryRead - Failed to read entry {0} as Zipfile is not initialized",
                    entryName));
            }

            return false;
        }


        /// <summary>
        /// The version is padded to at least three digits, e.g. 7 gives &lt;root&gt;/package007.zip
        /// and 1234 gives package1234.zip.
        /// </summary>
        static string GetZipPath(int version)
        {
            return Path.Combine(m_RootPath, ZString.Format("package{0:D3}.zip", version));
        }

#endregion

#region Interface

#region Text Processing

        /// <summary>
        /// Replaces whitespace-separated tokens that are known emoticons with their emoji text,
        /// editing the builder in place with a running offset. E.g. "hi :) yo" where ":)" maps to
        /// two chars S: "hi" moves the offset to 3, ":)" is swapped for S and the offset becomes
        /// 3+2+1=6, giving "hi S yo".
        /// </summary>
        public string ConvertEmoticons(string text)
        {
            if (string.IsNullOrEmpty(text) || m_EmoticonDict == null || m_EmoticonDict.Count < 1)
                return text;

            // Every separator is one char, so adding one per token keeps the offset on the next
            // token; empty tokens from repeated separators add just that one.
            string[] words = text.Split(' ', '\n', '\t', '\r');

            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(text);

            int offset = 0;
            for (int i = 0; i < words.Length; ++i)
            {
                string utf16 = null;
                if (m_EmoticonDict.TryGetValue(words[i], out utf16))
                {
                    m_StringBuilder.Remove(offset, words[i].Length);
                    m_StringBuilder.Insert(offset, utf16);
                    offset += utf16.Length + 1;
                }
                else
                {
                    offset += words[i].Length + 1;
                }
            }

            return m_StringBuilder.ToString();
        }

        /// <summary>
        /// Returns the text with each recognized emoji turned into EMOJI_PLACEHOLDER, each
        /// unmatched surrogate pair into INVALID_EMOJI and lone surrogates dropped, and optionally
        /// lists where each replacement sits. E.g. "a b" then a two-char emoji: the space counts as
        /// non-printable, so the entry gets RawPosition 3, Position 3, PrintableCharPosition 2 and
        /// CharCount 2.
        /// </summary>
        public string InterpretEmojis(string text, List<EmojiReplacement> replacements)
        {
            // Cleared even for empty input, so callers never keep entries from a previous string.
            replacements?.Clear();

            m_StringBuilder.Length = 0;

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            int charIdx = 0;
            int nonPrintableCount = 0;
            while (charIdx < text.Length)
            {
                char c = text[charIdx];
                if (IsNonPrintableChar(c))
                {
                    nonPrintableCount++;
                }

                bool andThen = false;
                // Only surrogates and listed BMP chars start a trie walk; every other char is
                // copied through unchanged.
                if (char.IsSurrogate(c))
                {
                    andThen = true;
                }
                else if (m_NonSurrogateChars.Contains(c))
                {
                    andThen = true;
                }

                if (andThen)
                {
                    m_EmojiReplacementBuilder.Reset();
                    // Feeds chars until the builder rejects one or the text ends;
                    // ValideNodeCharCount then gives the length of the match it reports.
                    for (int ii = 0; charIdx + ii < text.Length && m_EmojiReplacementBuilder.AddChar(text[charIdx + ii]); ii++)
                    {
                    }

                    int key;
                    EmojiData emoji;
                    // Needs both a key from the trie and that key in m_EmojiDict; either failing
                    // falls to the invalid or plain-copy branches.
                    if (m_EmojiReplacementBuilder.GetReplacementKey(out key) && m_EmojiDict.TryGetValue(key, out emoji))
                    {
                        if (replacements != null)
                        {
                            EmojiReplacement replacement = new EmojiReplacement
                            {
                                RawPosition = charIdx,
                                Position = m_StringBuilder.Length,
                                PrintableCharPosition = m_StringBuilder.Length - nonPrintableCount,
                                CharCount = m_EmojiReplacementBuilder.ValideNodeCharCount,
                                Emoji = emoji
                            };
                            replacement.RenderPosition = replacement.PrintableCharPosition;
                            replacements.Add(replacement);
                        }

                        m_StringBuilder.Append(EMOJI_PLACEHOLDER);
                        // Skips the whole matched sequence, so one placeholder stands for all its
                        // chars.
                        charIdx += m_EmojiReplacementBuilder.ValideNodeCharCount;
                    }
                    else
                    {
                        if (char.IsSurrogate(c))
                        {
                            // A valid pair without a match becomes one INVALID_EMOJI and both
                            // chars are consumed; a lone surrogate, or a high one at the end of
                            // the text, is skipped and appends nothing.
                            if (charIdx + 1 < text.Length && char.IsSurrogatePair(text[charIdx], text[charIdx + 1]))
                            {
                                if (replacements != null)
                                {
                                    EmojiReplacement replacement = new EmojiReplacement
                                    {
                                        Invalid = true,
                                        RawPosition = charIdx,
                                        Position = m_StringBuilder.Length,
                                        PrintableCharPosition = m_StringBuilder.Length - nonPrintableCount,
                                        CharCount = 2,
                                        Emoji = null
                                    };
                                    replacement.RenderPosition = replacement.PrintableCharPosition;
                                    replacements.Add(replacement);
                                }

                                m_StringBuilder.Append(INVALID_EMOJI);
                                charIdx++;
                            }

                            charIdx++;
                        }
                        else
                        {
                            // A listed BMP char that starts no emoji stays as it was.
                            m_StringBuilder.Append(c);
                            charIdx++;
                        }
                    }
                }
                else
                {
                    m_StringBuilder.Append(c);
                    charIdx++;
                }
            }

            return m_StringBuilder.ToString();
        }

        /// <summary>
        /// Tests only whether an emoji starts exactly at startingIndex, which must be inside the
        /// text. On success unicode holds the emoji key; with includeInvalid an unmatched surrogate
        /// pair gives -1 and a charCount of 2. Since keys start at EMOJI_KEY_START, 0 means no
        /// match.
        /// </summary>
        public bool FindNextEmoji(StringBuilder text, int startingIndex, out int unicode, out int charCount, bool includeInvalid = false)
        {
            unicode = 0;
            charCount = 0;

            if (text.Length == 0)
            {
                return false;
            }

            bool acceptSurrogate = char.IsSurrogate(text[startingIndex]);

            if (!acceptSurrogate)
            {
                if (!m_NonSurrogateChars.Contains(text[startingIndex]))
                {
                    return false;
                }
            }

            m_EmojiReplacementBuilder.Reset();

            for (int j = startingIndex; j <= text.Length - 1 && m_EmojiReplacementBuilder.AddChar(text[j]); j++)
            {
            }

            int num;
            if (m_EmojiReplacementBuilder.GetReplacementKey(out num))
            {
                unicode = num;
                charCount = m_EmojiReplacementBuilder.ValideNodeCharCount;
            }

            if (includeInvalid && unicode == 0)
            {
                if (!acceptSurrogate)
                {
                    return false;
                }

                if (startingIndex + 1 >= text.Length)
                {
                    return false;
                }

                if (char.IsSurrogatePair(text[startingIndex], text[startingIndex + 1]))
                {
                    unicode = -1;
                    charCount = 2;
                }
            }

            return unicode != 0;
        }

        /// <summary>
        /// Copies into the shared builder, so any builder content the caller still needs is lost;
        /// includeInvalid is always false here.
        /// </summary>
        public bool FindNextEmoji(string text, int startingIndex, out int unicode, out int charCount)
        {
            m_StringBuilder.Clear();
            m_StringBuilder.Append(text);
            return FindNextEmoji(m_StringBuilder, startingIndex, out unicode, out charCount);
        }

        public bool FindNextEmoji(char[] text, int startingIndex, out int unicode, out int charCount)
        {
            m_StringBuilder.Clear();
            m_StringBuilder.Append(text);
            return FindNextEmoji(m_StringBuilder, startingIndex, out unicode, out charCount);
        }

        /// <summary>
        /// Checks every index and, after a hit, jumps past the rest of that emoji; e.g. "x"
        /// followed by two two-char emojis counts 2, with i moving 1, then 3, then past the end.
        /// </summary>
        public int GetEmojiCount(StringBuilder text, bool rtl = false, bool includeInvalid = false)
        {
            int totalCount = 0;

            for (int i = 0; i < text.Length; i++)
            {
                int charCount;
                int unicode;
                if (FindNextEmoji(text, i, out unicode, out charCount, includeInvalid))
                {
                    totalCount++;
                    i += charCount - 1;
                }
            }

            return totalCount;
        }

        public int GetEmojiCount(string text, bool rtl = false, bool includeInvalid = false)
        {
            m_StringBuilder.Clear();
            m_StringBuilder.Append(text);
            return GetEmojiCount(m_StringBuilder, rtl, includeInvalid);
        }

        /// <summary>
        /// Puts multi-char emojis back in reading order after the text was reversed for
        /// right-to-left display. Detection runs on a copy in m_StringBuilder, so swaps made in
        /// text do not change what later indexes see; each swap stays inside its own range, keeping
        /// indexes aligned.
        /// </summary>
        public void FixReversedEmoji(RTLSupport.FastStringBuilder text)
        {
            text.CopyTo(m_StringBuilder);
            for (int i = 0; i < m_StringBuilder.Length;)
            {
                int charCount;
                int unicode;
                if (FindNextEmoji(m_StringBuilder, i, out unicode, out charCount, true))
                {
                    text.Reverse(i, charCount);

                    i+= charCount;
                }
                else
                {
                    // A low surrogate followed by a high one is a reversed pair; swapping restores
                    // it and the index steps over both chars.
                    if (i + 1 < m_StringBuilder.Length && char.IsLowSurrogate(m_StringBuilder[i]) && char.IsHighSurrogate(m_StringBuilder[i + 1]))
                    {
                        text.Reverse(i, 2);
                        i++;
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Returns null for a key not produced by LoadJson.
        /// </summary>
        public EmojiData GetEmojiData(int key)
        {
            EmojiData emoji;
            if (m_EmojiDict.TryGetValue(key, out emoji))
            {
                return emoji;
            }

            return null;
        }

        /// <summary>
        /// Deletes the ranges listed in replacements and then every leftover surrogate. Each
        /// Position is moved left by the number of entries already handled, i.e. one char per
        /// earlier removal; e.g. Positions 2 and 5 remove at 2, then at 4. Out-of-range entries are
        /// logged and skipped.
        /// </summary>
        public string RemoveEmojis(string text, List<EmojiReplacement> replacements)
        {
            if (string.IsNullOrEmpty(text) || replacements == null || replacements.Count < 1)
            {
                return text;
            }

            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(text);

            for (int i = 0; i < replacements.Count; i++)
            {
                int position = replacements[i].Position-i;

                if (position > -1 && (position + replacements[i].CharCount) <= m_StringBuilder.Length)
                {
                    m_StringBuilder.Remove(position, replacements[i].CharCount);
                }
                else
                {
                    LogService.LogError("Failed to remove emoji");
                }
            }

            // Decrementing after a removal rechecks the index, since the next char has shifted
            // into it.
            for (int i = 0; i < m_StringBuilder.Length; i++)
            {
                //  Always remove remaining surrogates
                if (char.IsSurrogate(m_StringBuilder[i]))
                {
                    m_StringBuilder.Remove(i, 1);
                    i--;
                }
            }

            return m_StringBuilder.ToString();
        }

        /// <summary>
        /// Strips whatever the configured regex matches, if Init set one, and then all surrogate
        /// chars; without a regex only surrogates are removed, so BMP emojis stay.
        /// </summary>
        public static string RemoveEmojis(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(s_Regex != null ? s_Regex.Replace(text, string.Empty) : text);
            for (int i = 0; i < m_StringBuilder.Length; i++)
            {
                //  Always remove remaining surrogates
                if (char.IsSurrogate(m_StringBuilder[i]))
                {
                    m_StringBuilder.Remove(i, 1);
                    i--;
                }
            }

            return m_StringBuilder.ToString();
        }

        #endregion

        /// <summary>
        /// Moves a component from its old emoji set to its new one: emojis in unregister but not in
        /// register are deregistered, and an image load is aborted once no component uses it; newly
        /// registered emojis without an atlas segment are queued for PackPendingEmojis.
        /// </summary>
        public void RequestEmojis(EmojiText component, List<EmojiReplacement> register,
            List<EmojiReplacement> unregister)
        {
            if (!IsInitialized || !IsEnabled || component == null)
            {
                return;
            }

            if (unregister != null)
            {
                for (int i = 0; i < unregister.Count; ++i)
                {
                    EmojiData emoji = unregister[i].Emoji;
                    if (emoji != null)
                    {
                        if (register != null)
                        {
                            // An emoji present in both lists keeps its registration, so an
                            // unchanged string does not drop and reload its images.
                            bool found = false;
                            for (int j = 0; j < register.Count; ++j)
                            {
                                if (register[j].Emoji == emoji)
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (found)
                            {
                                continue;
                            }
                        }

                        // AbortLoad runs only when Deregister reports true and no registrations
                        // remain.
                        if (emoji.Deregister(component) && emoji.RegisteredCount < 1)
                        {
                            m_EmojiAtlasHandler.AbortLoad(emoji);
                        }
                    }
                }
            }

            if (register == null)
            {
                return;
            }

            for (int i = 0; i < register.Count; ++i)
            {
                EmojiData emoji = register[i].Emoji;
                if (emoji != null && emoji.Register(component))
                {
                    // A null Segment means the image is not in any atlas yet.
                    if (emoji.Segment == null)
                    {
                        //  Request imagine load if not already loading
                        if (!m_PendingEmojis.Contains(emoji))
                        {
                            m_PendingEmojis.Add(emoji);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the EmojiText overload but keyed by emoji key; keys missing from
        /// m_EmojiDict are ignored.
        /// </summary>
        public void RequestEmojis(TextMeshProUGUI component, HashSet<int> register, HashSet<int> unregister = null)
        {
            if (!IsInitialized || !IsEnabled || component == null)
            {
                return;
            }

            if (unregister != null)
            {
                foreach (int key in unregister)
                {
                    if (register != null && register.Contains(key))
                    {
                        continue;
                    }

                    EmojiData emoji;
                    if (m_EmojiDict.TryGetValue(key, out emoji))
                    {
                        if (emoji.Deregister(component) && emoji.RegisteredCount < 1)
                        {
                            m_EmojiAtlasHandler.AbortLoad(emoji);
                        }
                    }
                }
            }

            if (register == null)
            {
                return;
            }

            foreach (int key in register)
            {
                EmojiData emoji;
                if (m_EmojiDict.TryGetValue(key, out emoji))
                {
                    if (emoji.Register(component))
                    {
                        if (emoji.Segment == null)
                        {
                            //  Request imagine load if not already loading
                            if (!m_PendingEmojis.Contains(emoji))
                            {
                                m_PendingEmojis.Add(emoji);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads Config, so it may only run once a config is stored; LateUpdate calls it only after
        /// that check.
        /// </summary>
        public void ResetRepackTimer()
        {
            RepackTimer = Config.auto_repack.repack_check_interval;
        }

        public void DisposeAtlases()
        {
            m_EmojiAtlasHandler?.Reset();
        }

        /// <summary>
        /// "Recent" and "Search" are names not found in m_categories: Recent follows the recent
        /// prewarm, and Search needs every category cached (true when there are none). An unknown
        /// name returns false.
        /// </summary>
        public bool IsEmojiCategoryReady(string category)
        {
            if (category == "Recent")
                return m_RecentEmojisReady;

            if (category == "Search")
                return m_categories.All(emojiCategory => emojiCategory.m_EmojisCached);

            foreach (EmojiCategory catList in m_categories)
            {
                if (catList.m_Name == category)
                {
                    return catList.m_EmojisCached;
                }
            }

            return false;
        }


        /// <summary>
        /// Puts emoji strings into a temporary text object on the UI canvas, two per frame, so each
        /// one passes through text rendering before the picker shows it; recent emojis go first,
        /// then each category, which is flagged cached after its last batch.
        /// </summary>
        public IEnumerator PrewarmEmojis()
        {
            if (m_EmojisReady)
                yield break;

            int emojiCountPerFrame = 2;
            GameObject canvasObject = Services.UIManager.Canvas.gameObject;
            GameObject testObj = new GameObject("Emoji Prewarm");
            testObj.SetParentObject(canvasObject);
            GARRAREXTextMeshProUGUI tmpTarget = testObj.AddComponent<GARRAREXTextMeshProUGUI>();
            RectTransform rect = testObj.transform as RectTransform;

            // Anchored to the canvas's bottom-right corner; only offsetMax is set.
            rect.anchorMax = new Vector2(1, 0);
            rect.anchorMin = new Vector2(1, 0);
            rect.offsetMax = new Vector2(250, -50);

            // One frame passes after the object is created before any text is set.
            yield return null;

            List<string> recentEmojis = UIEmojiSelector.LoadRecent();
            int index = 0;
            string prewarmString = "";

            // E.g. five recent emojis are set as batches of two, two and then the remaining one
            // below, a frame apart.
            foreach (string code in recentEmojis)
            {
                prewarmString += code;

                if (++index >= emojiCountPerFrame)
                {
                    tmpTarget.text = prewarmString;
                    prewarmString = "";
                    index = 0;

                    yield return null;
                }
            }

            // Sets whatever is left over after the full batches.
            if (index >= 0)
            {
                tmpTarget.text = prewarmString;

                yield return null;
            }

            m_RecentEmojisReady = true;

            foreach (EmojiCategory cat in m_categories)
            {
                foreach (global::Chat.UI.Emojis.Emoji emoji in cat.m_Emojis)
                {
                    prewarmString += emoji.m_Code;

                    if (++index >= emojiCountPerFrame)
                    {
                        tmpTarget.text = prewarmString;
                        prewarmString = "";
                        index = 0;
                        
                        yield return null;
                    }
                }

                if (index >= 0)
                {
                    tmpTarget.text = prewarmString;
                    prewarmString = "";
                    index = 0;
                    
                    yield return null;
                }

                // The flag follows the category's last batch by one frame, which
                // IsEmojiCategoryReady reads.
                cat.m_EmojisCached = true;
            }

            // The temporary object is destroyed only after every category has gone through.
            Destroy(testObj);
            m_EmojisReady = true;
        }

        public bool EmojisReady()
        {
            return m_EmojisReady;
        }

#endregion

#region Incomplete

        /// <summary>
        /// Placeholder sprite asset made in LoadJson; each emoji character points at it until its
        /// image is in an atlas, and it is destroyed when a load fails.
        /// </summary>
        private TMP_SpriteAsset m_DefaultSpriteAsset;

#endregion

#region Renderer

        /// <summary>
        /// Makes a runtime sprite asset using the TextMeshPro sprite shader; with an atlas it takes
        /// the atlas name and texture and is recorded in m_SpriteAssetsLookup. It is inserted
        /// before the last global fallback: the first asset created after LoadJson clears the list,
        /// the placeholder asset, goes in at index 0 and each later one goes in before it, so the
        /// placeholder stays last.
        /// </summary>
        public TMP_SpriteAsset CreateSpriteAsset(DynamicAtlas<EmojiSegment> atlas)
        {
            TMP_SpriteAsset spriteAsset = ScriptableObject.CreateInstance<TMP_SpriteAsset>();
            // DontSave keeps this runtime asset out of saved scenes and assets.
            spriteAsset.hideFlags = HideFlags.DontSave;
            spriteAsset.spriteInfoList = new List<TMP_Sprite>(0);

            Material mat = new Material(Shader.Find("TextMeshPro/Sprite"));
            mat.SetTexture(ShaderUtilities.ID_MainTex, spriteAsset.spriteSheet);
            mat.hideFlags = HideFlags.HideInHierarchy;
            spriteAsset.material = mat;

            if (atlas != null)
            {
                spriteAsset.name = atlas.Name;
                spriteAsset.spriteSheet = atlas.GetTexture();
                mat.SetTexture(ShaderUtilities.ID_MainTex, spriteAsset.spriteSheet);
                m_SpriteAssetsLookup.Add(atlas, spriteAsset);
            }

            int index = Mathf.Max(TMP_Settings.defaultSpriteAsset.fallbackSpriteAssets.Count - 1, 0);
            TMP_Settings.defaultSpriteAsset.fallbackSpriteAssets.Insert(index, spriteAsset);
            spriteAsset.UpdateLookupTables();
            return spriteAsset;
        }

        /// <summary>
        /// Undoes CreateSpriteAsset for one atlas; an atlas without an asset is ignored.
        /// </summary>
        public void DestroySpriteAtlas(DynamicAtlas<EmojiSegment> atlas)
        {
            TMP_SpriteAsset spriteAsset;
            if (m_SpriteAssetsLookup.TryGetValue(atlas, out spriteAsset))
            {
                TMP_Settings.defaultSpriteAsset.fallbackSpriteAssets.Remove(spriteAsset);
                m_SpriteAssetsLookup.Remove(atlas);
                Destroy(spriteAsset);
            }
        }

        /// <summary>
        /// Points the atlas's sprite asset at the texture the atlas now returns; the material keeps
        /// the texture it was given in CreateSpriteAsset.
        /// </summary>
        public void UpdateSpriteAssetTexture(DynamicAtlas<EmojiSegment> atlas)
        {
            TMP_SpriteAsset spriteAsset;
            if (m_SpriteAssetsLookup.TryGetValue(atlas, out spriteAsset))
            {
                spriteAsset.spriteSheet = atlas.GetTexture();
            }
        }

        /// <summary>
        /// Moves an emoji's character from the placeholder asset to the sprite asset of the atlas
        /// holding its segment; nothing happens while it has no segment or the atlas has no asset.
        /// </summary>
        public void AddEmojiToSpriteAsset(EmojiData emoji)
        {
            DynamicAtlas<EmojiSegment> atlas = emoji.Segment?.Atlas;
            TMP_SpriteAsset spriteAsset;
            if (atlas != null && m_SpriteAssetsLookup.TryGetValue(atlas, out spriteAsset))
            {
                AddCharacterToSpriteAsset(spriteAsset, emoji.SpriteCharacter, emoji.SpriteGlyph);
            }
        }

        /// <summary>
        /// After leaving the atlas asset the character points at the placeholder again, so text
        /// keeps a glyph to draw.
        /// </summary>
        public void RemoveEmojiFromSpriteAsset(EmojiData emoji)
        {
            DynamicAtlas<EmojiSegment> atlas = emoji.Segment?.Atlas;
            TMP_SpriteAsset spriteAsset;
            if (atlas != null && m_SpriteAssetsLookup.TryGetValue(atlas, out spriteAsset))
            {
                RemoveCharacterFromSpriteAsset(spriteAsset, emoji.SpriteCharacter, emoji.SpriteGlyph);
                ResetCharacter(emoji.SpriteCharacter);
            }
        }

        /// <summary>
        /// Used when a segment moves between atlases: the same character and glyph objects leave
        /// the source asset and join the destination, so text using the character follows the move.
        /// </summary>
        public void MigrateEmoji(DynamicAtlas<EmojiSegment> src, DynamicAtlas<EmojiSegment> dest,
            EmojiSegment segment)
        {
            EmojiData emoji = segment.EmojiData;
            if (emoji != null)
            {
                TMP_SpriteAsset spriteAsset;
                if (m_SpriteAssetsLookup.TryGetValue(src, out spriteAsset))
                {
                    RemoveCharacterFromSpriteAsset(spriteAsset, emoji.SpriteCharacter, emoji.SpriteGlyph);
                }

                if (m_SpriteAssetsLookup.TryGetValue(dest, out spriteAsset))
                {
                    AddCharacterToSpriteAsset(spriteAsset, emoji.SpriteCharacter, emoji.SpriteGlyph);
                }
            }
        }

        /// <summary>
        /// A new glyph gets the current table size as its index, e.g. index 4 in a table of four,
        /// and Contains checks keep both tables free of duplicates. The asset is marked dirty so
        /// its lookups get rebuilt.
        /// </summary>
        private void AddCharacterToSpriteAsset(TMP_SpriteAsset spriteAsset, TMP_SpriteCharacter character,
            TMP_SpriteGlyph glyph)
        {
            if (!spriteAsset.spriteGlyphTable.Contains(glyph))
            {
                glyph.index = (uint) spriteAsset.spriteGlyphTable.Count;
                spriteAsset.spriteGlyphTable.Add(glyph);
            }

            if (!spriteAsset.spriteCharacterTable.Contains(character))
            {
                spriteAsset.spriteCharacterTable.Add(character);
            }

            character.glyph = glyph;
            character.glyphIndex = glyph.index;
            character.textAsset = spriteAsset;
            m_DirtySpriteAssets.Add(spriteAsset);
        }

        /// <summary>
        /// Indexes of later glyphs become stale after a removal until UpdateSpriteAssets renumbers
        /// the table.
        /// </summary>
        private void RemoveCharacterFromSpriteAsset(TMP_SpriteAsset spriteAsset, TMP_SpriteCharacter character,
            TMP_SpriteGlyph glyph)
        {
            spriteAsset.spriteGlyphTable.Remove(glyph);
            spriteAsset.spriteCharacterTable.Remove(character);
            m_DirtySpriteAssets.Add(spriteAsset);
        }

        /// <summary>
        /// Index 0 is the placeholder glyph, the only glyph LoadJson adds to the default asset.
        /// </summary>
        private void ResetCharacter(TMP_SpriteCharacter character)
        {
            character.glyph = m_DefaultGlyph;
            character.glyphIndex = 0;
            character.textAsset = m_DefaultSpriteAsset;
        }

        /// <summary>
        /// For each dirty asset, renumbers glyphs 0..n-1 in table order and copies each character's
        /// glyph index; e.g. after glyph 1 is removed from three, the others become 0 and 1. Every
        /// character must still have a glyph here.
        /// </summary>
        public void UpdateSpriteAssets()
        {
            if (m_DirtySpriteAssets.Count < 1)
            {
                return;
            }

            foreach (TMP_SpriteAsset spriteAsset in m_DirtySpriteAssets)
            {
                List<TMP_SpriteGlyph> glyphTable = spriteAsset.spriteGlyphTable;
                for (int i = 0; i < glyphTable.Count; i++)
                {
                    glyphTable[i].index = (uint) i;
                }

                List<TMP_SpriteCharacter> characterTable = spriteAsset.spriteCharacterTable;
                for (int i = 0; i < characterTable.Count; i++)
                {
                    characterTable[i].glyphIndex = characterTable[i].glyph.index;
                }

                spriteAsset.UpdateLookupTables();
            }

            m_DirtySpriteAssets.Clear();
        }

#endregion

#region Utility

        /// <summary>
        /// Control or whitespace chars such as ' ', '\n' or '\t'; InterpretEmojis subtracts them
        /// when it works out PrintableCharPosition.
        /// </summary>
        public static bool IsNonPrintableChar(char c)
        {
            return char.IsControl(c) || char.IsWhiteSpace(c);
        }

        public static int GetNonPrintableCharCount(string text, bool richText = false)
        {
            return GetNonPrintableCharCount(text, 0, text.Length, richText);
        }

        public static int GetNonPrintableCharCount(StringBuilder text, bool richText = false)
        {
            return GetNonPrintableCharCount(text, 0, text.Length, richText);
        }

        /// <summary>
        /// Copies the string into the shared builder before counting, overwriting anything the
        /// caller left there.
        /// </summary>
        public static int GetNonPrintableCharCount(string text, int from, int to, bool richText = false)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            m_StringBuilder.Clear();
            m_StringBuilder.Append(text);

            return GetNonPrintableCharCount(m_StringBuilder, from, to, richText);
        }

        /// <summary>
        /// Counts non-printable chars in [from, to); in rich-text mode every char of a tag Unity
        /// text supports also counts. E.g. "a&lt;b&gt;c": the tag at 1..3 adds 3, 'a' and 'c' add
        /// nothing, total 3. After the first lookup that finds no supported tag, richText turns off
        /// and the rest is counted plainly.
        /// </summary>
        public static int GetNonPrintableCharCount(StringBuilder text, int from, int to, bool richText = false)
        {
            if (richText)
            {
                m_FastStringBuilder.Clear();
                m_FastStringBuilder.SetValue(text);
            }

            int count = 0;
            for (int i = from; i < to; ++i)
            {
                if (richText)
                {
                    int start;
                    int end;
                    RichTextFixer.eTagType tagType;
                    int tagID;
                    RichTextFixer.FindTag(m_FastStringBuilder, i, out start, out end, out tagType, out tagID, to);
                    if (tagType != RichTextFixer.eTagType.UNTAGGED && RichTextFixer.IsUnityTextSupportedTag(tagID))
                    {
                        for (; i < start; ++i)
                        {
                            if (IsNonPrintableChar(text[i]))
                            {
                                count++;
                            }
                        }

                        count += end - start + 1;
                        // Continuing from the tag's last char means the loop increment moves to
                        // the first char after the tag.
                        i = end;
                        continue;
                    }
                    else
                    {
                        richText = false;
                    }
                }

                if (IsNonPrintableChar(text[i]))
                {
                    count++;
                }
            }

            return count;
        }

#endregion

#region Categories

        /// <summary>
        /// Returns the live list, so callers' changes affect the handler's categories.
        /// </summary>
        public List<EmojiCategory> Categories()
        {
            return m_categories;
        }

        /// <summary>
        /// Exact, case-sensitive name match; returns null when none matches.
        /// </summary>
        public EmojiCategory GetCategory(string categoryName)
        {
            return m_categories.Find(x => x.m_Name.Equals(categoryName));
        }

#endregion

#region Method

        /// <summary>
        /// Starts atlas loads for queued emojis that still have a registration and a file name,
        /// storing the load task on each. Returns true whenever the queue was non-empty, which
        /// LateUpdate uses to reload the repack timer.
        /// </summary>
        private bool PackPendingEmojis()
        {
            bool ret = false;

            if (m_PendingEmojis.Count > 0)
            {
                for (int i = 0; i < m_PendingEmojis.Count; ++i)
                {
                    EmojiData emoji = m_PendingEmojis[i];
                    if (emoji != null && emoji.RegisteredCount >= 1 && !string.IsNullOrEmpty(emoji.FileName))
                    {
                        DynamicAtlasHandler<EmojiSegment>.ImageLoadTask loadTask =
                            m_EmojiAtlasHandler.AddEmoji(emoji, emoji.SetLoadTask);
                        emoji.SetLoadTask(loadTask);
                    }
                }

                // Skipped entries are dropped too; a later RequestEmojis queues them again.
                m_PendingEmojis.Clear();

                ret = true;
            }

            return ret;
        }

        private void RepackAtlases()
        {
            m_EmojiAtlasHandler.Repack();
        }

        /// <summary>
        /// Only the local user's own entry counts; the flag comes from the room variable and is
        /// false when the room or variable is missing.
        /// </summary>
        private void OnEnterRoom(object sender, EnterRoomEventArgs args)
        {
            if (args.NewUserName != Services.User.SouqaID)
            {
                return;
            }

            bool isEmojiEnabledInRoom = false;
            SmartFoxClientAPI.Data.Room room = SmartFoxWrapper.GetRoom(args.RoomID);
            if (room != null)
            {
                Hashtable roomVariables = room.GetVariables();
                if (roomVariables.ContainsKey(ROOM_VARIABLE_KEY))
                {
                    isEmojiEnabledInRoom = (bool) roomVariables[ROOM_VARIABLE_KEY];
                }
            }

            m_EnabledInCurrentRoom = isEmojiEnabledInRoom;
        }

        /// <summary>
        /// Leaving clears the room flag, so with scene_restriction IsEnabled is false until the
        /// next room sets it.
        /// </summary>
        private void OnLeaveRoom(object sender, LeaveRoomEventArgs args)
        {
            if (args.Person.SouqaId == Services.User.SouqaID)
            {
                m_EnabledInCurrentRoom = false;
            }
        }

        /// <summary>
        /// Waits until the wrapper exists before subscribing; OnDestroy unsubscribes the same
        /// handlers.
        /// </summary>
        private IEnumerator HookSFS()
        {
            yield return new WaitUntil(() => { return Services.Ref.SmartFoxWrapper.Exists; });
            Services.SmartFoxWrapper.OnEnterRoom += OnEnterRoom;
            Services.SmartFoxWrapper.OnLeaveRoom += OnLeaveRoom;
        }

#endregion

#region Debug

        /// <summary>
        /// Makes the next LateUpdate repack regardless of the ratio threshold; reachable from the
        /// context menu and the debug window button.
        /// </summary>
        [ContextMenu("Repack Atlases")]
        public void TriggerRepack()
        {
            m_RepackNextUpdate = true;
            m_ForceRepack = true;
        }

        /// <summary>
        /// Draws the emoji debug window: config values and handler state on the left, and each
        /// atlas's usage and texture in a scroll view on the right. It finds the handler through
        /// the UI manager and shows handler data only when that handler is initialized.
        /// </summary>
        public static void DebugVUWindow(int windowID)
        {
            Services.Configuration.GetValue("Emoji", out ConfigurationClasses.Emoji Config);

            GUILayout.BeginHorizontal();
            GUILayout.Label(DebugVU.Version);
            GUILayout.Button("<", GUILayout.Width(30));
            GUILayout.Button("X", GUILayout.Width(30));

            GUILayout.EndHorizontal();

            #region LEFT

            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            GUILayout.Label(string.Format("--------------{0}---------------", "Restricted Entries"));
            GUILayout.Label(string.Format("Global Enabled: {0}", Config.enabled));
            GUILayout.Label(string.Format("Scene Restriction Enabled: {0}", Config.scene_restriction));
            GUILayout.Label(string.Format("Version: {0}", Config.version));
            m_StringBuilder.Length = 0;

            foreach (int size in Config.atlas_sizes)
            {
                if (m_StringBuilder.Length > 0)
                    m_StringBuilder.Append(", ");

                m_StringBuilder.Append(size);
            }

            GUILayout.Label(string.Format("Atlas sizes: [{0}]", m_StringBuilder.ToString()));
            GUILayout.Label(string.Format("Auto Repack Enabled: {0}", Config.auto_repack.enabled));
            if (Config.auto_repack.enabled)
            {
                GUILayout.Label(string.Format("Auto Repack Interval: {0}",
                    ConvertTimeToString(Config.auto_repack.repack_check_interval)));
                GUILayout.Label(string.Format("Auto Repack Threshhold: {0:0.00%}", Config.auto_repack.repack_threshold));
            }

            GUILayout.Space(10);

            EmojiHandler emojiHandler = Services.Ref.UIManager.Exists ? Services.UIManager.EmojiHandler : null;
            bool isInitialized = emojiHandler != null && emojiHandler.IsInitialized;
            GUILayout.Label(string.Format("--------------{0}---------------", "Emoji Handler"));
            GUILayout.Label(string.Format("Initialized: {0}", isInitialized));
            if (isInitialized)
            {
                GUILayout.Label(string.Format("Emoji enabled: {0}", emojiHandler.IsEnabled));
                GUILayout.Label(string.Format("Emoji size: {0}x{0}", emojiHandler.EmojiSize));
                GUILayout.Label(string.Format("Emoji count: {0}", emojiHandler.EmojiCount));
                GUILayout.Label(string.Format("Non-surrogate char count: {0}", emojiHandler.NonSurrogateCharCount));

                if (GUILayout.Button("Force Repack", GUILayout.Width(180), GUILayout.Height(50)))
                {
                    emojiHandler.TriggerRepack();
                }
            }

            GUILayout.EndVertical();

            #endregion

            #region RIGHT

            GUILayout.BeginVertical();
            GUILayout.Label(string.Format("--------------{0}---------------", "Atlases"));
            if (isInitialized)
            {
                EmojiAtlasHandler atlasHandler = emojiHandler.AtlasHandler;
                GUILayout.Space(10);
                GUILayout.Label(string.Format("Atlas Count: {0}", atlasHandler.AtlasCount));
                if (Config.auto_repack.enabled)
                {
                    GUILayout.Label(string.Format("Next repack attempt in {0}",
                        ConvertTimeToString(emojiHandler.RepackTimer)));
                }

                GUILayout.Space(10);

                s_DebugVUScrollPosition = GUILayout.BeginScrollView(s_DebugVUScrollPosition);
                for (int i = 0; i < atlasHandler.AtlasCount; ++i)
                {
                    DynamicAtlas<EmojiSegment> atlas = atlasHandler.GetAtlas(i);
                    GUILayout.Label(string.Format("Atlas {0}", i));
                    // Usage as a percentage of capacity, e.g. 3000 used of 4096 shows 73.24%.
                    GUILayout.Label(string.Format("Active Space: {0:00.00}%",
                        (100f * atlas.GetActiveSpace()) / atlas.GetFullCapacity()));

                    // The static method can read the private atlas handler of this instance
                    // because it belongs to the same class.
                    Texture2D tex = emojiHandler.m_EmojiAtlasHandler.GetTexture(i);
                    if (tex != null)
                    {
                        GUILayout.Label(string.Format("Format: {0}", tex.format.ToString()));
                        GUILayout.Label(
                            string.Format("Size: {0}x{0} ({1})", tex.width, SizeSuffix(tex.GetSizeInBytes(), 2)));
                        GUILayout.Label(tex, GUILayout.Width(256), GUILayout.Height(256));
                    }

                    GUILayout.Space(10);
                }

                GUILayout.EndScrollView();
            }

            GUILayout.EndVertical();

            #endregion

            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Whole minutes and seconds, truncated; e.g. 125.7 gives "02:05".
        /// </summary>
        public static string ConvertTimeToString(float value)
        {
            return ZString.Format("{0:D2}:{1:D2}", (int) value / 60, (int) value % 60);
        }

        /// <summary>
        /// Each step is a factor of 1024, indexed by the magnitude SizeSuffix works out.
        /// </summary>
        static readonly string[] SizeSuffixes =
            {"bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB"};

        /// <summary>
        /// Picks the largest 1024-power unit that keeps the value at least 1 and bumps one unit
        /// when rounding reaches 1000. E.g. 1,572,864 with 2 places gives mag 2 and "1.50 MB";
        /// 1,023,999 gives 999.999 KB, which rounds to 1000.00, so it becomes "0.98 MB".
        /// </summary>
        public static string SizeSuffix(int value, int decimalPlaces = 1)
        {
            if (decimalPlaces < 0)
            {
                throw new ArgumentOutOfRangeException("decimalPlaces");
            }

            if (value < 0)
            {
                return "-" + SizeSuffix(-value);
            }

            if (value == 0)
            {
                return ZString.Format("{0:n" + decimalPlaces + "} bytes", 0);
            }

            int mag = (int) Mathf.Log(value, 1024);
            // Shifting by mag*10 bits divides by 1024^mag, and decimal keeps the division from
            // losing fractional digits.
            decimal adjustedSize = (decimal) value / (1L << (mag * 10));
            if (Math.Round(adjustedSize, decimalPlaces) >= 1000)
            {
                mag += 1;
                adjustedSize /= 1024;
            }

            return ZString.Format("{0:n" + decimalPlaces + "} {1}", adjustedSize, SizeSuffixes[mag]);
        }

#endregion
    }

#endregion
}
