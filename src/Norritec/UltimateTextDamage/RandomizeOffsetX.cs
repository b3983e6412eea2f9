/*
 * Each time it is enabled, sets the named Animator float to a random value from 0 to 1.
 */
using UnityEngine;

namespace Norritec.UltimateTextDamage
{
    public class RandomizeOffsetX : MonoBehaviour
    {
        public string offsetParamName = "offsetX";
        public Animator animator;
		
		void OnEnable()
		{
            animator.SetFloat (offsetParamName, Random.value);
        }
    }
}
