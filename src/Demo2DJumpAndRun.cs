using UnityEngine;

public class Demo2DJumpAndRun : MonoBehaviour
{

    /// <summary>
    /// Photon callback when this client joins a room.
    /// </summary>
    void OnJoinedRoom()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;     // we don't want to instantiate additional PhysicObjects/GameObjects. Only the Master Client should do this (or the game would be flooded).
        }

        // Two stacks of three boxes at x = -4.5 and 4.5, one unit apart from y 3.5 to 5.5. Scene
        // objects belong to the room, not to the client that made them.
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 5.5f, 0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 4.5f, 0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 3.5f, 0f), Quaternion.identity, 0, null);

        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 5.5f, 0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 4.5f, 0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 3.5f, 0f), Quaternion.identity, 0, null);
    }
}
