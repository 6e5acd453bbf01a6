/*
 * Fills one ranking row. Position and quest count go through ImageNumber, name and score go in as
 * text, the character image is chosen by index, and the highlight is toggled.
 */
using UnityEngine;
using TMPro;

public class KP_RankList : MonoBehaviour
{
    public ImageNumber rank;
    public TextMeshPro name;
    public ImageNumber questCount;
    public TextMeshPro score;
    public ChangeImageWithIndex chara;
    public GameObject highLight;
    public void Ranking(int _rank,string _name,int _questCount,int _score,int _useCharactor,bool _highlight)
    {
        rank.ValueOverride(_rank);
        name.text = _name;
        questCount.ValueOverride(_questCount);
        score.text = _score.ToString();
        chara.changeImage(_useCharactor);
        highLight.SetActive(_highlight);
    }
}
