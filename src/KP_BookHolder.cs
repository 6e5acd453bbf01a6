/*
 * ScriptableObject asset that stores a serialized list of KP_Quest entries.
 */
using System.Collections.Generic;
using UnityEngine;


public class KP_BookHolder : ScriptableObject {
    public List<KP_Quest> quests;
}
