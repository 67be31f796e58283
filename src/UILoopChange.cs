/*
 * Flips the active state of both objects every _intervalTime seconds, so two objects that start in
 * opposite states take turns showing.
 */
using UnityEngine;

public class UILoopChange : MonoBehaviour
{
	public GameObject _originObject;
	public GameObject _targetObject;

    public float _intervalTime;
    private float _timer;

	// Use this for initialization
	void Start ()
	{
	    _timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
	    _timer += Time.deltaTime;
	    if (_timer >= _intervalTime)
	    {
	        ChangeOnce();
	        // Resetting to zero drops any overshoot, so each cycle lasts at least _intervalTime.
	        _timer = 0;
	    }
	}

    void ChangeOnce()
    {
        _originObject.SetActive(!_originObject.activeSelf);
        _targetObject.SetActive(!_targetObject.activeSelf);
    }
}
