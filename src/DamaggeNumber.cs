/*
 * Floating damage text that rises 35 units per second and fades out. It is tinted with
 * aCriticalColor or aDotColor after CriticalHit or DotHit, and otherwise keeps its own text color.
 */
using UnityEngine;

public class DamaggeNumber : MonoBehaviour
{
    public UnityEngine.UI.Text txtObj;
    float currentALPHA = 1f;

    void Start()
    {
        // Alpha starts at 1.5 and falls by 1.1 per second, reaching zero after about 1.36 seconds.
        currentALPHA = 1.5f;
    }

    void Update()
    {
        // The critical flag wins over the DOT flag when both are set.
        if(isCrit == true)
        {
            this.transform.position += new Vector3(0, 1, 0) * Time.deltaTime * 35f;
            txtObj.color = new Color(aCriticalColor.r, aCriticalColor.g, aCriticalColor.b, currentALPHA);
            currentALPHA -= Time.deltaTime * 1.1f;
        }
        else if(isDot == true)
        {
            this.transform.position += new Vector3(0, 1, 0) * Time.deltaTime * 35f;
            txtObj.color = new Color(aDotColor.r, aDotColor.g, aDotColor.b, currentALPHA);
            currentALPHA -= Time.deltaTime * 1.1f;
        }
        else
        {
            this.transform.position += new Vector3(0, 1, 0) * Time.deltaTime * 35f;
            txtObj.color = new Color(txtObj.color.r, txtObj.color.g, txtObj.color.b, currentALPHA);
            currentALPHA -= Time.deltaTime * 1.1f;
        }
        
    }

    public void CriticalHit()
    {
        isCrit = true;
    }

    bool isCrit = false;

    bool isDot = false;

    public UnityEngine.Color aCriticalColor;

    public UnityEngine.Color aDotColor;

    public void DotHit()
    {
        isDot = true;
    }
}
