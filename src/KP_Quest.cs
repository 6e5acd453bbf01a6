/*
 * Serializable record of seven strings for one quest, so Unity can store lists of them in assets.
 */
using UnityEngine;

[System.Serializable]
public class KP_Quest
{
    public string name;
    public string type;
    public string quest;
    public string answer;
    public string select2;
    public string select3;
    public string illustrate;
}
