/*
 * Drives a chest that flies in, opens when the player releases the mouse near it, grants one
 * random skill, then sinks and is destroyed. Both timers use -1 to mean inactive. After Open, the
 * 4-second countdown grants the skill once it drops below 3.2, starts sinking at 0.19 units per
 * second below 2.0 and destroys the chest below 0.
 */
using UnityEngine;

public class ChestObject : MonoBehaviour
{
	public Animation anim;
	bool isOpen = false;
	bool hasGottenSkill = false;

	float moveOutTimer = -1.0f;
	// Use this for initialization
	void Start () {
		anim.Play("flyin");

		if (GameManager.instance.IsTutorialRound)
		{
			_tutTimer = 3.5f;
		}
	}

	float _tutTimer = -1.0f;

	// Update is called once per frame
	void Update ()
	{
		if (_tutTimer != -1.0f)
		{
			_tutTimer -= Time.deltaTime;
			if (_tutTimer < 0.0f)
			{
				GameManager.instance._TutorialManager.GetComponent<TutorialManager>().Step2_ShowChestStep();
				_tutTimer = -1.0f;
			}
		}

		if (Input.GetMouseButtonUp(0) && isOpen == false)
		{
			Waypoint theWaypoint = Board.instance.GetClosestALLWaypointToMousePosition();
			if (theWaypoint != null)
			{
				Vector3 pos1 = this.transform.position;
				Vector3 pos2 = theWaypoint.transform.position;
				// Heights are zeroed so only horizontal distance counts toward the 0.5 threshold.
				pos1.y = 0;
				pos2.y = 0;

				float distance = Vector3.Distance(pos1, pos2);

				if (distance < 0.5f)
				{
					Open();
				}
			}
		}

		if (moveOutTimer != -1.0f)
		{
			moveOutTimer -= Time.deltaTime;
			if (moveOutTimer < 3.2f)
			{
				if (hasGottenSkill == false)
				{
					ItemManager.instance.GainRandomSkill();
					hasGottenSkill = true;
				}
			}
			if (moveOutTimer < 2.0f)
			{
				transform.position -= new Vector3(0, 1.0f * Time.deltaTime * 0.19f, 0);
			}
			if (moveOutTimer < 0.0f)
			{
				Destroy(this.gameObject);
			}
		}
	}

	public void Open()
	{
		anim.Play("open");
		isOpen = true;
		moveOutTimer = 4.0f;
	}
}
