// Stand-in for the SmartFox client library (SmartFoxClientAPI.SmartFoxClient): connects to the server
// stand-in (stubs/Server/SmartFox) over TCP with the frames of SmartFoxClientAPI.Protocol.Frame, logs
// into a zone, keeps the rooms and users it is told about, and sends public, private and extension
// messages. A reader thread queues what arrives; ProcessEventQueue (called from the game's loop) hands
// it to the handlers on the caller's thread, as the real library does. No TLS, no BlueBox tunnelling:
// the SSL port of the stand-in speaks the same plain protocol.
//
// Client to server ("t"): login {zone,name,pwd,params}, roomList, joinRoom {room}, leaveRoom,
// pubMsg {msg,room}, prvMsg {msg,to,room}, xt {ext,cmd,data,type,room[,h]}, setRoomVars {vars},
// setUserVars {vars}, logout.
// Server to client: loginOK {id,name,addr}, loginKO {error}, roomList {rooms}, joinOK {room},
// joinKO {error}, uER {room,user}, uLR {room,id,name}, pubMsg {room,sender,msg}, prvMsg {room,sender,
// msg}, xtRes {type,data}, rVars {room,vars}, uVars {room,id,vars}, admin {msg}, draining {on},
// logout.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using SmartFoxClientAPI.Data;
using SmartFoxClientAPI.Protocol;
using SmartFoxClientAPI.Util;

namespace SmartFoxClientAPI
{
    public class SmartFoxClient
    {
        public delegate void OnConnectionDelegate(bool lSuccess, string lError);
        public delegate void OnConnectionLostDelegate();
        public delegate void OnLoginDelegate(bool lSuccess, string lName, string lError, string lAddress);
        public delegate void OnJoinRoomDelegate(Room lRoom);
        public delegate void OnJoinRoomErrorDelegate(string lError);
        public delegate void OnRoomListUpdateDelegate(Dictionary<int, Room> lRooms);
        public delegate void OnUserEnterRoomDelegate(int lRoomId, User lUser);
        public delegate void OnUserLeaveRoomDelegate(int lRoomId, int lUserId, string lUserName);
        public delegate void OnPublicMessageDelegate(string lMessage, User lSender, int lRoomId);
        public delegate void OnPrivateMessageDelegate(string lMessage, User lSender, int lRoomId, int lUserId);
        public delegate void OnExtensionResponseDelegate(object lData, string lType);
        public delegate void OnRoomVariablesUpdateDelegate(Room lRoom, Hashtable lChangedVars);
        public delegate void OnUserVariablesUpdateDelegate(User lUser, Hashtable lChangedVars);
        public delegate void OnAdminMessageDelegate(string lMessage);
        public delegate void OnDrainingDelegate(bool lIsDraining);

        public OnConnectionDelegate OnConnection;
        public OnConnectionLostDelegate OnConnectionLost;
        public OnLoginDelegate OnLogin;
        public OnJoinRoomDelegate OnJoinRoom;
        public OnJoinRoomErrorDelegate OnJoinRoomError;
        public OnRoomListUpdateDelegate OnRoomListUpdate;
        public OnUserEnterRoomDelegate OnUserEnterRoom;
        public OnUserLeaveRoomDelegate OnUserLeaveRoom;
        public OnPublicMessageDelegate OnPublicMessage;
        public OnPrivateMessageDelegate OnPrivateMessage;
        public OnExtensionResponseDelegate OnExtensionResponse;
        public OnRoomVariablesUpdateDelegate OnRoomVariablesUpdate;
        public OnUserVariablesUpdateDelegate OnUserVariablesUpdate;
        public OnAdminMessageDelegate OnAdminMessage;
        public OnDrainingDelegate OnDraining;

        public int myUserId = -1;
        public string myUserName;
        public int activeRoomId = -1;

        /// <summary>Milliseconds a send may block before the connection counts as lost.</summary>
        public int sendTimeout = 10000;

        private readonly ConcurrentQueue<Action> m_Events = new ConcurrentQueue<Action>();
        private readonly Dictionary<int, Room> m_Rooms = new Dictionary<int, Room>();
        private readonly object m_SendLock = new object();
        private TcpClient m_Socket;
        private NetworkStream m_Stream;
        private volatile bool m_Connected;
        private volatile bool m_Closing;
        private int m_Generation;
        private byte[] m_HmacKey;

        public bool IsConnected => m_Connected;

        /// <summary>Opens the connection on a worker thread; OnConnection reports how it went.</summary>
        public void Connect(string lHost, int lPort)
        {
            if (m_Connected)
                return;
            int generation = Interlocked.Increment(ref m_Generation);
            m_Closing = false;
            var thread = new Thread(() => Run(lHost, lPort, generation)) { IsBackground = true, Name = "SmartFoxClient" };
            thread.Start();
        }

        /// <summary>
        /// Disconnect raises the generation and sets m_Closing before it closes the socket, so the
        /// reader thread queues no OnConnectionLost and no handler hears of the disconnect in this
        /// stub, whereas the real SmartFox client reports a disconnect through its connection-lost
        /// event.
        /// </summary>
        public void Disconnect()
        {
            m_Closing = true;
            Interlocked.Increment(ref m_Generation);
            CloseSocket();
            Reset();
        }

        public void Login(string lZone, string lName, string lPassword, Dictionary<string, string> lParams = null)
        {
            var message = new JObject { ["t"] = "login", ["zone"] = lZone, ["name"] = lName, ["pwd"] = lPassword };
            if (lParams != null)
                message["params"] = SFSJson.FromValue(lParams);
            Send(message);
        }

        public void Logout() => Send(new JObject { ["t"] = "logout" });

        public void GetRoomList() => Send(new JObject { ["t"] = "roomList" });

        public void JoinRoom(object lRoom) => Send(new JObject { ["t"] = "joinRoom", ["room"] = JToken.FromObject(lRoom) });

        public void LeaveRoom() => Send(new JObject { ["t"] = "leaveRoom" });

        public void SendPublicMessage(string lMessage, int lRoomId = -1) =>
            Send(new JObject { ["t"] = "pubMsg", ["msg"] = lMessage, ["room"] = lRoomId == -1 ? activeRoomId : lRoomId });

        public void SendPrivateMessage(string lMessage, int lRecipientId, int lRoomId = -1) =>
            Send(new JObject { ["t"] = "prvMsg", ["msg"] = lMessage, ["to"] = lRecipientId, ["room"] = lRoomId == -1 ? activeRoomId : lRoomId });

        /// <summary>
        /// Sends an extension request. Once ConfigureHMAC has been called, "h" carries the hex
        /// HMAC-SHA256 of ext, cmd and the data's JSON ("hd") joined by '|'.
        /// </summary>
        public void SendXtMessage(string lExtension, string lCommand, Hashtable lData, string lType = "json", int lRoomId = -1)
        {
            var data = SFSJson.FromValue(lData ?? new Hashtable());
            var message = new JObject
            {
                ["t"] = "xt", ["ext"] = lExtension, ["cmd"] = lCommand, ["data"] = data, ["type"] = lType,
                ["room"] = lRoomId == -1 ? activeRoomId : lRoomId,
            };
            if (m_HmacKey != null)
            {
                // The signed text travels too ("hd"), so the server checks the very bytes signed.
                var dataText = data.ToString(Newtonsoft.Json.Formatting.None);
                message["hd"] = dataText;
                message["h"] = Sign(m_HmacKey, lExtension, lCommand, dataText);
            }
            Send(message);
        }

        public void SetRoomVariables(Hashtable lVariables) => Send(new JObject { ["t"] = "setRoomVars", ["vars"] = SFSJson.FromValue(lVariables) });

        public void SetUserVariables(Hashtable lVariables) => Send(new JObject { ["t"] = "setUserVars", ["vars"] = SFSJson.FromValue(lVariables) });

        /// <summary>Signs every later extension request with this key (see SendXtMessage).</summary>
        public void ConfigureHMAC(string lKey)
        {
            m_HmacKey = lKey == null ? null : Encoding.UTF8.GetBytes(lKey);
        }

        public static string Sign(byte[] lKey, string lExtension, string lCommand, string lDataText)
        {
            using var hmac = new HMACSHA256(lKey);
            var text = lExtension + "|" + lCommand + "|" + lDataText;
            return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        public Room GetRoom(int lId) => m_Rooms.TryGetValue(lId, out var room) ? room : null;

        public Room GetRoomByName(string lName) => m_Rooms.Values.FirstOrDefault(r => r.GetName() == lName);

        public Room GetActiveRoom() => GetRoom(activeRoomId);

        public Dictionary<int, Room> GetAllRooms() => m_Rooms;

        /// <summary>Hands every queued event to its handler on the calling thread.</summary>
        public void ProcessEventQueue()
        {
            while (m_Events.TryDequeue(out var action))
                action();
        }

        private void Send(JObject lMessage)
        {
            var stream = m_Stream;
            if (!m_Connected || stream == null)
                return;
            try
            {
                lock (m_SendLock)
                {
                    stream.WriteTimeout = sendTimeout;
                    Frame.Write(stream, lMessage);
                }
            }
            catch (Exception)
            {
                // The reader sees the broken socket and reports the lost connection.
                CloseSocket();
            }
        }

        private void Run(string lHost, int lPort, int lGeneration)
        {
            TcpClient socket = new TcpClient();
            try
            {
                socket.Connect(lHost, lPort);
            }
            catch (Exception e)
            {
                socket.Dispose();
                if (lGeneration == m_Generation)
                    m_Events.Enqueue(() => OnConnection?.Invoke(false, e.Message));
                return;
            }

            if (lGeneration != m_Generation)
            {
                socket.Dispose();
                return;
            }

            m_Socket = socket;
            m_Stream = socket.GetStream();
            m_Connected = true;
            m_Events.Enqueue(() => OnConnection?.Invoke(true, null));

            try
            {
                JObject message;
                while ((message = Frame.Read(m_Stream)) != null)
                {
                    var received = message;
                    m_Events.Enqueue(() => Dispatch(received));
                }
            }
            catch (Exception)
            {
                // A broken stream ends the connection the same way as a closed one.
            }

            socket.Dispose();
            if (lGeneration == m_Generation && !m_Closing)
            {
                m_Connected = false;
                m_Events.Enqueue(() =>
                {
                    Reset();
                    OnConnectionLost?.Invoke();
                });
            }
        }

        private void CloseSocket()
        {
            m_Connected = false;
            try
            {
                m_Socket?.Close();
            }
            catch (Exception)
            {
            }
            m_Socket = null;
            m_Stream = null;
        }

        private void Reset()
        {
            myUserId = -1;
            myUserName = null;
            activeRoomId = -1;
            m_HmacKey = null;
            m_Rooms.Clear();
        }

        private void Dispatch(JObject lMessage)
        {
            switch ((string)lMessage["t"])
            {
                case "loginOK":
                    myUserId = (int)lMessage["id"];
                    myUserName = (string)lMessage["name"];
                    OnLogin?.Invoke(true, myUserName, null, (string)lMessage["addr"]);
                    break;
                case "loginKO":
                    OnLogin?.Invoke(false, null, (string)lMessage["error"], null);
                    break;
                case "roomList":
                    foreach (var json in ((JArray)lMessage["rooms"]).OfType<JObject>())
                    {
                        var listed = Room.FromJson(json);
                        if (!m_Rooms.ContainsKey(listed.GetId()))
                            m_Rooms[listed.GetId()] = listed;
                    }
                    OnRoomListUpdate?.Invoke(m_Rooms);
                    break;
                case "joinOK":
                    GetActiveRoom()?.ClearUsers();
                    var joined = Room.FromJson((JObject)lMessage["room"]);
                    m_Rooms[joined.GetId()] = joined;
                    activeRoomId = joined.GetId();
                    OnJoinRoom?.Invoke(joined);
                    break;
                case "joinKO":
                    OnJoinRoomError?.Invoke((string)lMessage["error"]);
                    break;
                case "uER":
                {
                    var room = GetRoom((int)lMessage["room"]);
                    var user = User.FromJson((JObject)lMessage["user"]);
                    room?.AddUser(user);
                    OnUserEnterRoom?.Invoke((int)lMessage["room"], user);
                    break;
                }
                case "uLR":
                    GetRoom((int)lMessage["room"])?.RemoveUser((int)lMessage["id"]);
                    OnUserLeaveRoom?.Invoke((int)lMessage["room"], (int)lMessage["id"], (string)lMessage["name"]);
                    break;
                case "pubMsg":
                {
                    int roomId = (int)lMessage["room"];
                    OnPublicMessage?.Invoke((string)lMessage["msg"], Sender(lMessage, roomId), roomId);
                    break;
                }
                case "prvMsg":
                {
                    int roomId = (int)lMessage["room"];
                    var sender = Sender(lMessage, roomId);
                    OnPrivateMessage?.Invoke((string)lMessage["msg"], sender, roomId, sender.GetId());
                    break;
                }
                case "xtRes":
                {
                    var type = (string)lMessage["type"] ?? "json";
                    object data = lMessage["data"] is JObject obj ? SFSJson.ToDictionary(obj) : SFSJson.ToValue(lMessage["data"]);
                    OnExtensionResponse?.Invoke(data, type);
                    break;
                }
                case "rVars":
                {
                    var room = GetRoom((int)lMessage["room"]);
                    if (room != null)
                    {
                        room.SetVariables((JObject)lMessage["vars"]);
                        OnRoomVariablesUpdate?.Invoke(room, SFSJson.ToHashtable((JObject)lMessage["vars"]));
                    }
                    break;
                }
                case "uVars":
                {
                    var user = GetRoom((int)lMessage["room"])?.GetUser((int)lMessage["id"]);
                    if (user != null)
                    {
                        user.SetVariables((JObject)lMessage["vars"]);
                        OnUserVariablesUpdate?.Invoke(user, SFSJson.ToHashtable((JObject)lMessage["vars"]));
                    }
                    break;
                }
                case "admin":
                    OnAdminMessage?.Invoke((string)lMessage["msg"]);
                    break;
                case "draining":
                    OnDraining?.Invoke((bool)lMessage["on"]);
                    break;
                case "logout":
                    activeRoomId = -1;
                    myUserId = -1;
                    break;
            }
        }

        /// <summary>The sender as the room knows it, else as the message describes it.</summary>
        private User Sender(JObject lMessage, int lRoomId)
        {
            var json = (JObject)lMessage["sender"];
            return GetRoom(lRoomId)?.GetUser((int)json["id"]) ?? User.FromJson(json);
        }
    }
}
