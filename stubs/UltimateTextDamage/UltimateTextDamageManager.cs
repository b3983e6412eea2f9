// Stand-in for Ultimate Text Damage's manager: shows a short text (damage, "Blocked", "Stunned") at a transform for a moment.
using UnityEngine;
using UnityEngine.UI;

namespace Norritec.UltimateTextDamage
{
    public class UltimateTextDamageManager : MonoBehaviour
    {
        // Copied for every text; it has a Text component. The style ("default", "Critical", "Dot") is not drawn differently.
        public GameObject textTemplate;

        public void Add(string aText, Transform aTransform, string aStyle)
        {
            GameObject shown = Instantiate(textTemplate, aTransform.position, Quaternion.identity, transform);
            shown.GetComponent<Text>().text = aText;
            shown.SetActive(true);
            Destroy(shown, 1f);
        }
    }
}
