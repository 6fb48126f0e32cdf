/*
 * Drives an enabled poppler in a randomly jittered diagonal direction at a steady speed. OnEnable
 * resets the layer, sorting layer, position and collider, then picks the direction and records the
 * starting velocity. LateUpdate eases the velocity back toward that speed and caps it.
 * ReleaseBoost and StartDelayColliderActive start coroutines that turn the collider off for a
 * while.
 */
using UnityEngine;
using System.Collections;

public class PopplerPushPullBehavior : MonoBehaviour {
	public Vector3 randomDirection = Vector3.zero;
	public float speed = 5;
	public float releaseTime;
	public bool isBoost;
	Vector3 regVelocity;
	CircleCollider2D col;
	
	bool isSpeedingUp;
	bool isSlowingDown;
	
	private void OnEnable()
	{
		ResetOnEnableComponents();
		SetDirection();
		
		GetComponent<Animator>().updateMode = AnimatorUpdateMode.Normal;
		GetComponent<Animator>().SetTrigger("Move");
	}

	
	/// <summary>
	/// Each frame the velocity closes a deltaTime fraction of the gap to speed in its current
	/// direction, about 1/60 at 60 fps. If the velocity exceeds four times regVelocity (20 with
	/// speed 5), it snaps back to regVelocity, which also restores the original direction.
	/// </summary>
	private void LateUpdate()
	{
		Vector2 vectCurrent = rigidbody2D.velocity;
		Vector2 vectTarget = vectCurrent.normalized * speed;
		
		rigidbody2D.velocity = Vector3.Lerp(vectCurrent, vectTarget, Time.deltaTime*1);
		if(rigidbody2D.velocity.magnitude > (regVelocity.magnitude*4))
		{
			rigidbody2D.velocity = regVelocity;
		}
	}
	
	private void ResetOnEnableComponents()
	{
		gameObject.layer = 8;
		GetComponent<SpriteRenderer>().sortingLayerID = 0;
		transform.localPosition = Vector3.zero;
		
		regVelocity = Vector3.zero;
		
		col = gameObject.GetComponent<CircleCollider2D>();
		col.enabled = true;
	}
	
	/// <summary>
	/// Random.Range(0, 4) returns 0 to 3, so the default case is never taken. Each base angle gets
	/// a jitter of -15 to 15 degrees. The up vector is rotated counterclockwise, so 45 gives
	/// (-0.71, 0.71), or (-3.54, 3.54) at speed 5.
	/// </summary>
	void SetDirection()
	{
		//randomize
		int ranDirection = Random.Range(0, 4);
		int degreeDirect = 0;
		switch(ranDirection)
		{
			case 0:
				//45
				degreeDirect = 45 + Random.Range(-15,16);
				
				break;
			case 1:
				//135
				degreeDirect = 135 + Random.Range(-15,16);
				
				break;
			case 2:
				//225
				degreeDirect = 225 + Random.Range(-15,16);
				
				break;
			case 3:
				//315
				degreeDirect = 315 + Random.Range(-15,16); 
				
				break;
			default:
				Debug.Log("out of range");
				break;
		}
		Vector3 direction = Quaternion.AngleAxis(degreeDirect, Vector3.forward)*(Vector3.up);
		
		randomDirection = direction;
		rigidbody2D.velocity = randomDirection*speed;
		
		regVelocity = rigidbody2D.velocity;
	}
	
	
	IEnumerator DelayColliderActive()
	{
		GetComponent<Collider2D>().enabled = false;
		
		yield return new WaitForSeconds(1f);
		
		GetComponent<Collider2D>().enabled = true;
	}
	
	public void StartDelayColliderActive()
	{
			StartCoroutine(DelayColliderActive());
	}
	
	public void ReleaseBoost(Vector3 startPos, Vector3 endPos)
	{
		StartCoroutine(ReleaseTheBoost(startPos, endPos));
	}
	
	/// <summary>
	/// Moves the poppler linearly from startPos to endPos over releaseTime, with the collider off
	/// and on layer 11, then restores layer 8. If releaseTime is zero or less, the loop is skipped.
	/// </summary>
	IEnumerator ReleaseTheBoost(Vector3 startPos, Vector3 endPos)
	{
		gameObject.layer = 11;
		float elapsedTime = 0f;
		collider2D.enabled = false; 
		while(elapsedTime < releaseTime)
		{
			transform.localPosition = Vector3.Lerp(startPos, endPos, (elapsedTime/ releaseTime));
            elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		collider2D.enabled = true; 
		gameObject.layer = 8;
		yield return null;
	}
	
	/// <summary>
	/// Clears the boost flag so the next enable starts without it.
	/// </summary>
	private void OnDisable()
	{
		isBoost = false;
	}
}
