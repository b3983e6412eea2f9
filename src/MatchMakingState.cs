/// <summary>
/// PhotonManager's place in the online search. Limbo, the default, is disconnected.
/// </summary>
public enum MatchMakingState
{
    Limbo,
    Connecting,
    Connected,
    JoiningRoom,
    CreatingRoom,
    JoinedRoom,
    WaitingInRoom,
    OtherPlayerJoined,
    InOnlineGame,
    InLocalGame
}
