/*
 * Each frame moves this object to the average world position of all entries in objects, which must
 * be non-empty and contain no nulls.
 */
using UnityEngine;

public class meanPos : MonoBehaviour
{
    public GameObject[] objects;
    Vector3 posSum;

    // Update is called once per frame
    void Update()
    {
        posSum = Vector3.zero;
        foreach(GameObject obj in objects)
        {
            posSum = posSum + obj.transform.position;
        }


        transform.position = (posSum / objects.Length);
    }
}
