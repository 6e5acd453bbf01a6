/*
 * Resets out-of-range save values every frame while MainLobby.FirstFlag is false, after Start
 * loads save and system data.
 */
using System.Net.NetworkInformation;
using Unity.VisualScripting;
using UnityEngine;

public class CheckMainData : MonoBehaviour
{

    readonly int MaxPlayer = 6;
    readonly int MaxuseYearsType = 16;
    // Start is called before the first frame update
    void Start()
    {
        MainData.LoadAll();
        SystemData.LoadSystem();
    }

    // Update is called once per frame
    void Update()
    {
        if (!MainLobby.FirstFlag)
        {
            // A player index of 6 or more is reset to 0 and saved.
            if (MainData.usePlayer >= MaxPlayer)
            {
                MainData.usePlayer = 0;
                MainData.SaveAll();
                Debug.LogError("usePlayer >= MaxPlayer");
            }
            for (int i = 0; i < MaxPlayer; i++)
            {
                // The year type of each of the six players must be below 16; otherwise it is reset
                // to 0 and saved.
                if (MainData.savedata.useYearsType[i] >= MaxuseYearsType)
                {
                    MainData.savedata.useYearsType[i] = 0;
                    MainData.SaveAll();
                    Debug.LogError("useYearsType >= MaxuseYearsType");
                }
                // Each of the first five characters must be N, 0, 1 or 2; any other character
                // resets the whole string to 00000 and saves.
                char[] temp = MainData.savedata.useTeachingType[i].ToCharArray();
                for (int j = 0; j < 5; j++)
                {
                    if (temp[j] != 'N' && temp[j] != '0' && temp[j] != '1' && temp[j] != '2')
                    {
                        MainData.savedata.useTeachingType[i] = "00000";
                        MainData.SaveAll();
                        Debug.LogError("useTeachingType != N 0 1 2");
                    }
                }
            }
        }




    }
}
