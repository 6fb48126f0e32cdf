using UnityEngine;

public class PropRotationBehavior : MonoBehaviour {
	public float speed;
	
	public void SetSpeed(float _speed)
	{
		speed = _speed;
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.forward*Time.deltaTime*speed);
	}
}
