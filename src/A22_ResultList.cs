/*
 * Fills one row of a results list with a name, date and score, coloring the score red at 60 or
 * below and black above.
 */
using UnityEngine;
using TMPro;

public class A22_ResultList : MonoBehaviour
{
    public TextMeshPro txt_name;
    public TextMeshPro txt_date;
    public TextMeshPro txt_score;


    public void SetContent(string name,string date,int score)
    {
        txt_name.text = name;
        txt_date.text = date;
        txt_score.text = score.ToString();

        if (score <= 60)
        {
            txt_score.color = Color.red;
        }else
        {
            txt_score.color = Color.black;
        }

    }
}
