/*
 * Models chat reactions in two layers. Reaction is one message's reaction entry: a count, whether
 * the local user reacted, and a user list with blocked and muted users removed. It lazily binds to
 * a shared ReactionData taken from ChatReactions. ReactionData describes a reaction kind: it
 * parses the type and loads its image as a WebP texture. When loading finishes, it builds a sprite
 * and notifies waiting listeners once. Destroy releases the texture and sprite.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;
using Cysharp.Text;
using UnityEngine;
using UnityEngine.UI;

using GARRAREX.Audio;
using Smartfox;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI;
using GARRAREX.Data.Resources;
using GARRAREX.Async.Tasks;
using GARRAREX.Async;

namespace GARRAREX.Chat
{
    public class Reaction
    {
        public string ID { get { return m_ID; } }

        private List<string> m_UserList;
        public List<string> UserList { get { return m_UserList; } }
        private int m_UserCount;
        /// <summary>
        /// When a user list was supplied, the count is the filtered list's size; otherwise it is
        /// the server's "count".
        /// </summary>
        public int UserCount { get { return (m_UserList == null) ? m_UserCount : m_UserList.Count; } }
        private bool m_UserReacted;
        public bool UserReacted { get { return m_UserReacted; } }

        private ReactionData m_Reaction;

        private string m_ID = string.Empty;

        public Reaction(string key, Dictionary<string, object> data)
        {
            // Empty data leaves ID empty and skips the ReactionData lookup.
            if (data == null || data.Count <= 0)
                return;

            m_ID = key;

            data.GetValidEntry("count", out m_UserCount, 0);
            data.GetValidEntry("reacted", out m_UserReacted, false);

            string[] usersReacted = null;
            if (data.GetValidEntry("users", out usersReacted, null))
            {
                m_UserList = new List<string>(usersReacted);

                // After a removal, stepping i back keeps it on the element that slid into place.
                // With [a,b,c] and b blocked at i=1, b is removed, i goes back to 0 and then up to
                // 1, so c is checked next.
                for (int i = 0; i < m_UserList.Count; i++)
                {
                    // The BlockedCount check skips searching the blocked list when nobody is
                    // blocked.
                    if (Brivator.FriendsManager.BlockedCount > 0 && 
                        Brivator.FriendsManager.BlockedList.Find(friend => friend.SouqaID == m_UserList[i]) != null)
                    {
                        m_UserList.RemoveAt(i);
                        --i;
                    }
                    else if (Services.LifeClient.ChatSystem.IsUserMuted(m_UserList[i]))
                    {
                        m_UserList.RemoveAt(i);
                        --i;
                    }
                }
            }
            // Called to cache the shared ReactionData early; the return value is not needed here.
            GetReactionData();

        }
        /// <summary>
        /// Returns null while ChatReactions is unavailable. A lookup result is cached only when it
        /// is not null, so a failed lookup is retried on the next call.
        /// </summary>
        public ReactionData GetReactionData()
        {
            if (Services.LifeClient.ChatReactions == null) return null;

            if (m_Reaction == null)
                m_Reaction = Services.LifeClient.ChatReactions.GetReaction(m_ID);
            return m_Reaction;
        }
    }
    public class ReactionData
    {
        public string ID { get { return m_ID; } }
        public eType Type { get { return m_Type; } }
        public Sprite Sprite { get { return m_Sprite; } }
        /// <summary>
        /// Needs a live image: m_WebPImage is null when img_path was missing and again after
        /// Destroy.
        /// </summary>
        public Texture2D Texture { get { return m_WebPImage.Texture; } }

        private string m_ID = string.Empty; 
        private string m_ImgURL = string.Empty;

        private eType m_Type = eType.None;
        private Action<Sprite> m_OnSpriteLoaded;

        private Sprite m_Sprite;
        private WebPImage m_WebPImage;

        public ReactionData(string id, Dictionary<string, object> data)
        {
            m_ID = id;
            // ID is set before the empty-data return, so even an empty entry keeps its identifier.
            if (data == null || data.Count <= 0)
                return;

            data.GetValidEntry("img_path", out m_ImgURL, null);

            LoadTexture();

            string reactionType = string.Empty;
            if (data.GetValidEntry("type", out reactionType, null))
            {
                try
                {
                    // Enum.Parse needs a matching name such as "Button". If parsing fails, the
                    // error is logged and the type stays None.
                    m_Type = (eType)Enum.Parse(typeof(eType), reactionType);
                }
                catch (Exception e)
                {
                    LogService.LogError(ZString.Format("Error : Reaction parse type exception {0}", e.Message));
                }
            }
        }
        public void LoadTexture()
        {
            // The null check stops a second load while an image is held; after Destroy a new load
            // can start.
            if (!string.IsNullOrEmpty(m_ImgURL) && 
                (m_WebPImage == null))
            {
                m_WebPImage = new WebPImage(m_ImgURL, 
                                            false, 
                                            WebPImageManager.MaxWebPSize.SMALL);
                m_WebPImage.Options.SetColorRangeHint(ImageOptions.ColorRange.REDUCED);
                m_WebPImage.LoadImage(OnTextureLoaded);
            }
        }
        public void Destroy()
        {
            if (m_WebPImage != null)
            {
                // The texture is released through the WebPImage, while the sprite built on it is
                // destroyed separately below.
                m_WebPImage.DisposeTexture();
                m_WebPImage = null;
            }

            if (m_Sprite != null)
            {
                GameObject.Destroy(m_Sprite);
                m_Sprite = null;
            }
        }

        /// <summary>
        /// Listeners add up until loading finishes. Ones attached after OnTextureLoaded has run are
        /// not called by this class, because the delegate is cleared there.
        /// </summary>
        public void AttachOnSpriteLoad(Action<Sprite> onAction)
        {
            m_OnSpriteLoaded += onAction;
        }

        /// <summary>
        /// None is -1, so the real types start at 0.
        /// </summary>
        public enum eType { None = -1, CounterWithList, CounterWithoutList, Button }

        private void OnTextureLoaded(bool success, WebPImage image)
        {
            if (success)
                m_Sprite = Sprite.Create(image.Texture, new Rect(0, 0, image.Texture.width, image.Texture.height), new Vector2(.5f, .5f));

            m_OnSpriteLoaded.AttemptInvoke(m_Sprite);
            // Cleared so that each listener is called at most once.
            m_OnSpriteLoaded = null;
        }
    }
}
