using UnityEngine;

public class HitEventScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Animation event hook. The parent transform must carry a Hero component.
	/// </summary>
	public void OnHit()
	{
		transform.parent.GetComponent<Hero>().HitAnimationEvent();
	}
}
