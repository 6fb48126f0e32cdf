/*
 * Controls a pooled bomb unit. OnEnable resets its layer, sprite colour and sorting layer,
 * position and state, and SetDirection launches it on a diagonal heading or, with
 * perpendicularMovement, an axis-aligned one. StartExplodeTimer, honoured once per enable, starts
 * four coroutines that share fuseTime: the fuse that spawns the explosion and despawns the bomb, a
 * white-to-red tint, a chase toward a random unit, and a final half-second shake. The shake stops
 * the bomb's velocity and ends the chase. ReleaseBoost slides the bomb between two local positions
 * with its collider off.
 */
using UnityEngine;
using System.Collections;

public class PopplerBombBehavior : MonoBehaviour 
{
    Vector3 bombDirection = Vector3.zero;
    public float speed = 2f;
    public float chaseSpeed = 2f;
    public float releaseTime;
    public float fuseTime;

    /// <summary>
    /// Zero until SetDirection runs, and while it is zero the LateUpdate limit snaps any motion to
    /// zero.
    /// </summary>
    Vector3 regVelocity;
    Vector3 pushVelocity;
    SpriteRenderer sRenderer;

    /// <summary>
    /// Makes StartExplodeTimer take effect only once per enable.
    /// </summary>
    bool isCountingDown = false;
    public bool perpendicularMovement;
    public bool isBoost;
    public bool isChasing;
    public bool isShaking;

    void OnEnable()
    {
        ResetOnEnableComponents();
    }

    /// <summary>
    /// Eases speed toward `speed` and snaps back to the launch velocity above four times its
    /// magnitude. At speed 2, the limit is 8.
    /// </summary>
    void LateUpdate()
    {
        Vector2 tempVel = rigidbody2D.velocity;
        Vector2 targetVel = tempVel.normalized * speed;

        rigidbody2D.velocity = Vector3.Lerp(tempVel, targetVel, Time.deltaTime * 1f);

        if(rigidbody2D.velocity.magnitude > regVelocity.magnitude*4)
        {
            rigidbody2D.velocity = regVelocity;
        }
    }

    void ResetOnEnableComponents()
    {
        // Layer 8 is the normal layer; ReleaseTheBoost switches to 11 while it moves the bomb.
        gameObject.layer = 8;
        sRenderer = GetComponent<SpriteRenderer>();
        sRenderer.color = Color.white;
        sRenderer.sortingLayerID = 0;
        transform.localPosition = Vector3.zero;
        regVelocity = Vector3.zero;
        pushVelocity = Vector3.zero;

        isCountingDown = false;
        isChasing = false;
        isShaking = false;
    }

    public void StartExplodeTimer()
    {
        // !!! CHANGE STATE !!!
        if(!isCountingDown)
        {
            isCountingDown = true;

            Management.instance.GetSoundManager().PlayBombCountDownStart();

            StartCoroutine(DelayPopplerExplode());
            StartCoroutine(BombBlink());
            StartCoroutine(ChaseUnit());
            StartCoroutine(BombShake());
        }
    }

    /// <summary>
    /// Uses fixed angles with no jitter. 0, 90, 180 and 270 degrees give up, left, down and right,
    /// and the diagonals are 45, 135, 225 and 315. The integer Random.Range returns only 0 to 3, so
    /// one case always matches.
    /// </summary>
    public void SetDirection()
    {
        int randomAngle = 0;
        int randomDir = Random.Range(0, 4);

        switch (randomDir)
        {
            case 0:
                if(perpendicularMovement)
                {
                    randomAngle = 0;
                }
                else
                {
                    randomAngle = 45;
                }
                break;
            case 1:
                if(perpendicularMovement)
                {
                    randomAngle = 90;
                }
                else
                {
                    randomAngle = 135;
                }
                break;
            case 2:
                if(perpendicularMovement)
                {
                    randomAngle = 180;
                }
                else
                {
                    randomAngle = 225;
                }
                break;
            case 3:
                if(perpendicularMovement)
                {
                    randomAngle = 270;
                }
                else
                {
                    randomAngle = 315;
                }
                break;
            default:
                Debug.Log("out of range");
                break;
        }

        bombDirection = Quaternion.AngleAxis(randomAngle, Vector3.forward) * Vector3.up;
        rigidbody2D.velocity = bombDirection * speed;
        regVelocity = rigidbody2D.velocity;
    }

    /// <summary>
    /// Holds the player's isPopping flag, then explodes after fuseTime. The burst is placed at z
    /// -1, and a boosted bomb gives no points.
    /// </summary>
    IEnumerator DelayPopplerExplode()
    {
        Management.instance.GetPlayerManager().isPopping = true;

        yield return new WaitForSeconds(fuseTime);
        Vector3 lp = new Vector3(transform.localPosition.x, transform.localPosition.y, -1);
        // spawn bomb particles
        GameObject go = PoolMaster.SpawnReference("SpecialPopPfx", "PopPfxExplode", lp);
        if (go != null) 
        {
            go.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);

            go.GetComponent<ParticleSystem>().Clear();
            go.GetComponent<ParticleSystem>().Play();
        }

        Management.instance.GetPlayerManager().isPopping = true;
        Management.instance.GetSoundManager().PlayExplodePop();

        if(!isBoost)
        {
            Management.instance.GetScorePfxManager().SpawnPopPoints(gameObject, Management.instance.GetLevelManager().bombPopPoint, "Bomb", false);
        }
        PoolMaster.Despawn(gameObject);
    }

    /// <summary>
    /// Starts 0.5 s before the fuse ends and stops all velocity. It then steps through centre,
    /// left, centre, right, 0.05 units apart, every 0.02 s, for 0.5 s measured with Time.time.
    /// </summary>
    IEnumerator BombShake()
    {
        yield return new WaitForSeconds(fuseTime-0.5f);
        rigidbody2D.velocity = Vector2.zero;

        Vector3 initPos = transform.position;
        Vector3 leftPos = new Vector3(initPos.x-0.05f, initPos.y, initPos.z);
        Vector3 rightPos = new Vector3(initPos.x+0.05f, initPos.y, initPos.z);

        float elapsedTime = 0;
        float startTime = Time.time;
        int count = 0;

        while (elapsedTime < 0.5f)
        {
            // Setting isShaking ends the ChaseUnit loop.
            isShaking = true;
            Management.instance.GetPlayerManager().isPopping = true;

            elapsedTime = Time.time - startTime;

            if(count == 0)
            {
                transform.position = initPos;
                count++;
            }
            else if(count == 1)
            {
                transform.position = leftPos;
                count++;
            }
            else if(count == 2)
            {
                transform.position = initPos;
                count++;
            }
            else if(count == 3)
            {
                transform.position = rightPos;
                count = 0;
            }

            yield return new WaitForSeconds(0.02f);
        }

        isShaking = false;
        // The recorded start position is restored after the shake.
        transform.position = initPos;
    }

    /// <summary>
    /// The tint reaches pure red as elapsed time reaches fuseTime.
    /// </summary>
    IEnumerator BombBlink()
    {
        sRenderer = GetComponent<SpriteRenderer>();

        Color defaultColor = Color.white;
        float elapsedTime = 0f;

        while (elapsedTime < fuseTime)
        {
            elapsedTime += Time.deltaTime;

            sRenderer.color = Color.Lerp(defaultColor, Color.red, elapsedTime / fuseTime);

            yield return null;
        }
    }

    /// <summary>
    /// Targets a random child of unitGO, which must have at least one child, since the index is
    /// drawn from 0 up to childCount-1. The bomb moves chaseSpeed units per second; at speed 2 and
    /// 60 fps that is about 0.033 per frame. The chase ends on reaching the target or when shaking
    /// starts.
    /// </summary>
    IEnumerator ChaseUnit()
    {
        isChasing = true;
        int randUnit = Random.Range(0, Management.instance.GetLevelManager().unitGO.transform.childCount);
        GameObject targetGO = Management.instance.GetLevelManager().unitGO.transform.GetChild(randUnit).gameObject;

        if(targetGO != null)
        {
            while (targetGO.transform.position != transform.position && !isShaking)
            {
                float step = chaseSpeed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, targetGO.transform.position, step);
                Management.instance.GetPlayerManager().isPopping = true;
                yield return null;
            }
        }

        isChasing = false;
        
    }

    public void ReleaseBoost(Vector3 startPos, Vector3 endPos)
    {
        StartCoroutine(ReleaseTheBoost(startPos, endPos));
    }

    /// <summary>
    /// The bomb moves linearly over releaseTime on layer 11 with its collider off. It stops at the
    /// last interpolated point, which may fall short of endPos.
    /// </summary>
    IEnumerator ReleaseTheBoost(Vector3 startPos, Vector3 endPos)
    {
        gameObject.layer = 11;
        float elapsedTime = 0f;
        collider2D.enabled = false;

        while (elapsedTime < releaseTime)
        {
            transform.localPosition = Vector3.Lerp(startPos, endPos, elapsedTime / releaseTime);
            elapsedTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        collider2D.enabled = true;
        gameObject.layer = 8;

        yield return null;
    }

    /// <summary>
    /// Clearing isBoost means a reused bomb awards points unless it is marked again.
    /// </summary>
    void OnDisable()
    {
        isBoost = false;
    }

}
