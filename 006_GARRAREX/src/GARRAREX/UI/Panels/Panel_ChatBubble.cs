/*
 * Places chat bubbles over characters' heads in the game view, with one ChatBubbleStream per user,
 * fed by the LifeConversation events the panel subscribes to. Each frame Update culls streams by
 * camera distance and viewport, converts visible targets to panel coordinates, and lets streams
 * near the local user's stream join a ChatBubbleStreamGroup. It then reorders siblings so nearer
 * bubbles draw on top. The group pads each member stream with empty space for the other members'
 * messages, so bubbles from nearby speakers stack in time order instead of overlapping. New
 * messages arrive through OnAddMessage, which creates streams on demand, and RefreshChatLog
 * replays logs not yet marked displayed.
 */
using GARRAREX.Chat;
using GARRAREX.Containers;
using GARRAREX.UI.Views;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Panels
{

    public class Panel_ChatBubble : Panel
    {
        /// <summary>
        /// Conversations subscribed through AddConversation, kept so each one is subscribed at most
        /// once and can be unsubscribed later.
        /// </summary>
        private List<LifeConversation> m_Conversations = new List<LifeConversation>(3);

        /// <summary>
        /// Anchors each bubble 0.2 world units above its target transform, which is the head bone
        /// passed in GetFreshBubbleStream.
        /// </summary>
        private static readonly Vector3 m_WorldOffset = Vector3.up * 0.2f;
        /// <summary>
        /// Extra upward shift in panel units, applied after the viewport-to-panel conversion.
        /// </summary>
        private const float ON_SCREEN_OFFSET_Y = 117.0f;
        /// <summary>
        /// Hysteresis pair for distance culling: a hidden stream appears only under 8 units from
        /// the camera, and a shown one hides only beyond 10, so a target hovering near one distance
        /// does not flicker. At 9 units a visible stream stays visible and a hidden one stays
        /// hidden.
        /// </summary>
        private const float CULL_ENTER_THRESHOLD = 8.0f;
        private const float CULL_EXIT_THRESHOLD = 10.0f;

        [SerializeField] private RectTransform m_CachedRT = null;

        [SerializeField] private ChatBubbleStream m_ChatBubbleGroupPrefab = null;
        /// <summary>
        /// Stream of the local user, whose TargetID equals Services.User.SouqaID; distances to its
        /// target decide group membership in Update.
        /// </summary>
        private ChatBubbleStream m_UserStream;

        private List<ChatBubbleStream> m_InactiveChatBubbleGroups;

        private ChatBubbleStreamGroup m_Group = new ChatBubbleStreamGroup();
        private List<ChatBubbleStream> m_ChatBubbleStreams = new List<ChatBubbleStream>(10);
        /// <summary>
        /// Pairs of (index into m_ChatBubbleStreams, camera distance) for visible streams, rebuilt
        /// every frame in ascending distance order.
        /// </summary>
        private List<Pair<int, float>> m_SortList = new List<Pair<int, float>>(10);

        public override ePanelLocation PanelLocation => ePanelLocation.Game;

        private void Update()
        {
            if (!gameObject.activeSelf || m_ChatBubbleStreams.Count == 0)
                return;

            m_SortList.Clear();
            for (int i = 0; i < m_ChatBubbleStreams.Count; i++)
            {
                ChatBubbleStream t = m_ChatBubbleStreams[i];
                bool onScreen = false;
                if (t != null && t.TargetTrans != null)
                {
                    Vector3 targetPos = t.TargetTrans.position + m_WorldOffset;
                    Camera camera = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Live).GetPhysicalCamera().GetUnityCamera();
                    float distance = Vector3.Distance(camera.transform.position, targetPos);

                    float threshold = t.gameObject.activeSelf ? CULL_EXIT_THRESHOLD : CULL_ENTER_THRESHOLD;
                    if(distance < threshold)
                    {
                        Vector3 pos = camera.WorldToViewportPoint(targetPos);
                        // Viewport x and y in 0..1 mean the point is inside the view rectangle; z
                        // >= 0 rejects points behind the camera, which can still project into that
                        // range.
                        if (pos.x >= 0.0f && pos.x <= 1.0f && pos.y >= 0.0f && pos.y <= 1.0f && pos.z >= 0.0f)
                        {
                            //On screen
                            t.SetActive(true);
                            onScreen = true;

                            // Converts the viewport point to offsets from the panel rect's centre.
                            // With a width of 1000 and pos.x of 0.75, x = 0.25 * 1000 = 250; y is
                            // computed the same way plus 117.
                            float x = (pos.x - 0.5f) * m_CachedRT.rect.width;
                            float y = (pos.y - 0.5f) * m_CachedRT.rect.height + ON_SCREEN_OFFSET_Y;

                            m_ChatBubbleStreams[i].UpdatePosition(new Vector2(x, y));
                            // Grouping distance is measured between the two targets in world
                            // space, not to the camera. The user's own stream is also passed and,
                            // at distance 0, qualifies whenever it is on screen.
                            if (m_UserStream != null && m_UserStream.TargetTrans != null)
                                m_Group.AttemptAppend(m_ChatBubbleStreams[i], (Vector3.Distance(m_UserStream.TargetTrans.position, t.TargetTrans.position)));

                            // Ordering only matters with two or more streams. The insertion keeps
                            // m_SortList sorted by distance, and an equal distance is placed after
                            // the existing entries.
                            if (m_ChatBubbleStreams.Count > 1)
                            {
                                Pair<int, float> newPair = new Pair<int, float>(i, distance);
                                bool added = false;
                                for (int k = 0; k < m_SortList.Count; k++)
                                {
                                    if (distance < m_SortList[k].Item2)
                                    {
                                        m_SortList.Insert(k, newPair);
                                        added = true;
                                        break;
                                    }
                                }

                                if (!added)
                                    m_SortList.Add(newPair);
                            }
                        }
                    }
                }

                // Null entries are skipped here, while streams that are culled, off screen or
                // without a target are hidden.
                if (!onScreen && t != null)
                {
                    //Off screen
                    m_ChatBubbleStreams[i].SetActive(false);
                }
            }

            // Must run after every visible stream has had its chance to AttemptAppend this frame,
            // because members not re-appended are dropped from the group.
            m_Group.UpdateGroupMembers();

            // Runs after group padding is settled, so vertical bubble positions include any space
            // the group added.
            for (int i = 0; i < m_ChatBubbleStreams.Count; i++)
                m_ChatBubbleStreams[i].UpdateBubblePosY();

            // Walking from nearest to farthest and moving each stream to first sibling leaves the
            // farthest first and the nearest last. Unity UI draws later siblings on top.
            for (int i = 0; i < m_SortList.Count; i++)
                m_ChatBubbleStreams[m_SortList[i].Item1].transform.SetAsFirstSibling();
        }

        /// <summary>
        /// Calls Show or Hide only when the state actually changes, so repeated calls do not rerun
        /// the panel's show or hide logic.
        /// </summary>
        public void SetActive(bool active)
        {
            if (gameObject.activeSelf != active)
            {
                if (active)
                    Show(false);
                else
                    Hide(false, false);
            }
        }

        /// <summary>
        /// Handler for m_ForwardToChatBubble and for RefreshChatLog replays; system messages get no
        /// bubble.
        /// </summary>
        private void OnAddMessage(ChatData lEntry)
        {
            if (lEntry == null || lEntry.ChatType == eChatType.System)
                return;

            ChatBubbleStream t = GetBubbleStream(lEntry.UserID);
            if (t == null)
            {
                // Returns null when the stream cannot be created (offline, empty ID, no user
                // object, controller or head bone), and the message is then dropped.
                t = GetFreshBubbleStream(lEntry.UserID);
                if (t == null)
                    return;

                // New streams start hidden; the next Update shows one only if its target passes
                // the distance and viewport checks.
                t.SetActive(false);
                m_ChatBubbleStreams.Add(t);
            }

            ChatBubble chatBubble = t.AddMessage(lEntry);
            // A grouped stream's new bubble pushes every other member down by the same height, so
            // the group stays aligned without a full UpdateGroupMembers rebuild.
            if (m_Group != null && m_Group.Contains(t))
                m_Group.AddSpace(t, chatBubble.Height);
        }

        public void AddConversation(LifeConversation conversation)
        {
            // The check prevents a second subscription, which would deliver every message twice.
            if (!m_Conversations.Contains(conversation))
            {
                conversation.m_ForwardToChatBubble += OnAddMessage;
                m_Conversations.Add(conversation);
            }
        }

        public void RemoveConversation(LifeConversation conversation)
        {
            if (m_Conversations.Contains(conversation))
            {
                conversation.m_ForwardToChatBubble -= OnAddMessage;
                m_Conversations.Remove(conversation);
            }
        }

        public void RefreshChatLog()
        {
            // Merges every conversation's log and sorts by ReceivedTime ascending, so bubbles are
            // added oldest first; entries already marked Displayed are skipped.
            List<ChatData> chatLogs = new List<ChatData>();
            for (int i = 0; i < m_Conversations.Count; i++)
                chatLogs.AddRange(m_Conversations[i].GetChatLogs());

            chatLogs.Sort((x1, x2) => x1.ReceivedTime.CompareTo(x2.ReceivedTime));
            for (int i = 0; i < chatLogs.Count; i++)
            {
                if (!chatLogs[i].Displayed)
                    OnAddMessage(chatLogs[i]);
            }
        }

        public void ClearConversations()
        {
            // Empties the bubbles but keeps the streams themselves in m_ChatBubbleStreams.
            for (int i = 0; i < m_ChatBubbleStreams.Count; i++)
                m_ChatBubbleStreams[i].ClearBubbles();
        }

        public void SetChatStreamColour(string lSouqaID, Color lColour)
        {
            ChatBubbleStream t = GetBubbleStream(lSouqaID);
            if (t != null)
            {
                t.SetBubbleColour(lColour);
            }
        }

        /// <summary>
        /// Resolves the user's GameObject and head bone and returns an initialised stream. It
        /// reuses one from m_InactiveChatBubbleGroups when that list has entries and otherwise
        /// instantiates the prefab under m_CachedRT; it returns null if any lookup fails.
        /// </summary>
        private ChatBubbleStream GetFreshBubbleStream(string lUserID)
        {
            ChatBubbleStream chatBubbleStream = null;
            if (Services.Main.OnlineMode && !string.IsNullOrEmpty(lUserID))
            {
                GameObject l = Services.LifeClient.GetUser(lUserID);
                if (l != null)
                {
                    ActionController actionController = l.GetComponent<ActionController>();
                    if (actionController != null)
                    {
                        Transform headBone = actionController.AnimationController.HeadBone;
                        if (headBone != null)
                        {
                            if (m_InactiveChatBubbleGroups != null && m_InactiveChatBubbleGroups.Count > 0)
                            {
                                chatBubbleStream = m_InactiveChatBubbleGroups[0];
                                m_InactiveChatBubbleGroups.RemoveAt(0);
                            }
                            else
                                chatBubbleStream = Instantiate<ChatBubbleStream>(m_ChatBubbleGroupPrefab, m_CachedRT);

                            // Only the first stream created for the local user becomes
                            // m_UserStream.
                            if (m_UserStream == null && lUserID.Equals(Services.User.SouqaID))
                                m_UserStream = chatBubbleStream;

                            chatBubbleStream.Init(lUserID, actionController, headBone);
                        }
                    }
                }
            }

            return chatBubbleStream;
        }

        private ChatBubbleStream GetBubbleStream(string lSouqaID)
        {
            // Matches on TargetID and returns null when no stream has that ID.
            return m_ChatBubbleStreams.Find(x => x.TargetID == lSouqaID);
        }

        /// <summary>
        /// Tracks which streams are grouped around the local user. Update calls AttemptAppend to
        /// collect this frame's candidates into m_PendingStreams. UpdateGroupMembers then commits
        /// them and, if membership changed, rebuilds the padding of all members.
        /// </summary>
        private class ChatBubbleStreamGroup
        {
            private List<ChatBubbleStream> m_CurrentStreams = new List<ChatBubbleStream>();
            private List<ChatBubbleStream> m_PendingStreams = new List<ChatBubbleStream>();

            /// <summary>
            /// Hysteresis for membership: a stream joins within 2 units of the user's target and
            /// leaves only beyond 4. At a distance of 3 a member stays and an outsider is refused.
            /// </summary>
            private const float GROUP_ENTER_THRESHOLD = 2.0f;
            private const float GROUP_EXIT_THRESHOLD = 4.0f;

            private bool m_NeedRefreshing = false;

            public bool AttemptAppend(ChatBubbleStream stream, float distance)
            {
                // The return value reports whether the stream was queued; Update ignores it.
                if (m_CurrentStreams.Contains(stream))
                {
                    if (distance > GROUP_EXIT_THRESHOLD)
                        return false;
                }
                else if (distance > GROUP_ENTER_THRESHOLD)
                    return false;

                m_PendingStreams.Add(stream);

                return true;
            }

            public void UpdateGroupMembers()
            {
                m_NeedRefreshing = false;

                //Checks for members to remove
                for (int i = 0; i < m_CurrentStreams.Count; i++)
                {
                    ChatBubbleStream t = m_CurrentStreams[i];
                    // A member that was re-appended stays, and removing it from pending stops it
                    // being added a second time below.
                    if (m_PendingStreams.Contains(t))
                    {
                        m_PendingStreams.Remove(t);
                        continue;
                    }

                    // Since t sits at index i, this decrement makes the loop revisit the same
                    // index, which after the removal holds the next member.
                    if (m_CurrentStreams.IndexOf(t) <= i)
                        i--;

                    //T is no longer in the list
                    m_CurrentStreams.Remove(t);
                    // Clears the padding the dropped stream carried for the group.
                    t.ClearSpace();

                    m_NeedRefreshing = true;
                }

                //Append everyone in pending (That wasn't already in currentlist)
                if (m_PendingStreams.Count > 0)
                {
                    m_CurrentStreams.AddRange(m_PendingStreams);
                    m_NeedRefreshing = true;
                }

                m_PendingStreams.Clear();

                if (!m_NeedRefreshing)
                    return;

                // Any change resets all padding before it is rebuilt from scratch; with one member
                // or none there is nothing to align.
                for (int i = 0; i < m_CurrentStreams.Count; i++)
                    m_CurrentStreams[i].ClearSpace();

                if (m_CurrentStreams.Count <= 1)
                    return;

                // Time-ordered merge in which cursors[i] is the next unvisited active bubble of
                // stream i. Each pass picks, among the bubbles at the cursors, the one with the
                // latest ReceivedTime, with the first stream winning ties. It inserts a space of
                // that bubble's height at every other stream's cursor and advances the chosen
                // stream's cursor. The loop ends when no stream has a bubble at its cursor.
                int[] cursors = new int[m_CurrentStreams.Count];
                Pair<int, DateTime> oldestMessage = new Pair<int, DateTime>();
                while (true)
                {
                    bool oldestFound = false;
                    for (int i = 0; i < m_CurrentStreams.Count; i++)
                    {
                        ChatBubbleStream.ActiveBubble chatBubble = m_CurrentStreams[i].GetActiveChatBubble(cursors[i]);
                        if (chatBubble != null)
                        {
                            if (!oldestFound)
                            {
                                oldestMessage = new Pair<int, DateTime>(i, chatBubble.ReceivedTime);
                                oldestFound = true;
                                continue;
                            }

                            // Keeps the later time, so the merge walks from newest to oldest.
                            if (chatBubble.ReceivedTime.CompareTo(oldestMessage.Item2) > 0)
                                oldestMessage = new Pair<int, DateTime>(i, chatBubble.ReceivedTime);
                        }
                    }

                    if (!oldestFound)
                        break;

                    // Example: if A holds bubbles at times 10 and 5 and B holds one at 8, the
                    // picks run A's 10, B's 8, then A's 5. Each pick pads the other stream at its
                    // current cursor by that bubble's height.
                    int streamIndex = oldestMessage.Item1;
                    int bubbleIndex = cursors[streamIndex];
                    float height = m_CurrentStreams[streamIndex].GetActiveChatBubble(bubbleIndex).Height;
                    for (int i = 0; i < m_CurrentStreams.Count; i++)
                    {
                        if (i == streamIndex)
                            continue;

                        m_CurrentStreams[i].AddSpace(cursors[i], height);
                    }

                    cursors[streamIndex]++;
                }
            }

            public bool Contains(ChatBubbleStream stream)
            {
                return m_CurrentStreams.Contains(stream);
            }

            /// <summary>
            /// Used for a single new bubble from OnAddMessage: every other member receives the
            /// height at index 0.
            /// </summary>
            public void AddSpace(ChatBubbleStream stream, float height)
            {
                for (int i = 0; i < m_CurrentStreams.Count; i++)
                {
                    if (m_CurrentStreams[i] != stream)
                        m_CurrentStreams[i].AddSpace(0, height);
                }
            }
        }
    }
}
