/*
 * Runs online matchmaking on Photon for two-player rooms and falls back to a local AI game when
 * the player asks for it. StartGame connects and starts a coroutine that, on each attempt, tries
 * to join a random room in a SQL lobby, then creates its own room and waits, then tries joining
 * once more. The shared _state field drives the flow: coroutines write it before each request,
 * Photon callbacks overwrite it, and WaitWhile predicates poll it. The score window used to filter
 * rooms widens with each attempt. Once a room is full, WaitToStartOnlineGame exchanges user info
 * over an RPC before the online game starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonManager : Photon.PunBehaviour
{
    /// <summary>
    /// Set by Awake on the real component, so the lazy getter below only builds a new object when
    /// none has woken yet.
    /// </summary>
    private static PhotonManager _instance;
    private DateTime _timeStartedSearching = DateTime.MinValue;
    private bool _disconnecting;
    /// <summary>
    /// Starts at 1 and grows by one per loop pass; it multiplies the score window, so later passes
    /// accept wider score gaps.
    /// </summary>
    private int _findRoomAttempts;
    private NetworkConnection _networkConnection;
    private TypedLobby _sqlLobby;
    private DateTime _timeRoomCreated;
    /// <summary>
    /// Written both by coroutines before a request and by Photon callbacks afterwards; the
    /// coroutines wait on it changing.
    /// </summary>
    private MatchMakingState _state;
    private int _playerScore;
    private int _retryConnectCount;
    private bool _startOnConnected;
    private bool _clickedFightAI;
    private const int FindRoomAttemptMax = 5;
    private bool _playWithFriend;

    public static PhotonManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("PhotonManager").AddComponent<PhotonManager>();
            }
            return _instance;
        }
        private set { _instance = value; }
    }

    public ClientState PhotonState
    {
        get { return PhotonNetwork.connectionStateDetailed; }
    }

    private NetworkConnection NetworkConnection
    {
        get
        {
            if (_networkConnection == null)
            {
                _networkConnection = global::NetworkConnection.instance;
            }
            return _networkConnection;
        }
    }

    private bool WantsToFightAI
    {
        get { return _clickedFightAI; }
    }

    protected void Awake()
    {
        Instance = this;
        // Kept across scene loads so the singleton and its callbacks survive menu changes.
        DontDestroyOnLoad(gameObject);
        _sqlLobby = new TypedLobby("matchedLobby", LobbyType.SqlLobby);
        // Lobby joins are not automatic; join and create calls name _sqlLobby explicitly.
        PhotonNetwork.autoJoinLobby = false;
    }

    private int DiffMultiplier
    {
        // Integer division gives steps of 1000, for example 3500 gives 3, and anything under 2000
        // gives 1.
        get { return Mathf.Max(1, _playerScore/1000); }
    }

    private int CalculateDiff()
    {
        // The cast applies to Lerp alone, and Lerp clamps its fraction, so the base falls from 51
        // to 11 as rooms approach 1000. With 500 rooms, attempt 2 and score 3500: 31 * 2 * 3 =
        // 186.
        return (int) Mathf.Lerp(51, 11, PhotonNetwork.countOfRooms/1000f)*_findRoomAttempts*DiffMultiplier;
    }

    private int MaxMatchmakingScore
    {
        get
        {
            var result = _playerScore + CalculateDiff();
         
            // Below 2000 the upper bound is capped at score + 200, so a 1500 score with a 300 diff
            // gives 1700, not 1800.
            if (_playerScore < 2000)
            {
                result = Mathf.Min(_playerScore + 200, result);
            }
            return result;
        }
    }

    private int MinMatchmakingScore
    {
        get
        {
            var result = _playerScore - CalculateDiff();

            // Above 2000 the lower bound never goes lower than score - 200; the result is then
            // floored at 0.
            if (_playerScore > 2000)
            {
                result = Mathf.Max(_playerScore - 200, result);
            }
            return Mathf.Max(0, result);
        }
    }

    public void StartGame(bool friendly = false)
    {
        // Reset timer
        _playWithFriend = friendly;
        _clickedFightAI = false;
        Connect();
        // Set after Connect so waiting time is measured from the start of the search.
        _timeStartedSearching = DateTime.Now;

        StartCoroutine(StartFindGameRoutine());
    }

    public void StopAndClear()
    {
        StopAllCoroutines();
        PhotonNetwork.Disconnect();
        // Cleared so a later search counts user info from zero; WaitToStartOnlineGame relies on
        // that count.
        this.NetworkConnection.DoneSendingUserInfo.Clear();
        this.NetworkConnection.userInfos.Clear();
    }

    public void StartLocalGame()
    {
        // Repeated clicks are ignored once the local game is chosen.
        if (_clickedFightAI) return;

        _clickedFightAI = true;
        // The search stops at once, so it joins or makes no room beside the local game.
        StopAllCoroutines();
        StartCoroutine(StartLocalGameInternal());
    }

    private void Connect()
    {
        // Only acts while disconnected, so calling it again mid-session does nothing.
        if (!PhotonNetwork.connected)
        {
            _state = MatchMakingState.Connecting;
            PhotonNetwork.autoCleanUpPlayerObjects = true;
            PhotonNetwork.ConnectUsingSettings("1.0");
            // A name is set only when none exists, using the PlayFab name or "No Name" if that is
            // empty.
            if (string.IsNullOrEmpty(PhotonNetwork.playerName))
            {
                if (string.IsNullOrEmpty(PlayFabHandler.instance.GetName()))
                    PhotonNetwork.playerName = "No Name";
                else
                    PhotonNetwork.playerName = PlayFabHandler.instance.GetName();

            }
        }
    }

    void ActivateAIButton()
    {

    }

    private IEnumerator StartFindGameRoutine()
    {
        _findRoomAttempts = 1;

        while (!WantsToFightAI)
        {
            // After five failed passes, outside friend mode, the AI option is offered.
            if (_findRoomAttempts > FindRoomAttemptMax && !_playWithFriend)
            {
                ActivateAIButton();
            }

            // Wait until we are connected
            while (!PhotonNetwork.connectedAndReady || PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster || PhotonNetwork.room != null)
            {
                yield return null;
            }

            // 1. Try to join a random room
            yield return StartCoroutine(AttemptJoinRandomRoom());
            // Set by OnJoinedRoom; a failed join leaves Connected or Limbo and this step is
            // skipped.
            if (_state == MatchMakingState.JoinedRoom)
            {
                yield return StartCoroutine(WaitToStartOnlineGame());
                // Reaching the online game ends the search; otherwise the room is left and the
                // pass continues.
                if (_state == MatchMakingState.InOnlineGame) yield break;
                else LeaveRoom();
            }

            // 2. Create a room and wait to enter it.
            while (!PhotonNetwork.connectedAndReady || PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster || PhotonNetwork.room != null)
            {
                yield return null;
            }

            yield return StartCoroutine(CreateRoom());
            yield return StartCoroutine(WaitInOwnRoom());
            // Set by WaitInOwnRoom only when the room filled before it timed out.
            if (_state == MatchMakingState.OtherPlayerJoined)
            {
                yield return StartCoroutine(WaitToStartOnlineGame());
                if (_state == MatchMakingState.InOnlineGame) yield break;
            }

            LeaveRoom();

            while (!PhotonNetwork.connectedAndReady || PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster || PhotonNetwork.room != null)
            {
                yield return null;
            }

            yield return StartCoroutine(AttemptJoinRandomRoom());
            if (_state == MatchMakingState.JoinedRoom)
            {
                yield return StartCoroutine(WaitToStartOnlineGame());
                if (_state == MatchMakingState.InOnlineGame) yield break;
                else LeaveRoom();
            }

            // Each full pass widens the score window for the next one.
            _findRoomAttempts++;
        }

        StartLocalGame();
    }

    private static void LeaveRoom()
    {
        var myRoom = PhotonNetwork.room;

        if (myRoom == null)
        {
            return;
        }

        // When alone, the room is hidden and closed first so no other player matches into it while
        // it is left.
        if (myRoom.PlayerCount > 1)
        {
            PhotonNetwork.LeaveRoom();
        }
        else
        {
            myRoom.IsVisible = false;
            myRoom.IsOpen = false;
            PhotonNetwork.LeaveRoom();
        }
    }

    private void TrackWaitingTime(bool isOnline)
    {
        if (_timeStartedSearching == DateTime.MinValue) return;
        var duration = (DateTime.Now - _timeStartedSearching);
    }

    private IEnumerator WaitToStartOnlineGame()
    {
        // Sent to every client as name and total level, keyed by this player's UserId.
        var userInfo = new string[2];
        userInfo[0] = PlayFabHandler.instance.GetName();
        userInfo[1] = PlayFabHandler.instance.GetTotalLevel().ToString();

        var waiting = true;
        var seconds = 0f;
        var waitTime = 3f;
        if (_playWithFriend)
            waitTime = 20;
        
        var myRoom = PhotonNetwork.room;
        this.NetworkConnection.pv.RPC("DoneSendingUserInfoRPC", PhotonTargets.All,
            PhotonNetwork.player.UserId, userInfo);

        while (waiting)
        {
            seconds += Time.deltaTime;
            // Outside friend mode, waiting ends after the wait time or once the room is no longer
            // full or this client has left it; seconds grows only by each frame's delta, so the
            // half-second pauses add one frame each.
            waiting = seconds < waitTime && myRoom.PlayerCount == myRoom.MaxPlayers && myRoom.IsLocalClientInside;

            if (_playWithFriend)
            {
                this.NetworkConnection.pv.RPC("DoneSendingUserInfoRPC", PhotonTargets.All,
            PhotonNetwork.player.UserId, userInfo);
                // In friend mode the timeout is overridden, so the loop ends only by starting the
                // game.
                waiting = true;
                if (myRoom.PlayerCount == myRoom.MaxPlayers)
                {
                    // Fewer than two entries means not both players have reported; the info is
                    // resent after half a second.
                    if (this.NetworkConnection.DoneSendingUserInfo.Count < 2)
                    {
                        yield return new WaitForSeconds(0.5f);
                        if (this.NetworkConnection.DoneSendingUserInfo.Count < 2)
                        {
                            this.NetworkConnection.pv.RPC("DoneSendingUserInfoRPC", PhotonTargets.All,
                                PhotonNetwork.player.UserId, userInfo);
                        }
                    }
                    else
                    {
                        if (myRoom.PlayerCount == myRoom.MaxPlayers && myRoom.IsLocalClientInside)
                        {
                            _state = MatchMakingState.InOnlineGame;
                            Menu_HeroSelection.instance.SerachWindow.PlayOpponent();

                            if (!_playWithFriend)
                                TrackWaitingTime(true);
                            yield break;
                        }
                    }
                }
            }
            else
            {
                if (NetworkConnection.DoneSendingUserInfo.Count < 2)
                {
                    yield return new WaitForSeconds(0.5f);
                    if (this.NetworkConnection.DoneSendingUserInfo.Count < 2)
                    {
                        this.NetworkConnection.pv.RPC("DoneSendingUserInfoRPC", PhotonTargets.All,
                            PhotonNetwork.player.UserId, userInfo);
                    }
                }
                else
                {
                    if (myRoom.PlayerCount == myRoom.MaxPlayers && myRoom.IsLocalClientInside)
                    {
                        _state = MatchMakingState.InOnlineGame;
                        Menu_HeroSelection.instance.SerachWindow.PlayOpponent();

                        if (!_playWithFriend)
                            TrackWaitingTime(true);
                        yield break;
                    }
                }
            }
            yield return null;
        }
    }

    private IEnumerator StartLocalGameInternal()
    {
        _state = MatchMakingState.InLocalGame;
        Debug.LogError("LOCAL GAME STARTED!");
        // Any room in use is released before the AI match starts.
        LeaveRoom();
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 0.6f));
        Menu_HeroSelection.instance.SerachWindow.PlayAI();
    }

    private IEnumerator WaitInOwnRoom()
    {
        _state = MatchMakingState.WaitingInRoom;
        var waiting = true;
        var seconds = 0f;
        // A random wait of 2.5 to 4 seconds; friend mode waits 1000 seconds so the friend has time
        // to join.
        var waitTime = UnityEngine.Random.Range(2.5f, 4f);
        var myRoom = PhotonNetwork.room;
        if (_playWithFriend)
            waitTime = 1000f;
        while (waiting)
        {
            seconds += Time.deltaTime;

            // Waiting stops when time runs out, the room closes, hides or leaves the list, or a
            // second player fills it.
            waiting = seconds < waitTime && RoomIsOpen(myRoom) && !(myRoom.PlayerCount == myRoom.MaxPlayers);


            yield return null;
        }

        if (myRoom != null && myRoom.PlayerCount == myRoom.MaxPlayers)
        {
            _state = MatchMakingState.OtherPlayerJoined;
        }
    }

    private IEnumerator AttemptJoinRandomRoom()
    {
        // Friend mode sends no join, so it does not wait for one.
        if (!_playWithFriend)
        {
            _state = MatchMakingState.JoiningRoom;
            // Try to join the a random room
            var sqlQuery = "(C0 BETWEEN " + MinMatchmakingScore + " AND " + MaxMatchmakingScore + ")";

            // FillRoom prefers rooms with players already in them; expected size is 2.
            PhotonNetwork.JoinRandomRoom(null, 2, MatchmakingMode.FillRoom, _sqlLobby, sqlQuery);
        }

        // Wait until we have joined or failed to join the room
        yield return new WaitWhile(JoiningRoom);
    }

    private IEnumerator CreateRoom()
    {
        _state = MatchMakingState.CreatingRoom;
        
        var roomOptions = new RoomOptions()
        {
            MaxPlayers = 2,
            CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "C0", _playerScore} },
            CustomRoomPropertiesForLobby = new[] { "C0" }
        };
        PhotonNetwork.CreateRoom(null, roomOptions, _sqlLobby);
        // Released when OnJoinedRoom or OnPhotonCreateRoomFailed changes the state.
        yield return new WaitWhile(CreatingRoom);
    }

    private bool RoomIsOpen(Room room)
    {
        return room != null && room.IsOpen && room.IsVisible && !room.removedFromList;
    }

    private bool JoiningRoom()
    {
        return _state == MatchMakingState.JoiningRoom;
    }

    private bool CreatingRoom()
    {
        return _state == MatchMakingState.CreatingRoom;
    }

    #region Photon Messages

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // Any state other than JoiningRoom or CreatingRoom ends the WaitWhile in the pending
        // coroutine.
        _state = PhotonNetwork.connected ? MatchMakingState.Connected : MatchMakingState.Limbo;
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        _state = PhotonNetwork.connected ? MatchMakingState.Connected : MatchMakingState.Limbo;
    }

    public override void OnJoinedRoom()
    {
        // Also fires after creating a room, which ends the CreatingRoom wait.
        _state = MatchMakingState.JoinedRoom;
    }

    #endregion
    public override void OnLeftRoom()
    {
        LeaveRoom();
    }

    public override void OnDisconnectedFromPhoton()
    {
        _state = MatchMakingState.Limbo;
        // Reconnects at once; the search loop waits until the client is back on the master server.
        Connect();
    }

    public override void OnConnectedToPhoton()
    {
        _state = MatchMakingState.Connected;
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {

    }

    public override void OnJoinedLobby()
    {

    }

    public override void OnCreatedRoom()
    {

    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        // The client disconnects and reconnects, so the search loop waits for the master server
        // again.
        PhotonNetwork.Disconnect();
        Connect();
    }
}
