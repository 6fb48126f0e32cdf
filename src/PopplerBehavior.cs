/*
 * Drives one pooled bubble unit. On each enable it clears its state flags and launches itself on a
 * random diagonal, and each LateUpdate eases its speed back toward `speed` unless an effect flag
 * (pushed, zapped, pulled or flamed) is set. Timed effects are started through the public Start*
 * methods, each of which runs only while the object is active, and most of them end in
 * PopPoppling. PopPoppling plays a scale-up, despawns the unit through PoolMaster, spawns
 * particles and score points, and updates the player counters. Collisions start a
 * squash-and-stretch jiggle, and a pushed unit pops on walls and blocks. regVelocity holds the
 * launch velocity and is the reference for the speed limits.
 */
using UnityEngine;
using System.Collections;

public class PopplerBehavior : MonoBehaviour
{
    /// <summary>
    /// Unit vector of the latest random launch, set by SetDirection.
    /// </summary>
    public Vector3 randomDirection = Vector3.zero;
    public float speed = 5f;
    public Collider2D col;

    /// <summary>
    /// Launch velocity recorded by SetDirection or SetFTUEDirection. LateUpdate snaps back to it
    /// above five times its magnitude, and OnCollisionEnter2D treats twice its magnitude as the pop
    /// threshold for pushed units.
    /// </summary>
    public Vector2 regVelocity;
    /// <summary>
    /// Degrees counterclockwise from up, because Vector3.up is rotated about the forward axis.
    /// </summary>
    private int angle;
    /// <summary>
    /// Captured once in Start, and restored by OnDisable, PullEffect and Flamed.
    /// </summary>
    public Vector3 initScale;

    /// <summary>
    /// While any of these four is true, LateUpdate leaves the velocity alone.
    /// </summary>
    public bool isPushed;
    public bool isZapped;
    public bool isPulled;
    public bool isFlamed;

    /// <summary>
    /// When one of these is set, disabling the unit calls the matching FTUE handler method and
    /// clears the flag, so each setting fires once.
    /// </summary>
    public bool isFTUEUnit01;
    public bool isFTUEUnit02;
    public bool isFTUEUnit05;

    /// <summary>
    /// Either flag being true blocks a new Jiggle in OnCollisionEnter2D.
    /// </summary>
    public bool isJiggle;
    public bool isPopping;

    /// <summary>
    /// Unity calls OnEnable before Start, so on first activation col is still unset when
    /// ResetOnEnableComponents runs, and initScale is still zero during the first enable.
    /// </summary>
    void Start()
    {
        initScale = transform.localScale;
        col = gameObject.GetComponent<Collider2D>();
    }

    /// <summary>
    /// Order matters: the reset zeroes regVelocity and the flags before SetDirection writes the new
    /// velocity and regVelocity.
    /// </summary>
    void OnEnable()
    {
        ResetOnEnableComponents();
        SetDirection();
    }

    /// <summary>
    /// The collider is switched off by PullEffect, Flamed and DelayColliderActive. While it is off,
    /// this polls for a nearby wall, which turns it back on early.
    /// </summary>
    void FixedUpdate()
    {
        if(!col.enabled)
        {
            CheckIfNearWall();
        }
    }

    void LateUpdate()
    {
        // Eases toward the same heading at `speed`. For example, velocity (10,0) with speed 5 and
        // deltaTime 0.02 gives target (5,0) and a new velocity of (9.9,0).
        Vector2 tempVel = rigidbody2D.velocity;
        Vector2 targetVel = tempVel.normalized * speed;

        if(!isPushed && !isZapped && !isPulled && !isFlamed)
        {
            // Once no effect flag is set, a child such as the fire effect that Flamed parents to
            // this unit is despawned.
            if(transform.childCount > 0)
            {
                PoolMaster.Despawn(transform.GetChild(0).gameObject);
            }
            rigidbody2D.velocity = Vector3.Lerp(tempVel, targetVel, Time.deltaTime * 1f);
     
            // With a launch speed of 5 the limit is 25. While regVelocity is zero, any motion
            // exceeds the limit and is snapped to zero.
            if(rigidbody2D.velocity.magnitude > regVelocity.magnitude*5)
            {
                rigidbody2D.velocity = regVelocity;
            }
        }
    }

    void OnDisable()
    {
        if(isFTUEUnit01)
        {
            Management.instance.GetFTUEHandler().EnableUnit01FTUE();
            isFTUEUnit01 = false;
        }
        if (isFTUEUnit02)
        {
            Management.instance.GetFTUEHandler().EnableUnit02FTUE();
            isFTUEUnit02 = false;
        }
        if(isFTUEUnit05)
        {
            Management.instance.GetFTUEHandler().EnableUnit05FTUE();
            isFTUEUnit05 = false;
        }

        // initScale stays zero until Start has run, so the restore is skipped before then.
        if(initScale != Vector3.zero)
        {
            transform.localScale = initScale;
        }
    }

    /// <summary>
    /// The collider is fetched directly rather than through col, because this runs from OnEnable
    /// before Start has cached col. Position is reset to the parent's local origin.
    /// </summary>
    void ResetOnEnableComponents()
    {
        gameObject.GetComponent<Collider2D>().enabled = true;
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;
        regVelocity = Vector3.zero;
        isPushed = false;
        isZapped = false;
        isPulled = false;
        isFlamed = false;
        isJiggle = false;
        isPopping = false;
    }

    /// <summary>
    /// Picks one of four diagonal quadrants and adds -15 to 15 degrees of jitter, since the integer
    /// Random.Range excludes its max. For example, case 1 with an offset of -10 gives 125°, a
    /// direction of about (-0.82,-0.57), and a velocity of about (-4.10,-2.87) at speed 5.
    /// </summary>
    void SetDirection()
    {
        // The integer Random.Range returns only 0 to 3 here, so one of the four cases always
        // matches.
        int randomDir = Random.Range(0, 4);

        switch (randomDir)
        {
            case 0:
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
        
        randomDirection = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up;
        rigidbody2D.velocity = randomDirection * speed;
        regVelocity = rigidbody2D.velocity;
    }

    /// <summary>
    /// Sets a fixed tutorial heading and stores it as regVelocity so the speed limits follow it.
    /// "Down" is 180°, giving (0,-1), and "Right" is -90°, giving (1,0). Any other string keeps the
    /// previous angle.
    /// </summary>
    public void SetFTUEDirection(string directionStart)
    {
        rigidbody2D.velocity = Vector2.zero;

        if(directionStart == "Down")
        {
            angle = 180;
        }
        else if(directionStart == "Right")
        {
            angle = -90;
        }
        else if(directionStart == "RightDown")
        {
            angle = -135;
        }
        else if(directionStart == "LeftDown")
        {
            angle = 135;
        }
        
        Vector3 randDir = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up;
        rigidbody2D.velocity = randDir * speed;
        regVelocity = rigidbody2D.velocity;
    }

    private void CheckIfNearWall()
    {
        // The collider radius is scaled by the game canvas x scale, plus one world unit. For
        // example, radius 20 at canvas scale 0.01 gives 1.2. A CircleCollider2D is required.
        float radius = GetComponent<CircleCollider2D>().radius * Management.instance.GetLevelManager().gameCanvas.transform.localScale.x + 1f;
        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(gameObject.transform.position, radius);

        foreach(Collider2D col in hitColliders)
        {
            if(col.gameObject.tag == "Wall")
            {
                // Uses this.col because the loop variable shadows the field.
                this.col.enabled = true;
            }
        }

        System.Array.Clear(hitColliders, 0, hitColliders.Length);
    }

    /// <summary>
    /// A pushed unit pops on a wall or on any of the listed block tags. Against anything else it
    /// pops only if it moves faster than twice its launch speed.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if(isPushed)
        {   
            if(col.gameObject.tag == "Wall")
            {
                PopPoppling();
            }
            else if(col.gameObject.tag == "Prop" || col.gameObject.tag == "Fence" || col.gameObject.tag == "IceBlock" || col.gameObject.tag == "IceBlockEmpty" || col.gameObject.tag == "MetalBlock")
            {
                PopPoppling();
            }
            else
            {
                if(rigidbody2D.velocity.magnitude > regVelocity.magnitude * 2)
                {
                    PopPoppling();
                }
            }
        }

        // PopPoppling may already have deactivated the unit, and coroutines cannot start on an
        // inactive object.
        if(gameObject.activeSelf)
        {
            if(!isJiggle && !isPopping)
            {
                StartCoroutine(Jiggle(ReturnAxis(col)));
            }
        }
    }

    /// <summary>
    /// Returns true when the other object is offset more horizontally than vertically. Ties return
    /// false; for example, an offset of (3,-5) gives false.
    /// </summary>
    bool ReturnAxis(Collision2D col)
    {
        Vector3 dir = transform.position - col.transform.position;
        bool isAxisX = false;

        if(Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
        {
            isAxisX = true;
        }
        else
        {
            isAxisX = false;
        }

        return isAxisX;
    }

    /// <summary>
    /// A horizontal contact (isAxisX true) squashes and stretches y; otherwise x. Eight phases
    /// follow: a first pass with ±3 targets, then a pass at half rate with targets pulled 2 units
    /// back toward the start.
    /// </summary>
    IEnumerator Jiggle(bool isAxisX)
    {
        isJiggle = true;

        Vector3 StartingScale = transform.localScale;
        Vector3 minScale = Vector3.zero;
        Vector3 maxScale = Vector3.zero;

        if(!isAxisX)
        {
            minScale = transform.localScale - new Vector3(3f, 0f, 0f);
            maxScale = transform.localScale + new Vector3(3f, 0f, 0f);
        }
        else
        {
            minScale = transform.localScale - new Vector3(0f, 3f, 0f);
            maxScale = transform.localScale + new Vector3(0f, 3f, 0f);
        }


        // Each loop exits once progress passes 0.25, so a phase at rate 8 lasts about 0.25/8 ≈
        // 0.03 s. Lerp moves at most a quarter of the way from its first argument to its second.
        float rate = 8.0f;
        float progress = 0.0f;
        while (progress <= 0.25f)
        {
            transform.localScale = Vector3.Lerp(StartingScale, minScale, progress);
            progress += Time.deltaTime * rate;
            yield return null;
        }

        progress = 0.0f;
        while (progress <= 0.25f)
        {
            transform.localScale = Vector3.Lerp(minScale, StartingScale, progress);
            progress += Time.deltaTime * rate;
            yield return null;
        }

        progress = 0.0f;
        while (progress <= 0.25f)
        {
            transform.localScale = Vector3.Lerp(StartingScale, maxScale, progress);
            progress += Time.deltaTime * rate;
            yield return null;
        }

        progress = 0.0f;
        while (progress <= 0.25f)
        {
            transform.localScale = Vector3.Lerp(maxScale, StartingScale, progress);
            progress += Time.deltaTime * rate;
            yield return null;
        }

        // The second pass runs at rate 4, so each phase takes about 0.06 s, with offsets of ±1.
        rate = rate / 2f;

        if(!isAxisX)
        {
            minScale = minScale + new Vector3(2f, 0f, 0f);
            maxScale = maxScale - new Vector3(2f, 0f, 0f);
        }
        else
        {
            minScale = minScale + new Vector3(0f, 2f, 0f);
            maxScale = maxScale - new Vector3(0f, 2f, 0f);
        }


        progress = 0.0f;
        while (progress <= 0.25f)
        {
            transform.localScale = Vector3.Lerp(StartingScale, minScale, progress);
            progress += Time.deltaTime * rate;
            yield return null;
        }

        progress = 0.0f;
        while (progress <= 0.25f)
        {
            transform.localScale = Vector3.Lerp(minScale, StartingScale, progress);
            progress += Time.deltaTime * rate;
            yield return null;
        }

        progress = 0.0f;
        while (progress <= 0.25f)
        {
            transform.localScale = Vector3.Lerp(StartingScale, maxScale, progress);
            progress += Time.deltaTime * rate;
            yield return null;
        }

        progress = 0.0f;
        while (progress <= 0.25f)
        {
            transform.localScale = Vector3.Lerp(maxScale, StartingScale, progress);
            progress += Time.deltaTime * rate;
            yield return null;
        }

        // No loop ends on the starting scale, so it is set exactly here.
        transform.localScale = StartingScale;

        isJiggle = false;
    }

    public void StartPullEffect(float rate, Vector3 finalPos, ParticleSystem pSystem, bool willPop)
    {
        if(gameObject.activeSelf)
        {
            StartCoroutine(PullEffect(rate, finalPos, pSystem, willPop));
        }
    }

    /// <summary>
    /// Spins at 300°/s while pulling scale toward 5 and position toward finalPos. Lerp and Slerp
    /// start from the current value each frame, so the motion compounds. The loop ends when
    /// progress passes 1 or the particle system stops playing.
    /// </summary>
    IEnumerator PullEffect(float rate, Vector3 finalPos, ParticleSystem pSystem, bool willPop)
    {
        col.enabled = false;
        isPulled = true;

        float progress = 0.0f;
        while (progress <= 1.0f && pSystem.isPlaying)
        {
            this.transform.Rotate(Vector3.forward * 300 * Time.deltaTime);
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(5,5,5), progress);
            transform.localPosition = Vector3.Slerp(transform.localPosition, finalPos, progress);
            
            progress += Time.deltaTime * rate;
            yield return null;
        }

        col.enabled = true;
        transform.localScale = initScale;
        transform.localRotation = Quaternion.identity;

        // On this path isPulled stays true, so PopEffect skips its grow animation and despawns at
        // once.
        if(willPop)
        {
            PopPoppling();
        }
        else
        {
            transform.localScale = initScale;
            transform.localRotation = Quaternion.identity;
            isPulled = false;
        }
    }

    /// <summary>
    /// Grows every axis by 4 over about 0.2 s (progress reaches 1 at rate 5), then restores the
    /// scale and despawns.
    /// </summary>
    IEnumerator PopAnimation()
    {
        isPopping = true;

        Vector3 StartingScale = transform.localScale;
        Vector3 maxScale = transform.localScale + new Vector3(4f, 4f, 4f);

        float rate = 5.0f;
        float progress = 0.0f;
        while (progress <= 1.0f)
        {
            transform.localScale = Vector3.Lerp(StartingScale, maxScale, progress);
            progress += Time.deltaTime * rate;
            yield return null;
        }

        transform.localScale = StartingScale;
        PoolMaster.Despawn(gameObject);

        isPopping = false;
    }

    public void PopPoppling()
    {
        if(gameObject.activeSelf)
        {
            StartCoroutine(PopEffect());
        }
    }

    /// <summary>
    /// PopEffect sets isPopping, which keeps OnCollisionEnter2D from starting a Jiggle. When the
    /// unit is not pulled, the loop runs progress to 2 at rate 8, about 0.25 s. Lerp clamps t at 1,
    /// so the second half holds the +5 scale.
    /// </summary>
    IEnumerator PopEffect()
    {
        isPopping = true;

        Vector3 StartingScale = transform.localScale;
        Vector3 maxScale = transform.localScale + new Vector3(5f, 5f, 5f);

        float rate = 8.0f;

        rigidbody2D.velocity = Vector3.zero;

        if(!isPulled)
        {
            float progress = 0.0f;
            while (progress <= 2f)
            {
                transform.localScale = Vector3.Lerp(StartingScale, maxScale, progress);
                progress += Time.deltaTime * rate;
                yield return null;
            }

            // The scale is restored before despawning, so the pooled instance comes back at its
            // original size.
            transform.localScale = StartingScale;
        }
        
        PoolMaster.Despawn(gameObject);
        PopplerScript scriptPopBehavior = gameObject.GetComponent<PopplerScript>();
        // popType selects both the particle prefab name and the colour of the pop pieces.
        string popType = Management.instance.GetPopManager().ReturnCorrectPop(scriptPopBehavior);

        // make fancy particle system
        GameObject goPP = PoolMaster.SpawnReference("MiscEffects", "PopPieces", transform.localPosition);
        if(goPP != null)
        {
            goPP.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
            goPP.GetComponent<PopPiecesHandler>().ApplyColorAndPlayPfx(popType);
        }

        isPopping = false;

        Management.instance.GetPlayerManager().numPopLeft--;
        Management.instance.GetPlayerManager().numPops++;
        Management.instance.GetSoundManager().PlayPop();

        // The burst is placed at this unit's local x and y with z forced to 0.
        Vector3 lp = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

        // SPAWN DYNAMIC POP POINTS
        if(scriptPopBehavior.Size == PopplerManager.PopplerSize.Regular)
        {
            // SPAWN POPPING POINTS
            Management.instance.GetScorePfxManager().SpawnPopPoints(gameObject, Management.instance.GetLevelManager().regPopPoint, popType, false);

            GameObject go = PoolMaster.SpawnReference("PopPfxRegular", popType, lp, Quaternion.identity);
            if (go != null) 
            {
                go.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);

                go.GetComponent<ParticleSystem>().Clear();
                // Resets the pooled system to time zero, without children, before playing.
                go.GetComponent<ParticleSystem>().Simulate(0, false, true);
                go.GetComponent<ParticleSystem>().Play();
            }
        }
        //SMALL
        else if (scriptPopBehavior.Size == PopplerManager.PopplerSize.Mini)
        {
            // SPAWN POPPING POINTS
            Management.instance.GetScorePfxManager().SpawnPopPoints(gameObject, Management.instance.GetLevelManager().miniPopPoint, popType, false);
            
            GameObject go = PoolMaster.SpawnReference("PopPfxMini", popType, lp, Quaternion.identity);
            if (go != null) 
            {
                go.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);

                go.GetComponent<ParticleSystem>().Clear();
                go.GetComponent<ParticleSystem>().Simulate(0, false, true);
                go.GetComponent<ParticleSystem>().Play();
            }
        }

        Management.instance.GetPlayerManager().isPopping = true;
    }

    /// <summary>
    /// Marks the unit pushed for one second, during which LateUpdate leaves its velocity alone and
    /// collisions can pop it.
    /// </summary>
    public void StartDelayVelocityAdjust()
    {
        if(gameObject.activeSelf)
        {
            StartCoroutine(DelayVelocityAdjust());
        }
    }

    IEnumerator DelayVelocityAdjust()
    {
        isPushed = true;
        yield return new WaitForSeconds(1f);
        isPushed = false;
    }

    public void StartZapped(float time)
    {
        if(gameObject.activeSelf)
        {
            StartCoroutine(Zapped(time));
        }
    }

    /// <summary>
    /// Holds isZapped for `time` seconds, then pops the unit.
    /// </summary>
    IEnumerator Zapped(float time)
    {
        isZapped = true;
        yield return new WaitForSeconds(time);

        PopPoppling();

        isZapped = false;
    }

    public void StartFlamed()
    {
        if(gameObject.activeSelf)
        {
            StartCoroutine(Flamed());
        }
    }

    /// <summary>
    /// Turns the collider off and attaches the fire effect as a child, then waits for its duration
    /// (0 if the spawn fails) and awards points. After that it spawns a fireball under unitGO that
    /// carries this unit's velocity.
    /// </summary>
    IEnumerator Flamed()
    {
        col.enabled = false;
        isFlamed = true;
        float flameTime = 0;

        GameObject goFire = PoolMaster.SpawnReference("MiscEffects", "FireAttackPfx") ;
        if (goFire != null) 
        {
            goFire.transform.SetParent(transform, false);
            flameTime = goFire.GetComponent<ParticleSystem>().duration;
        }
        yield return new WaitForSeconds(flameTime);
        
        PopplerScript scriptPopBehavior = gameObject.GetComponent<PopplerScript>();
        string popType = Management.instance.GetPopManager().ReturnCorrectPop(scriptPopBehavior);
        Management.instance.GetScorePfxManager().SpawnPopPoints(gameObject, Management.instance.GetLevelManager().regPopPoint, popType, false);

        GameObject goF = PoolMaster.SpawnReference("SpecialPopPfx", "FireBallSingle", transform.localPosition) ;
        if (goF != null) 
        {

            goF.transform.SetParent(Management.instance.GetLevelManager().unitGO.transform, false);
            goF.transform.localPosition = transform.localPosition;
            goF.rigidbody2D.velocity = rigidbody2D.velocity;

            transform.localScale = initScale;
            transform.localRotation = Quaternion.identity;

            // The unit is despawned only when the fireball spawned, but the counters below change
            // either way.
            PoolMaster.Despawn(gameObject);
        }

        Management.instance.GetPlayerManager().numPopLeft--;
        Management.instance.GetPlayerManager().numPops++;
        Management.instance.GetPlayerManager().isPopping = true;

        isFlamed = false;
    }

    /// <summary>
    /// Turns the collider off for one second, though FixedUpdate turns it back on earlier if a wall
    /// comes into range.
    /// </summary>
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



}
