/*
 * Disables 2D physics contacts between layers 8 and 9 and within layer 8 at startup, then lets
 * callers flip layer 8's self-collision on and off.
 */
using UnityEngine;

public class IgnoreCollisionHandler : MonoBehaviour 
{
    public bool enablePoplingCollision = false;
	
	void Start()
    {
        Physics2D.IgnoreLayerCollision(8, 9, true);     // Bubble, Candy
        Physics2D.IgnoreLayerCollision(8, 8, true);     // Bubble, Bubble
    }

    public void ToggleUnitCollision()
    {
        // The flag starts false to match Start, so each call inverts the flag and the layer
        // setting together.
        if (enablePoplingCollision)
        {
            Physics2D.IgnoreLayerCollision(8, 8, true);
            enablePoplingCollision = false;
        }
        else
        {
            Physics2D.IgnoreLayerCollision(8, 8, false);
            enablePoplingCollision = true;
        }
    }
}
