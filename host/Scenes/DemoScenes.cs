using UnityEngine;

namespace Host
{
    /// <summary>The demo scripts' scenes: "CFX_Demo" (the effects showcase) and "Demo2DJumpAndRun" (PUN's demo).</summary>
    public static class DemoScenes
    {
        public static void Register()
        {
            Engine.RegisterScene("CFX_Demo", BuildCfxDemo);
            Engine.RegisterScene("Demo2DJumpAndRun", BuildJumpAndRun);
        }

        /// <summary>Three effects turned at random; the camera circles their middle.</summary>
        static void BuildCfxDemo()
        {
            var camera = Build.MainCamera(new Vector3(0, 3, -8), new Vector3(20.6f, 0, 0));
            var effects = new GameObject[3];
            for (int i = 0; i < effects.Length; i++)
            {
                effects[i] = Build.Add<CFX_Demo_RandomDir>("Effect" + i).gameObject;
                effects[i].transform.position = new Vector3(-2 + 2 * i, 0, 0);
            }
            var middle = Build.Add<meanPos>("Middle");
            middle.objects = effects;
            camera.gameObject.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = middle.transform;
        }

        /// <summary>The connector joins a room; there the master client's Demo2DJumpAndRun makes the boxes.</summary>
        static void BuildJumpAndRun()
        {
            Build.MainCamera(new Vector3(0, 4, -12), Vector3.zero);
            Engine.RegisterResource("Physics Box", Engine.MakePrefab(Build.Object("Physics Box")));
            Build.Add<ConnectAndJoinRandom>("Connector");
            Build.Add<Demo2DJumpAndRun>("Demo2DJumpAndRun");
        }
    }

    /// <summary>A network demo's connector: connects, joins any room, and makes one when there is none.</summary>
    public class ConnectAndJoinRandom : Photon.PunBehaviour
    {
        void Start()
        {
            PhotonNetwork.ConnectUsingSettings("1.0");
        }

        public override void OnJoinedLobby()
        {
            OnConnectedToMaster();
        }

        public void OnConnectedToMaster()
        {
            PhotonNetwork.JoinRandomRoom(null, 0, MatchmakingMode.FillRoom, null, null);
        }

        public override void OnPhotonRandomJoinFailed(object[] aCodeAndMsg)
        {
            PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = 4 }, null);
        }

        public override void OnJoinedRoom()
        {
            Debug.Log("Joined room " + PhotonNetwork.room.Name + (PhotonNetwork.isMasterClient ? " as the master client" : ""));
        }
    }
}
