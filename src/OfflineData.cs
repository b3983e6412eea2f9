/*
 * Calls Balancing.LoadJson once at Start; Update does nothing.
 */
using UnityEngine;

public class OfflineData : MonoBehaviour
{
    void Start()
    {
        Balancing.LoadJson();
    }
		

	void Update()
    {
		
    }
}
