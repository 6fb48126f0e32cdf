/*
 * Shows a pooled points popup whose text colour comes from popColors by its type string. type must
 * be set before ApplyColorToPointText is called, which sets the colour and fires the animator's
 * Play trigger. ReturnPopColor then exposes the chosen colour. Once the animation on the first
 * child reports finished, Update returns the object to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopPointsBehavior : MonoBehaviour
{
    public float speedToScore;
    public int pointsToAdd;
    public Animator pointAnimator;
    public Text pointText;
    public string type;
    private Transform pointsPosition;
    private bool addedToPointScore;

    public List<Color> popColors = new List<Color>();

    void OnEnable()
    {
        addedToPointScore = false;
        // Recentres the animated child under this object, so each reuse starts its animation from
        // the parent's position.
        pointAnimator.gameObject.transform.localPosition = Vector3.zero;
        pointsPosition = Management.instance.GetScorePfxManager().gamePointsPosition.transform;
    }

    /// <summary>
    /// The plain and Mini variants of a colour share one index. Fire, Zap, Bomb, Push and Pull
    /// share index 6, and Multi reuses Pink's index 2. Combo and Prop use 7 and 8, so popColors
    /// needs at least nine entries. Any other type logs a message and falls back to index 6.
    /// </summary>
    public void ApplyColorToPointText ()
    {
        if (type == "PopPfxGreen" || type == "PopPfxMiniGreen")
        {
            pointText.color = popColors[0];
        }            
        else if (type == "PopPfxBlue" || type == "PopPfxMiniBlue")
        {
            pointText.color = popColors[1];
        }
        else if (type == "PopPfxPink" || type == "PopPfxMiniPink")
        {
            pointText.color = popColors[2];
        }
        else if (type == "PopPfxPurple" || type == "PopPfxMiniPurple")
        {
            pointText.color = popColors[3];
        }
        else if (type == "PopPfxOrange" || type == "PopPfxMiniOrange")
        {
            pointText.color = popColors[4];
        }
        else if (type == "PopPfxYellow" || type == "PopPfxMiniYellow")
        {
            pointText.color = popColors[5];
        }
        else if (type == "Fire" || type == "Zap" || type == "Bomb" || type == "Push" || type == "Pull")
        {
            pointText.color = popColors[6];
        }
        else if (type == "Multi")
        {
            pointText.color = popColors[2];
        }
        else if (type == "Combo")
        {
            pointText.color = popColors[7];
        }
        else if (type == "Prop")
        {
            pointText.color = popColors[8];
        }
        else
        {
            Debug.Log("type error in pop points");
            pointText.color = popColors[6];
        }
        pointAnimator.SetTrigger("Play");
    }

    public Color ReturnPopColor ()
    {
        return pointText.color;
    }

    void Update() 
    {
        if (transform.GetChild(0).GetComponent<DeleteAfterAnimation>().isFinished)
        {
            PoolMaster.Despawn(this.gameObject);
        }
	}

    void OnDisable()
    {
        PoolMaster.Despawn(this.gameObject);
    }
}
