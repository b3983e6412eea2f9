/*
 * Keeps the scene's list of waypoints and answers position queries against it. Starting positions
 * come either from an ID or at random among a team's free waypoints. Three mouse-picking methods
 * cast a ray from the main camera through the cursor and return the waypoint or hero nearest the
 * hit point. Only GetStartingPosition changes a waypoint's isOccupied flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour
{
	public static Board _instance;

	public List<Waypoint> AllWaypoints = new List<Waypoint>();

	/// <summary>
	/// Found by the GameObject name "Board" on first access and cached; GameObject.Find skips
	/// inactive objects, so the board must be active at that point.
	/// </summary>
	public static Board instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.Find("Board").GetComponent<Board>();
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public Waypoint GetStartingPositionFromID(int aId)
	{
		// Waypoint ids run in reverse from 33: aId 0 picks waypoint 33 and aId 5 picks 28. Returns
		// null when no waypoint has that id.
		int id = 33 - aId;

		for (int i = 0; i < AllWaypoints.Count; i++)
		{
			if (id == AllWaypoints[i].id)
			{
				return AllWaypoints[i];
			}
		}
		return null;
	}

	public Waypoint GetStartingPosition(int aTeam)
	{
		List<Waypoint> availableStart = new List<Waypoint>();

		for (int i = 0; i < AllWaypoints.Count; i++)
		{
			if ((int)AllWaypoints[i].WaypointType == aTeam && AllWaypoints[i].isOccupied == false)
			{
				availableStart.Add(AllWaypoints[i]);
			}
		}

		// Random.Range with ints excludes the maximum, so every free waypoint is a candidate. With
		// no free waypoint for aTeam the list is empty and indexing it throws.
		Waypoint returnWaypoint = availableStart[Random.Range(0, availableStart.Count)];
		returnWaypoint.isOccupied = true;
		return returnWaypoint;
	}

	public Waypoint GetClosestWaypointToMousePosition()
	{
		RaycastHit ray;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out ray))
		{
			if (ray.transform.tag == "Respawn")
			{
				float closestDistance = 99999.0f;
				int closestWaypoint = 0;
				for (int i = 0; i < AllWaypoints.Count; i++)
				{
					float distance = Vector3.Distance(ray.point, AllWaypoints[i].transform.position);
					// If no waypoint passes these filters, closestWaypoint stays 0 and
					// AllWaypoints[0] is returned as is.
					if (distance < closestDistance && AllWaypoints[i].isOccupied == false && AllWaypoints[i].WaypointType == Waypoint.WaypointTypeEnum.Team1Spawn)
					{
						closestDistance = distance;
						closestWaypoint = i;
					}
				}
				return AllWaypoints[closestWaypoint];

			}
		}
		return null;
		
	}

	public Hero GetClosestHeroToMousePosition()
	{
		if (GameManager.instance.AllHeroes.Count == 0)
			return null;

		RaycastHit ray;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out ray))
		{
			if (ray.transform.tag == "Respawn")
			{
				float closestDistance = 99999.0f;
				int closestWaypoint = 0;
				for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
				{
					float distance = Vector3.Distance(ray.point, GameManager.instance.AllHeroes[i].transform.position);
					if (distance < closestDistance)
					{
						closestDistance = distance;
						closestWaypoint = i;
					}
				}

				// A hero more than 0.75 units from the hit point counts as no pick, e.g. a nearest
				// hero at 0.9 gives null.
				if (closestDistance > 0.75f)
					return null;

				return GameManager.instance.AllHeroes[closestWaypoint];

			}
		}
		return null;

	}

	public Waypoint GetClosestALLWaypointToMousePosition()
	{
		RaycastHit ray;
		// Unlike the two methods above, any surface hit counts, and occupied or non-spawn
		// waypoints are included.
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out ray))
		{
			float closestDistance = 99999.0f;
			int closestWaypoint = 0;
			for (int i = 0; i < AllWaypoints.Count; i++)
			{
				float distance = Vector3.Distance(ray.point, AllWaypoints[i].transform.position);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestWaypoint = i;
				}
			}
			return AllWaypoints[closestWaypoint];
		}
		return null;
	}
}
