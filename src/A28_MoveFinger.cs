/*
 * Forwards collisions with objects named "point_" plus an index to CollideWord, checking only
 * indexes below the current word's point count.
 */
using UnityEngine;

public class A28_MoveFinger : MonoBehaviour
{
    public A28_Main3968 maincode;
    void OnCollisionEnter2D(Collision2D coll)
    {
        int TempI = maincode.WordCollisions[maincode.WordClickIndex].transform.childCount;
        for (int l = 0; l < TempI; l++)
        {
            if (coll.gameObject.name == "point_" + l)
            {
                maincode.CollideWord(l);
                Debug.Log("point_" + l);
            }
        }
    }
}
