/*
 * Returns a pooled combo text to the pool once the animation on its first child reports finished;
 * enabling clears that flag so each reuse waits for a fresh animation.
 */
using UnityEngine;

public class PopComboTextBehavior : MonoBehaviour
{
    public bool isActive;

    void OnEnable ()
    {
        transform.GetChild(0).GetComponent<DeleteAfterAnimation>().isFinished = false;
        isActive = true;
    }

    void Update()
    {
        if (transform.GetChild(0).GetComponent<DeleteAfterAnimation>().isFinished)
        {
            PoolMaster.Despawn(this.gameObject);
            isActive = false;
        }
	}

    void OnDisable()
    {
        PoolMaster.Despawn(this.gameObject);
        isActive = false;
    }
}
