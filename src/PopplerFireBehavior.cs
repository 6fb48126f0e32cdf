/*
 * Launches the object on enable in a random diagonal direction at speed. Each LateUpdate then
 * eases its velocity magnitude back toward speed, and snaps it to the launch velocity if it grows
 * past four times that. Two coroutines switch the Collider2D off: one for a second, and one while
 * the object is lerped between two local positions on layer 11. While the collider is off,
 * FixedUpdate turns it back on as soon as any Wall-tagged collider lies within range, so either
 * coroutine's collider-off window can end early.
 */
using UnityEngine;
using System.Collections;

public class PopplerFireBehavior : MonoBehaviour 
{
    public Vector3 randomDirection = Vector3.zero;
    public float speed = 2f;
    public float releaseTime;

    Vector3 regVelocity;
    Vector3 pushVelocity;
    public bool isBoost;

    void OnEnable()
    {
        // The reset runs before SetDirection so that regVelocity is recorded from the new launch
        // rather than the previous one.
        ResetOnEnableComponents();
        SetDirection();
    }

    void FixedUpdate()
    {
        if(!GetComponent<Collider2D>().enabled)
        {
            CheckIfNearWall();
        }

    }

    void OnDisable()
    {
        isBoost = false;
    }

    void ResetOnEnableComponents()
    {
        gameObject.layer = 8;
        GetComponent<SpriteRenderer>().sortingLayerID = 0;
        transform.localPosition = Vector3.zero;
        regVelocity = Vector3.zero;
        pushVelocity = Vector3.zero;
    }

    void SetDirection()
    {
        // Integer Range excludes the upper bound, so this picks one of 0 to 3, one per diagonal.
        int randomDir = Random.Range(0, 4);
        int angle = 0;

        switch (randomDir)
        {
            case 0:
                // Each case adds -15 to 15 degrees, so case 0 gives 30 to 60.
                angle = 45 + Random.Range(-15, 16);    
                break;
            case 1:
                angle = 135 + Random.Range(-15, 16);
                break;
            case 2:
                angle = 225 + Random.Range(-15, 16);
                break;
            case 3:
                angle = 315 + Random.Range(-15, 16);
                break;
            default:
                Debug.Log("out of range");
                break;
        }
        
        // Rotating up about Z gives a unit vector, so the velocity magnitude equals speed; 45
        // degrees points up-left.
        randomDirection = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up;
        rigidbody2D.velocity = randomDirection * speed;
        regVelocity = rigidbody2D.velocity;
    }

    private void CheckIfNearWall()
    {
        // The search radius is the collider radius scaled by the game canvas x scale, plus one
        // unit.
        float radius = GetComponent<CircleCollider2D>().radius * Management.instance.GetLevelManager().gameCanvas.transform.localScale.x + 1f;
        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(gameObject.transform.position, radius);

        foreach(Collider2D col in hitColliders)
        {
            if(col.gameObject.tag == "Wall")
            {
                GetComponent<Collider2D>().enabled = true;
            }
        }

        System.Array.Clear(hitColliders, 0, hitColliders.Length);
    }

    void LateUpdate()
    {
        Vector2 tempVel = rigidbody2D.velocity;
        Vector2 targetVel = tempVel.normalized * speed;

        // Moves a deltaTime fraction of the way each frame: at magnitude 6 with speed 2 and
        // deltaTime 0.02, the magnitude becomes 5.92.
        rigidbody2D.velocity = Vector3.Lerp(tempVel, targetVel, Time.deltaTime * 1f);

        // regVelocity has magnitude speed, so with speed 2 any magnitude above 8 snaps back to the
        // launch velocity.
        if(rigidbody2D.velocity.magnitude > regVelocity.magnitude*4)
        {
            rigidbody2D.velocity = regVelocity;
        }
    }

    IEnumerator DelayColliderActive()
    {
        GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(1f);
        GetComponent<Collider2D>().enabled = true;
    }

    public void StartDelayColliderActive()
    {
        // Unity cannot start a coroutine on an inactive object, so calls made then are ignored.
        if(gameObject.activeSelf)
        {
            StartCoroutine(DelayColliderActive());
        }
    }

    public void ReleaseBoost(Vector3 startPos, Vector3 endPos)
    {
        if(gameObject.activeSelf)
        {
            StartCoroutine(ReleaseTheBoost(startPos, endPos));
        }
    }

    IEnumerator ReleaseTheBoost(Vector3 startPos, Vector3 endPos)
    {
        gameObject.layer = 11;
        float elapsedTime = 0f;
        collider2D.enabled = false;

        while (elapsedTime < releaseTime)
        {
            // Progress is elapsedTime over releaseTime, so halfway through releaseTime the object
            // sits midway between the two positions.
            transform.localPosition = Vector3.Lerp(startPos, endPos, elapsedTime / releaseTime);
            elapsedTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        // These are restored only when the loop ends; if the object is disabled mid-loop, OnEnable
        // restores the layer but not the collider.
        collider2D.enabled = true;
        gameObject.layer = 8;

        yield return null;
    }
    

}
