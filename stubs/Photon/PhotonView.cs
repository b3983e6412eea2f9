// Stand-in for PUN's PhotonView and PunRPC: a networked object's id, and remote calls to the [PunRPC] methods of its scripts.
using System;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    // Set by the scene; the same object has the same id on every client.
    public int viewID;

    public void RPC(string aMethodName, PhotonTargets aTarget, params object[] aParameters)
    {
        PhotonNetwork.SendRpc(viewID, aMethodName, aTarget, aParameters);
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
