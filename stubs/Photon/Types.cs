// Stand-in for PUN's room and matchmaking types: Room, RoomOptions, TypedLobby, PhotonPlayer and the enums.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public enum ClientState { Disconnected, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting }

public enum LobbyType { SqlLobby = 2 }

public enum MatchmakingMode { FillRoom }

public enum PhotonTargets { All, Others }

public class PhotonPlayer
{
    internal PhotonPlayer(string aUserId) { UserId = aUserId; }

    // Given by the server on connecting.
    public string UserId { get; internal set; }
}

public class TypedLobby
{
    public string Name;
    public LobbyType Type;

    public TypedLobby(string aName, LobbyType aType) { Name = aName; Type = aType; }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    // The keys of CustomRoomProperties that the lobby sees (and the SQL filter matches).
    public string[] CustomRoomPropertiesForLobby = new string[0];
}

/// <summary>
/// The room this client is in. Opening and showing it are sent to the server.
/// </summary>
public class Room
{
    internal readonly List<string> Players = new List<string>();
    internal string MasterId;
    private bool _isOpen = true;
    private bool _isVisible = true;

    public string Name { get; internal set; }
    public int MaxPlayers { get; internal set; }
    public int PlayerCount { get { return Players.Count; } }
    public bool removedFromList;
    public bool IsLocalClientInside { get { return PhotonNetwork.room == this; } }
    public bool IsOpen { get { return _isOpen; } set { _isOpen = value; PhotonNetwork.SendRoomFlags(this); } }
    public bool IsVisible { get { return _isVisible; } set { _isVisible = value; PhotonNetwork.SendRoomFlags(this); } }
}
