/*
 * Base for anything that can be hit, burned or stunned. StartDOT, OnHit and Stun are virtual, and
 * these base versions only log a debug message and change nothing.
 */
using UnityEngine;

public class Target : MonoBehaviour 
{


    // Use this for initialization
    void Start () 
    {
        
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    public virtual void StartDOT(float aDamagePerSecond, float aLifeTime, GameObject Effect2)
    {

        Debug.Log("BUG!!");
    }

    /// <summary>
    /// The defaults make OnHit(damage) a non-critical, non-DOT hit that shows a damage number and
    /// has no owner.
    /// </summary>
    public virtual void OnHit(float aDamage, bool aCritical = false, bool isDOT = false, bool aShouldShowDmgNumber = true, GameObject aOwner = null)
    {
        Debug.Log("BUG!!");
    }

    public virtual void Stun(float aTime, GameObject aStunEffect = null)
    {
        Debug.Log("BUG!!");
    }
}
