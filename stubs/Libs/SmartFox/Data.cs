// Stand-in for the SmartFox client library's room and user data (SmartFoxClientAPI.Data): the client's
// own copy of the rooms it knows, the users in the room it joined and their variables, kept up to
// date from the server stand-in's messages (see SmartFoxClient).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SmartFoxClientAPI.Util;

namespace SmartFoxClientAPI.Data
{
    public class User
    {
        private readonly int m_Id;
        private readonly string m_Name;
        private readonly Hashtable m_Variables = new Hashtable();
        private bool m_IsModerator;
        private bool m_IsSpectator;
        private int m_PlayerId;

        public User(int lId, string lName)
        {
            m_Id = lId;
            m_Name = lName;
        }

        public int GetId() => m_Id;
        public string GetName() => m_Name;
        public Hashtable GetVariables() => m_Variables;
        public object GetVariable(string lName) => m_Variables[lName];
        public bool IsModerator() => m_IsModerator;
        public bool IsSpectator() => m_IsSpectator;
        public int GetPlayerId() => m_PlayerId;

        /// <summary>Reads {"id","name","vars","mod","spec","pid"}.</summary>
        internal static User FromJson(JObject lJson)
        {
            var user = new User((int)lJson["id"], (string)lJson["name"])
            {
                m_IsModerator = (bool?)lJson["mod"] ?? false,
                m_IsSpectator = (bool?)lJson["spec"] ?? false,
                m_PlayerId = (int?)lJson["pid"] ?? 0,
            };
            user.SetVariables(lJson["vars"] as JObject);
            return user;
        }

        /// <summary>A null value removes the variable, as SmartFox does.</summary>
        internal void SetVariables(JObject lVariables)
        {
            if (lVariables == null)
                return;
            foreach (DictionaryEntry entry in SFSJson.ToHashtable(lVariables))
            {
                if (entry.Value == null)
                    m_Variables.Remove(entry.Key);
                else
                    m_Variables[entry.Key] = entry.Value;
            }
        }
    }

    public class Room
    {
        private readonly int m_Id;
        private readonly string m_Name;
        private readonly Hashtable m_Variables = new Hashtable();
        private readonly Dictionary<int, User> m_Users = new Dictionary<int, User>();
        private int m_UserCount;

        public Room(int lId, string lName)
        {
            m_Id = lId;
            m_Name = lName;
        }

        public int GetId() => m_Id;
        public string GetName() => m_Name;
        public Hashtable GetVariables() => m_Variables;
        public object GetVariable(string lName) => m_Variables[lName];

        /// <summary>The users of the joined room; empty for a room only seen in the room list.</summary>
        public ICollection<User> Users => m_Users.Values;
        public Dictionary<int, User> GetUserList() => m_Users;

        /// <summary>The count the server gave in the room list, or the users held.</summary>
        public int GetUserCount() => m_Users.Count > 0 ? m_Users.Count : m_UserCount;

        public User GetUser(int lId) => m_Users.TryGetValue(lId, out var user) ? user : null;

        public User GetUser(string lName) => m_Users.Values.FirstOrDefault(u => u.GetName() == lName);

        internal void AddUser(User lUser) => m_Users[lUser.GetId()] = lUser;

        internal User RemoveUser(int lId)
        {
            if (m_Users.TryGetValue(lId, out var user))
                m_Users.Remove(lId);
            return user;
        }

        internal void ClearUsers() => m_Users.Clear();

        /// <summary>Reads {"id","name","vars","count","users":[...]}.</summary>
        internal static Room FromJson(JObject lJson)
        {
            var room = new Room((int)lJson["id"], (string)lJson["name"]);
            room.m_UserCount = (int?)lJson["count"] ?? 0;
            room.SetVariables(lJson["vars"] as JObject);
            if (lJson["users"] is JArray users)
            {
                foreach (var user in users.OfType<JObject>())
                    room.AddUser(User.FromJson(user));
            }
            return room;
        }

        internal void SetVariables(JObject lVariables)
        {
            if (lVariables == null)
                return;
            foreach (DictionaryEntry entry in SFSJson.ToHashtable(lVariables))
            {
                if (entry.Value == null)
                    m_Variables.Remove(entry.Key);
                else
                    m_Variables[entry.Key] = entry.Value;
            }
        }
    }
}
