using System.Collections.Generic;
using UnityEngine;

public class A29_lobby : MonoBehaviour
{
    public braranoAssetLoad braranoAssetLoad;
    public List<SpriteRenderer> allStartSr;

    // Start is called before the first frame update
    void Start()
    {
        // Saved data is loaded first so later scenes see it; every listed renderer then gets its
        // sprite from the 1920x1200 folder.
        MainData.LoadAll();

        foreach (SpriteRenderer allstartsr in allStartSr)
        {
            braranoAssetLoad.loadSpriteToSpriteRenderer(allstartsr, "Assets/Images/A29_123Train/1920x1200/", ".png");
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
