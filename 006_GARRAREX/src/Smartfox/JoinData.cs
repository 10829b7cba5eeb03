/*
 * Plain data holders with public fields and parameterless constructors; five derive from JoinData
 * and carry different sets of area, room, friend, invite and scene values, while the last two
 * stand alone: one holds a server string plus two port integers, the other holds a user's id,
 * name, variable table, two flags and a second integer id.
 */
using System.Collections;
using GARRAREX;
using GARRAREX.WebService;
using Smartfox;
using UnityEngine;

namespace Smartfox {
 public class JoinByAreaIdData : JoinData {
  public int AreaId;
  public int RoomIndex;
  public string[] FriendList;
  public JoinByAreaIdData() : base() {}
 }
}

namespace Smartfox {
 public class JoinByAreaTagData : JoinData {
  public string[] AreaTags;
  public int RoomIndex;
  public JoinByAreaTagData() : base() {}
 }
}

namespace Smartfox {
 public class JoinByFriendIdData : JoinData {
  public string m_FriendID;
  public JoinByFriendIdData() : base() {}
 }
}

namespace Smartfox {
 public class JoinByInviteData : JoinData {
  public string[] m_FriendList;
  public int m_RoomIndex;
  public string m_RoomID;
  public string m_OwnerDratavanID;
  public int m_AreaId;
  public long m_DUpdate;
  public string m_Invite;
  public bool m_Developer;
  public string m_Requester;
  public JoinByInviteData() : base() {}
 }
}

namespace Smartfox {
 public class JoinRandomSceneData : JoinData {
  public bool m_Developer;
  public string m_ScenePath;
  public JoinRandomSceneData() : base() {}
 }
}

namespace Smartfox {
 public class ServerParams {
  public string m_Server;
  public int m_Port;
  public int m_SSLPort;
  public ServerParams() : base() {}
 }
}

namespace Smartfox {
 public class ServerUser {
  public int id;
  public string name;
  /// <summary>
  /// A non-generic Hashtable, so keys and values come back as object and must be cast by whoever
  /// reads them.
  /// </summary>
  public Hashtable variables;
  public bool isSpec;
  public bool isMod;
  public int pId;
  public ServerUser() : base() {}
 }
}
