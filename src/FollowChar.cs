/*
 * Keeps a screen-space health bar positioned over the unit in obj each frame, and shows or hides
 * it by setting the alpha of h, h2 and h3 and the active state of i. Update projects obj's
 * position plus an offset to screen coordinates. The offset depends on whether obj is a Hero,
 * Creep or NetworkSkeletton, its team, and whether the round is live. SetHealth sets the fill and
 * starts a three-second countdown, which Update uses to show the bar at 0.7 alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowChar : MonoBehaviour {

	public GameObject obj;
	public Image h;
	public Image h2;
	public Image h3;

	public GameObject i;

	public bool isDeck;

	private float healthLastframe;
	/// <summary>
	/// A value of -1 means no countdown is running; otherwise it holds the seconds left to show the
	/// bar after a health change.
	/// </summary>
	private float _timeSinceChange = -1;

	void Start ()
	{

	}

	void Update ()
	{
		if (isDeck) {
			return;
		}

		if (obj == null)
			return;
		Vector3 pos = Vector3.zero;

		bool isDead = false;
		int team = 0;

		// The checks run in sequence, so if obj has several of these components the last match
		// sets pos. team stays 0 for anything but a Hero.
		if (obj.GetComponent<Hero> () != null) {
			if (!GameManager.instance.RounndIsLive) {
				pos = Camera.main.WorldToScreenPoint (obj.transform.position + new Vector3 (0f, 1.2f, 0f) - Camera.main.transform.right * 0.15f);
			} else {
				if (obj.GetComponent<Hero> ().Team == 0) {
					pos = Camera.main.WorldToScreenPoint (obj.transform.position + new Vector3 (0f, -0.3f, 0f) - Camera.main.transform.right * 0.35f);
				} else {
					pos = Camera.main.WorldToScreenPoint (obj.transform.position + new Vector3 (0f, 0.8f, 0f) - Camera.main.transform.right * 0.35f);
				}
			}

			if (obj.GetComponent<Hero> ().isDead) {
				isDead = true;
			}

			team = obj.GetComponent<Hero> ().Team;

			// On a non-master client, a hero counts as dead whenever the networked round is live.
			if (PhotonNetwork.isMasterClient == false) {
                if (GameManager.instance.NetworkRounndIsLive)
                {
                    isDead = true;
                }
            }
		}

		if (obj.GetComponent<Creep> () != null) {
			pos = Camera.main.WorldToScreenPoint (obj.transform.position + new Vector3 (0f, 0.8f, 0f) - Camera.main.transform.right * 0.35f);

			if (obj.GetComponent<Creep> ().isDead) {
				isDead = true;
			}
		}
		if (obj.GetComponent<NetworkSkeletton> () != null) {
			pos = Camera.main.WorldToScreenPoint (obj.transform.position + new Vector3 (0f, 0.8f, 0f) - Camera.main.transform.right * 0.35f);

			if (obj.GetComponent<NetworkSkeletton> ().isDead) {
				isDead = true;
			}
		}

		// Outside a live round against AI, team-1 heroes are hidden outright.
		if (team == 1 && GameManager.instance.isFightingAi && !GameManager.instance.RounndIsLive)
        {
			h.color = new Color (h.color.r, h.color.g, h.color.b, 0f);
			h2.color = new Color (h2.color.r, h2.color.g, h2.color.b, 0f);
			h3.color = new Color (h3.color.r, h3.color.g, h3.color.b, 0f);
            i.SetActive(false);
            return;
        }
		this.transform.position = pos;
		ChestObject[] chestObj = FindObjectsOfType<ChestObject> ();
        // Because && binds tighter than ||, the bar shows at 0.9 alpha in two cases. One is when
        // obj is active and either the mouse is held or neither round flag is live. The other is
        // on the master, outside a live round, for a living unit with no ChestObject in the scene.
        if ((obj.activeSelf && (Input.GetMouseButton(0) || (!GameManager.instance.RounndIsLive && !GameManager.instance.NetworkRounndIsLive))) || !GameManager.instance.RounndIsLive && PhotonNetwork.isMasterClient && !isDead && chestObj.Length == 0) {

			if (GameManager.instance.isFightingAi && isDead) {
				h.color = new Color (h.color.r, h.color.g, h.color.b, 0f);
				h2.color = new Color (h2.color.r, h2.color.g, h2.color.b, 0f);
				h3.color = new Color (h3.color.r, h3.color.g, h3.color.b, 0f);
				if (i.activeSelf) {
					i.SetActive (false);
				}
				return;
			}

			h.color = new Color(h.color.r, h.color.g, h.color.b, 0.9f);
			h2.color = new Color(h2.color.r, h2.color.g, h2.color.b, 0.9f);
			h3.color = new Color(h3.color.r, h3.color.g, h3.color.b, 0.9f);

			if(!i.activeSelf)
			{
				i.SetActive(true);
			}
			return;
		} 
		
		// Each frame counts down the time set by SetHealth. Once it drops below zero it resets to
		// -1, so the bar shows for one last frame.
		if (_timeSinceChange != -1 && !isDead && obj.activeSelf) {
			_timeSinceChange -= Time.deltaTime;
			if (_timeSinceChange < 0)
			{
				_timeSinceChange = -1;
			}

			h.color = new Color(h.color.r, h.color.g, h.color.b, 0.7f);
			h2.color = new Color(h2.color.r, h2.color.g, h2.color.b, 0.7f);
			h3.color = new Color(h3.color.r, h3.color.g, h3.color.b, 0.7f);
			if(i.activeSelf)
			{
				i.SetActive(false);
			}
		} else {
			h.color = new Color (h.color.r, h.color.g, h.color.b, 0f);
			h2.color = new Color (h2.color.r, h2.color.g, h2.color.b, 0f);
			h3.color = new Color (h3.color.r, h3.color.g, h3.color.b, 0f);

			if (i.activeSelf) {
				i.SetActive (false);
			}
		}
	}
	
	public void SetHealth(float aHealth, float aMaxHealth)
	{
		// For example, 30 of 120 health gives a fill of 0.25.
		this.transform.GetChild(2).GetComponent<Image>().fillAmount= aHealth / aMaxHealth;

		// If hp changed, show hp bar animation
		if(aHealth != healthLastframe) {
			_timeSinceChange = 3;
		}
		// Full or zero health cancels the countdown, even when health just changed.
		if (aHealth == aMaxHealth || aHealth == 0)
		{
			_timeSinceChange = -1;
		}

		healthLastframe = aHealth;
	}

	public void SetLevel(int aLevel)
	{
		this.transform.GetChild (2).GetChild (0).GetChild (0).GetComponent<Text>().text= "Level " + aLevel.ToString();
	}
}
