/*
 * Moves a pooled multiplier popup toward the score panel's multiplier anchor once the animation on
 * its first child finishes. On arrival it spawns stars, despawns the multiplier object shown
 * before and takes its place, writing "X" plus the player's current multiplier into the child
 * Text. addedToPointScore, cleared on enable, limits that hand-over to once per use.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopMultiBehavior : MonoBehaviour
{
    public float speedToScore;
    public bool addedToPointScore;
    private Transform multiPosition;

    void OnEnable ()
    {
        addedToPointScore = false;
        multiPosition = Management.instance.GetScorePfxManager().gameMulitplierPosition.transform;
    }

    void Update() 
    {
        if (transform.GetChild(0).GetComponent<DeleteAfterAnimation>().isFinished)
        {
            float step = speedToScore * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, multiPosition.position, step);
        }

        // The positions compare equal on arrival because MoveTowards returns the target itself
        // once the step covers the remaining distance; the flag stops the hand-over repeating on
        // later frames.
        if (transform.position == multiPosition.position && !addedToPointScore)
        {
            Management.instance.GetScorePfxManager().SpawnStarsPfx();
            if (Management.instance.GetScorePfxManager().currentMultiplier != null)
            {
                PoolMaster.Despawn(Management.instance.GetScorePfxManager().currentMultiplier);
            }
            Management.instance.GetScorePfxManager().currentMultiplier = this.gameObject;
            Management.instance.GetScorePfxManager().currentMultiplier.transform.GetChild(0).GetComponent<Text>().text = "X" + Management.instance.GetPlayerManager().playerGamePointsMultiplier.ToString();
            addedToPointScore = true;
        }

        if (Management.instance.GetGameStateManager().gameStatus == GameStateHandler.GameState.Finished && transform.GetChild(0).GetComponent<DeleteAfterAnimation>().isFinished)
        {
            PoolMaster.Despawn(this.gameObject);
        }
    }

    void OnDisable()
    {
        if (!transform.GetChild(0).GetComponent<Text>().enabled)
        {
            transform.GetChild(0).GetComponent<Text>().enabled = true;
        }
        if (transform.GetChild(0).GetComponent<DeleteAfterAnimation>().isFinished)
        {
            PoolMaster.Despawn(this.gameObject);
        }
    }

}
