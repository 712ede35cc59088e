using UnityEngine;

public class FixedRotate : MonoBehaviour
{
	private Transform _transform;

	// Use this for initialization
	void Start () {
		_transform = transform;
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		// LateUpdate runs after animation and parent motion, so world rotation stays identity.
		_transform.rotation = Quaternion.identity;
	}
	
}
