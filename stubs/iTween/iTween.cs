// Stand-in for iTween: MoveTo and MoveFrom slide an object's position over the given time.
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 _from, _to;
    private float _time, _elapsed;
    private bool _finished;

    public static void MoveTo(GameObject aTarget, Vector3 aPosition, float aTime)
    {
        Move(aTarget, aTarget.transform.position, aPosition, aTime);
    }

    // Jumps to aPosition and slides back to where the object is now.
    public static void MoveFrom(GameObject aTarget, Vector3 aPosition, float aTime)
    {
        Move(aTarget, aPosition, aTarget.transform.position, aTime);
    }

    // A new move replaces the one still running on that object.
    private static void Move(GameObject aTarget, Vector3 aFrom, Vector3 aTo, float aTime)
    {
        iTween tween = aTarget.GetComponent<iTween>();
        if (tween == null || tween._finished)
        {
            tween = aTarget.AddComponent<iTween>();
        }
        tween._from = aFrom;
        tween._to = aTo;
        tween._time = aTime;
        tween._elapsed = 0f;
        aTarget.transform.position = aFrom;
    }

    void Update()
    {
        _elapsed += Time.deltaTime;
        transform.position = Vector3.Lerp(_from, _to, Mathf.Clamp01(_elapsed / _time));
        if (_elapsed >= _time)
        {
            _finished = true;
            Destroy(this);
        }
    }
}
