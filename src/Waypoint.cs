using UnityEngine;

public class Waypoint : MonoBehaviour 
{
    public bool isOccupied;
    public int id;

    /// <summary>
    /// Team1Spawn, at value 0, is also the team id that skills compare Hero.Team against.
    /// </summary>
    public enum WaypointTypeEnum
    {
        Team1Spawn,
        Team2Spawn,
        Undefined
    }

    public WaypointTypeEnum WaypointType;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
