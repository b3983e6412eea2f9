/*
 * Cycles a loading label through one, two and three trailing dots, each shown for about a second,
 * using a timer that counts down from 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingWindow : MonoBehaviour {


    public Text _T;

    private float counter;

	void Start()
    {
        
	}
	
	void Update()
    {
        counter -= Time.deltaTime;

        if (this.counter < 1f)
        {
            this._T.text = "Loading...";
        }
        else if (this.counter < 2f)
        {
            this._T.text = "Loading..";
        }
        else if (this.counter < 3f)
        {
            this._T.text = "Loading.";
        }

        // The counter starts at 0, so the first frame resets it to 3.
        if (counter < 0)
        {
            counter = 3;
        }
    }
}
