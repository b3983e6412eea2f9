/*
 * After each frame's updates, turns this object to face trCamera about the vertical axis only.
 */
using UnityEngine;

namespace Norritec.UltimateTextDamage
{
    public class LookAtCameraTextDamage : MonoBehaviour
    {
        public Transform trCamera;

        void LateUpdate()
        {
            Vector3 v = trCamera.transform.position - transform.position;
            // Zeroing the height difference removes pitch, so the text stays upright.
            v.y = 0.0F;
            transform.rotation = Quaternion.LookRotation(v.normalized);
        }
    }
}
