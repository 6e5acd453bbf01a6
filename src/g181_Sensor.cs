/*
 * Tracks whether this trigger overlaps objects named net01 or goalkeeper and copies the net state
 * into Game.needJump every frame. On ShooingFinishi it reports a goal only when the trigger is
 * inside the net and clear of the keeper.
 */
using UnityEngine;

public class g181_Sensor : MonoBehaviour
{
    public PenaltyShootout Game = null;

    private bool inGoalKeeper = false;
    private bool inNet = false;

    /// <summary>
    /// needJump is always the inverse of inNet and is rewritten every frame.
    /// </summary>
    private void Update()
    {
        if(!inNet)
        {
            Game.needJump = true;
        }
        else
        {
            Game.needJump = false;
        }
    }

    public void ShowFootBallEffecf()
    {
        Game.FootBall_Effect.GetComponent<Animator>().Play("Effect_" + Random.Range(0,2));
    }

    public void ShooingFinishi()
    {
        if(inNet)
        {
            if(!inGoalKeeper)
            {
                Game.ShootCalculate(true);
            }
            else
            {
                Game.ShootCalculate(false);
            }
        }
        else
        {
            Game.ShootCalculate(false);
        }
    }

    /// <summary>
    /// Matching uses the exact transform name, not a tag or layer.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col) 
    {
        if(col.transform.name == "net01")
        {
            inNet  = true;
        }

        if(col.transform.name == "goalkeeper")
        {
            inGoalKeeper = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col) 
    {
        if(col.transform.name == "net01")
        {
            inNet  = false;
        }

        if(col.transform.name == "goalkeeper")
        {
            inGoalKeeper = false;
        }
    }
}
