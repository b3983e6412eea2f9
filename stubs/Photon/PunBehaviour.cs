// Stand-in for PUN's Photon.PunBehaviour: a MonoBehaviour with the Photon callbacks to override.
using UnityEngine;

namespace Photon
{
    /// <summary>
    /// Fewer callbacks than PUN's PunBehaviour, which also has OnMasterClientSwitched.
    /// </summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToPhoton() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] aCodeAndMsg) { }
        public virtual void OnPhotonCreateRoomFailed(object[] aCodeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] aCodeAndMsg) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer aOtherPlayer) { }
        public virtual void OnDisconnectedFromPhoton() { }
    }
}
