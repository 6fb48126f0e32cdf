/*
 * Moves a poppler much as the push-pull version does, but skips the speed correction while it is
 * pulled. OnEnable also restores its sprite, rotation and scale. While the collider is disabled,
 * FixedUpdate turns it back on as soon as a Wall is nearby. PullEffect spins and grows the poppler
 * toward finalPos while a particle system plays, then restores it. BlinkPopplerWithZap despawns
 * another poppler and flickers a renderer between the two sprites. The public Start methods begin
 * coroutines only while the object is active, because Unity refuses to start coroutines on
 * inactive objects.
 */
using UnityEngine;
using System.Collections;

public class PopplerZapBehavior : MonoBehaviour {
	public Vector3 randomDirection = Vector3.zero;
	public float speed = 2;
	public Sprite origSprite;
	
	public float releaseTime;
	public bool isBoost;
	Vector3 regVelocity;
	public bool isPulled;
	Vector3 initScale;
	
	/// <summary>
	/// OnEnable runs before Start, so on the first enable initScale is still zero, and the reset
	/// skips rescaling.
	/// </summary>
	void Start()
	{
		initScale = transform.localScale;
	}
	
	private void OnEnable()
	{
		ResetOnEnableComponents();
		SetDirection();
	}
	
	/// <summary>
	/// Any disabled phase (pull, boost or delay) can be cut short here by a nearby wall.
	/// </summary>
	void FixedUpdate()
	{
		if(!GetComponent<Collider2D>().enabled)
		{
			CheckIfNearWall();
		}
	}
	
	private void LateUpdate()
	{
		// The pull coroutine sets the position itself, so velocity correction pauses while
		// isPulled is set.
		if(!isPulled)
		{
			Vector2 vectCurrent = rigidbody2D.velocity;
			Vector2 vectTarget = vectCurrent.normalized * speed;
			
			rigidbody2D.velocity = Vector3.Lerp(vectCurrent, vectTarget, Time.deltaTime*1);
			if(rigidbody2D.velocity.magnitude > (regVelocity.magnitude*4))
			{
				rigidbody2D.velocity = regVelocity;
			}
		}
	}
	
	private void ResetOnEnableComponents()
	{
		gameObject.layer = 8;
		GetComponent<SpriteRenderer>().sortingLayerID = 0;
		transform.localPosition = Vector3.zero;
		
		regVelocity = Vector3.zero;
		
		// Undoes sprite swaps such as the ones BlinkPopplerWithZap makes.
		gameObject.GetComponent<SpriteRenderer>().sprite = origSprite;
		isPulled = false;
		GetComponent<Collider2D>().enabled = true;
		transform.localRotation = Quaternion.identity;
		if(initScale != Vector3.zero)
			transform.localScale = initScale;
	}
	
	/// <summary>
	/// Picks the same jittered diagonal as the push-pull version, with a default speed of 2.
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
	
	void CheckIfNearWall()
	{
		// The search radius is the collider radius scaled by the game canvas's x scale, plus one.
		// For example, radius 0.5 at scale 2 gives 2, searched around the world position.
		float spawnCheck = GetComponent<CircleCollider2D>().radius*Management.instance.GetLevelManager().gameCanvas.transform.localScale.x + 1;
		Collider2D[] cols = Physics2D.OverlapCircleAll(gameObject.transform.position, spawnCheck);
	    
		foreach(var col in cols)
		{
			if(col.gameObject.tag == "Wall")
			{
				GetComponent<Collider2D>().enabled = true;
			}
		}
		System.Array.Clear(cols, 0, cols.Length);
	}
	
	
	public void StartBlinkPopplerWithZap(GameObject goZapPoppler, GameObject goOrigPoppler)
	{
		if(gameObject.activeSelf)
		{
			StartCoroutine(BlinkPopplerWithZap(goZapPoppler, goOrigPoppler));
		}
	}
	
	/// <summary>
	/// Reads both sprites before despawning the original poppler. It then alternates every 0.25 s
	/// for 1.5 s in total and ends on the zap sprite.
	/// </summary>
	IEnumerator BlinkPopplerWithZap(GameObject goZapPoppler, GameObject goOrigPoppler)
	{
		SpriteRenderer zapRenderer = goZapPoppler.GetComponent<SpriteRenderer>();
		Sprite zapSprite = zapRenderer.sprite;
		
		SpriteRenderer origRenderer = goOrigPoppler.GetComponent<SpriteRenderer>();
		Sprite origSprite = origRenderer.sprite;
		
		PoolMaster.Despawn(goOrigPoppler);
		
		zapRenderer.sprite = origSprite;
		yield return new WaitForSeconds(0.25f);
		zapRenderer.sprite = zapSprite;
		yield return new WaitForSeconds(0.25f);
		zapRenderer.sprite = origSprite;
		yield return new WaitForSeconds(0.25f);
		zapRenderer.sprite = zapSprite;
		yield return new WaitForSeconds(0.25f);
		zapRenderer.sprite = origSprite;
		yield return new WaitForSeconds(0.25f);
		zapRenderer.sprite = zapSprite;
		yield return new WaitForSeconds(0.25f);
		zapRenderer.sprite = zapSprite;
	}
	
	public void StartPullEffect(float rate, Vector3 finalPos, ParticleSystem pSystem)
	{
		if(gameObject.activeSelf)
		{
			StartCoroutine(PullEffect(rate, finalPos, pSystem));
		}
	}
	
	/// <summary>
	/// Progress grows by rate times deltaTime each frame; with rate 2 the pull lasts about half a
	/// second. It ends early if the particle system stops. Scale and position move from their
	/// current values by the growing progress, so they converge faster and faster.
	/// </summary>
	IEnumerator PullEffect(float rate, Vector3 finalPos, ParticleSystem pSystem)
	{
		gameObject.GetComponent<Collider2D>().enabled = false;
		isPulled = true;
		
		float progress = 0;

        while (progress <= 1 &&  pSystem.isPlaying)
        {
			transform.Rotate(Vector3.forward*300*Time.deltaTime);
			transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(5,5,5), progress);
			transform.localPosition = Vector3.Slerp(transform.localPosition, finalPos, progress); 
			progress += Time.deltaTime * rate;
			yield return null;
        }
		
		// Keeps the collider off for one more second after the pull ends.
		StartDelayColliderActive();
		transform.localScale = initScale;
		transform.localRotation = Quaternion.identity;
		isPulled = false;
	}
	
	IEnumerator DelayColliderActive()
	{
		GetComponent<Collider2D>().enabled = false;
		
		yield return new WaitForSeconds(1f);
		
		GetComponent<Collider2D>().enabled = true;
		
	}
	
	public void StartDelayColliderActive()
	{
		if(gameObject.activeSelf)
		{
			StartCoroutine(DelayColliderActive());
		}
	}
	
	public void StartDelayColliderOnZapCombo(float time)
	{
		if(gameObject.activeSelf)
		{
			StartCoroutine(DelayColliderOnZapCombo(time));
		}
	}
	
	/// <summary>
	/// Same as DelayColliderActive, but the caller chooses the delay.
	/// </summary>
	IEnumerator DelayColliderOnZapCombo(float time)
	{
		GetComponent<Collider2D>().enabled = false;
		
		yield return new WaitForSeconds(time);
		
		GetComponent<Collider2D>().enabled = true;
		
	}
	
	public void ReleaseBoost(Vector3 startPos, Vector3 endPos)
	{
		if(gameObject.activeSelf)
		{
			StartCoroutine(ReleaseTheBoost(startPos, endPos));
		}
	}
	
	/// <summary>
	/// Moves the poppler linearly from startPos to endPos over releaseTime, on layer 11 with the
	/// collider off. The collider is restored at the end, unless the wall check has already turned
	/// it back on.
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
