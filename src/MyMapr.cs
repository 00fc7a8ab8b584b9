using UnityEngine;

public class MyMapr : MonoBehaviour
{	
	// Use this for initialization
	void Awake()
	{
	}
	
	
	// Update is called once per frame
	void Update()
	{
		// Turns 0.3 degrees about the Y axis each frame, so speed depends on frame rate.
		transform.Rotate(0, 0.3f, 0);
	}
}
