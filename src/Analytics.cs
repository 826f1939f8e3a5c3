/*
 * Publishes the last awakened instance through a static field; its other handlers are empty.
 */
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static Analytics instance;

    void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	void Start () {
	}

	void OnApplicationPause(bool _pauseStatus)
	{
		if(_pauseStatus)
		{
		}
		else
		{
		}		
	}
}
