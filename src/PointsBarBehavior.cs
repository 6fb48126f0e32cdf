/*
 * Slides a points bar to its multiplier spot once the player's multiplier exceeds 1; isMoved keeps
 * the move to one start until ResetPointsBar.
 */
using UnityEngine;

public class PointsBarBehavior : MonoBehaviour
{
        public bool isMoved;
	public float speedToMove = 3f;

	public Vector3 origPointsBarPos = new Vector3(-97f, 25f, 0f);
	public Vector3 multiPointsBarPos = new Vector3(0f, 25f, 0f);

	void Update ()
	{
            if (!isMoved && Management.instance.GetPlayerManager().playerGamePointsMultiplier > 1)
	        {
                StartPointsBarMove();
                isMoved = true;
	        }
	}

	public void StartPointsBarMove ()
	{
	    StartCoroutine(PointsBarMove());
	}
	System.Collections.IEnumerator PointsBarMove ()
	{
                // MoveTowards never overshoots, so the loop ends on the target; 97 units at 3 per
                // second takes about 32 seconds.
                while (transform.localPosition != multiPointsBarPos)
		{
			float step = speedToMove * Time.deltaTime;
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, multiPointsBarPos, step);
			yield return null;
		}
                transform.localPosition = multiPointsBarPos;
	}

	public void ResetPointsBar ()
	{
	        // Stopping the move first keeps it from dragging the bar back after the reset.
	        StopAllCoroutines();
            transform.localPosition = origPointsBarPos;
	    isMoved = false;
	}
}
