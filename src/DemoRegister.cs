/*
 * Runs a device activation and registration screen that talks to a remote PHP service through form
 * posts. Start scales the canvas and posts the device identifier and app version to a login
 * endpoint. Depending on the comma-separated reply, it either copies fields into the static
 * SystemData and MainData holders and loads the main lobby scene, or shows the activation or
 * register panel. The public Update methods check their inputs and refresh the hint and error
 * markers. They then start coroutines that post a serial code, a phone number or the full
 * registration form. The activing flag is set by the phone, registration and login coroutines, and
 * the submit methods ignore taps while it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


public class DemoRegister : MonoBehaviour
{
    /// <summary>
    /// Base address for active.php, info.php and phone.php. The login and post requests build their
    /// address from SystemData.mainURL instead.
    /// </summary>
    private readonly string url = @"https://portal.example/TORDEVEL/CEO/app/";

    public TMP_InputField input_account;
    public TMP_InputField input_name;
    public TMP_InputField input_phone;
    public TMP_InputField input_password;
    public TMP_InputField input_childname;
    public TMP_InputField input_address;
    public TMP_InputField input_city1;
    public TMP_InputField input_city2;
    public TMP_InputField input_age;
    public GameObject loading;
    public GameObject ActivationPanel;
    public GameObject RegisterPanel;
    public Canvas My_Canvas;

    /// <summary>
    /// Matches inputs, hints and errors by index. compulsory[i] decides whether an empty inputs[i]
    /// shows its error marker once errorLight is on.
    /// </summary>
    public bool[] compulsory;
    /// <summary>
    /// Flipped per index by ChangeSelect. ResetHintObject reads it at every index of inputs, so
    /// inputs must not hold more than nine fields.
    /// </summary>
    private bool[] isselect = new bool[9];
    public TMP_InputField[] inputs;
    public GameObject[] img_type;
    public GameObject[] hints;
    public GameObject[] errors;
    public GameObject[] MessageBoxes;

    /// <summary>
    /// The selected type, with 0 meaning none; TypeChange sets it.
    /// </summary>
    public int type;
    /// <summary>
    /// Set once any submit finds a required field empty, and it stays set. Only an OK reply from
    /// the serial or phone check clears it, which makes ResetHintObject show hints again instead of
    /// errors.
    /// </summary>
    private bool errorLight;
    public GameObject[] typeicon;
    public GameObject MessageBox;
    public TextMeshProUGUI btn_time;
    public TextMeshPro msg_txt;
    private string mainLobby = "MainLobby";
    private float phonetimer;
    private bool activing;
    /// <summary>
    /// These build data assets are copied into MainData when the login reply lets the app go on to
    /// the lobby.
    /// </summary>
    public BuildData_ClassContent ClassContentData;
    public BuildData_CourseGroup CourseGroupData;
    public BuildData_ListTitle listTitle;
    public BuildData_GameList glist;
    /// <summary>
    /// Every failure reply handled in the coroutines reports through this shared message box.
    /// </summary>
    public void SetMessageBox(string con)
    {
        msg_txt.text = con;
        MessageBox.SetActive(true);
    }

    /// <summary>
    /// Submits the serial code. UpdateIndexHandle never sets activing, so this submit is blocked
    /// only while another request holds the flag.
    /// </summary>
    public void UpdateIndexData()
    {
        bool verify = false;
        if (input_account.text.Length == 0)
        {
            verify = true;
            errorLight = true;
        }
        // Markers are refreshed before the busy check, so they update even when the submit is then
        // ignored.
        ResetHintObject();
        if (!activing && !verify)
        {
            StartCoroutine(UpdateIndexHandle());
        }
    }
    /// <summary>
    /// Name, password, phone, both city fields and age are required; child name and street address
    /// may be empty.
    /// </summary>
    public void UpdateAllData()
    {
        bool verify = false;
        if (input_name.text.Length == 0 || input_password.text.Length == 0 || input_phone.text.Length == 0 ||
            input_city1.text.Length == 0 || input_city2.text.Length == 0 || input_age.text.Length == 0)
        {
            verify = true;
            errorLight = true;
        }
        ResetHintObject();

        if (activing)
        {
            return;
        }
        if (verify)
        {
            Debug.Log("資料不全");
            return;
        }

        StartCoroutine(UpdateAllDataHandle());
    }
    /// <summary>
    /// Posts the device identifier and the serial code to active.php, then splits the reply on
    /// commas and trims spaces from each item. An OK first item swaps the activation panel for the
    /// register panel, with the error markers cleared.
    /// </summary>
    IEnumerator UpdateIndexHandle()
    {
        loading.SetActive(true);
        WWWForm loginform = new WWWForm();
        loginform.AddField("device", SystemInfo.deviceUniqueIdentifier);
        loginform.AddField("active", input_account.text);

        UnityWebRequest www = UnityWebRequest.Post(url + "active.php", loginform);
        www.timeout = 10;
        yield return www.SendWebRequest();

        // Only a connection error stops here. A server or protocol error still has its body
        // parsed, and an unknown first item reaches the default message.
        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            Debug.Log(www.error);
            loading.SetActive(false);
        }
        else
        {
            string dealstr = www.downloadHandler.text;
            Debug.Log(www.downloadHandler.text);
            var actstr = dealstr.Split(',');
            var trims = new string[actstr.Length];
            for (int i = 0; i < trims.Length; i++)
            {
                trims[i] = actstr[i].Trim(' ');
            }
            switch (trims[0])
            {
                case "OK":
                    loading.SetActive(false);
                    ActivationPanel.SetActive(false);
                    errorLight = false;
                    ResetHintObject();
                    RegisterPanel.SetActive(true);
                    break;
                // Matches any first item that begins with "error", for example "error" or
                // "error8".
                case string s when s.Length >= 5 && s.Substring(0, 5) == "error":
                    loading.SetActive(false);
                    SetMessageBox("序號輸入錯誤");
                    // A bare "error" has no item 1. Reading items 2 and 3 needs at least four
                    // comma-separated items in the reply, or the array index throws.
                    if (trims.Length > 1 && trims[1] == "8")
                    {
                        SystemData.demo_phone = trims[2];
                        SystemData.demo_name = trims[3];
                    }
                    break;
                default:
                    loading.SetActive(false);
                    SetMessageBox("資料上傳失敗 請稍後再試");
                    break;
            }
        }
    }
    /// <summary>
    /// Posts the registration form to info.php. The password field goes under the same "active" key
    /// the serial check uses. The address joins the two city fields and the street with no
    /// separator, so "A", "B" and "C" are sent as "ABC".
    /// </summary>
    IEnumerator UpdateAllDataHandle()
    {
        loading.SetActive(true);
        activing = true;

        WWWForm loginform = new WWWForm();
        loginform.AddField("device", SystemInfo.deviceUniqueIdentifier);
        loginform.AddField("active", input_password.text);
        loginform.AddField("phone", input_phone.text);
        loginform.AddField("name", input_name.text);
        loginform.AddField("baby", input_childname.text);
        loginform.AddField("address", input_city1.text + input_city2.text + input_address.text);
        loginform.AddField("age", input_age.text);

        UnityWebRequest www = UnityWebRequest.Post(url + "info.php", loginform);
        www.timeout = 10;
        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            Debug.Log(www.error);
            loading.SetActive(false);
            activing = false;
        }
        else
        {
            string dealstr = www.downloadHandler.text;
            Debug.Log(www.downloadHandler.text);

            // The reply is matched as one whole string, not split, so trailing spaces or extra
            // items fall to the default message.
            switch (dealstr)
            {
                case "OK":
                    loading.SetActive(false);
                    ActivationPanel.SetActive(false);
                    RegisterPanel.SetActive(false);
                    // Success is shown through the second entry of MessageBoxes rather than the
                    // text message box.
                    MessageBoxes[1].SetActive(true);
                    activing = false;
                    break;
                case "error:0":
                    loading.SetActive(false);
                    activing = false;
                    SetMessageBox("輸入資料缺漏");
                    break;
                case "error:1":
                    loading.SetActive(false);
                    activing = false;
                    SetMessageBox("資料錯誤");
                    break;
                case "error:4":
                    loading.SetActive(false);
                    activing = false;
                    SetMessageBox("您的帳號已被停用");
                    break;
                // Any reply that starts with "error:9", such as "error:9:30", gets this same
                // message.
                case string s when s.Length >= 7 && s.Substring(0, 7) == "error:9":
                    loading.SetActive(false);
                    activing = false;
                    SetMessageBox("驗證碼錯誤");
                    break;
                default:
                    loading.SetActive(false);
                    activing = false;
                    SetMessageBox("資料上傳失敗 請稍後再試");
                    break;
            }
        }
    }

    /// <summary>
    /// Only the phone number is checked here; the other fields are not validated by this submit.
    /// </summary>
    public void UpdatePhone()
    {
        bool verify = false;
        if (input_phone.text.Length == 0)
        {
            verify = true;
            errorLight = true;
        }
        ResetHintObject();
        if (activing)
        {
            return;
        }
        if (verify)
        {
            return;
        }
        StartCoroutine(UpdatePhoneHandle());
    }
    /// <summary>
    /// Posts the device identifier and the phone number to phone.php. An OK reply makes the same
    /// panel switch as a valid serial.
    /// </summary>
    IEnumerator UpdatePhoneHandle()
    {
        loading.SetActive(true);
        activing = true;

        WWWForm loginform = new WWWForm();
        loginform.AddField("device", SystemInfo.deviceUniqueIdentifier);
        loginform.AddField("phone", input_phone.text);

        UnityWebRequest www = UnityWebRequest.Post(url + "phone.php", loginform);
        www.timeout = 10;
        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            Debug.Log(www.error);
            loading.SetActive(false);
            activing = false;
        }
        else
        {
            string dealstr = www.downloadHandler.text;
            Debug.Log(www.downloadHandler.text);

            // As with info.php, the whole reply string is compared, so it must match exactly.
            switch (dealstr)
            {
                case "OK":
                    loading.SetActive(false);
                    ActivationPanel.SetActive(false);
                    errorLight = false;
                    ResetHintObject();
                    RegisterPanel.SetActive(true);
                    activing = false;
                    break;
                // The wait time starts after the 8-character prefix "error:9:", e.g. "error:9:30"
                // shows 30 seconds. A bare "error:9" has no wait time and falls to the default.
                case string s when s.Length >= 8 && s.Substring(0, 7) == "error:9":
                    loading.SetActive(false);
                    activing = false;
                    string sec = dealstr.Substring(8, dealstr.Length - 8);
                    SetMessageBox($"請過{sec}秒後再試");
                    break;

                // "error:0" and "error:1" share one message.
                case "error:1":
                case "error:0":
                    loading.SetActive(false);
                    activing = false;
                    SetMessageBox("資料有誤");
                    break;

                case "error:2":
                    loading.SetActive(false);
                    activing = false;
                    SetMessageBox("電話號碼已註冊");
                    break;
                default:
                    loading.SetActive(false);
                    activing = false;
                    SetMessageBox("資料上傳失敗 請稍後再試");
                    break;
            }
        }
    }

    /// <summary>
    /// Choosing the current type again clears it to 0; any other value is taken as is. For example,
    /// with type 2, choosing 2 gives 0 and choosing 3 gives 3. The icon array and the new type are
    /// then passed to ValueHandle.ListObjectAssignOpen.
    /// </summary>
    public void TypeChange(int tp)
    {
        if (tp == type)
        {
            type = 0;
        }
        else
        {
            type = tp;
        }
        ValueHandle.ListObjectAssignOpen(typeicon, type);
    }

    /// <summary>
    /// For each input, a filled field hides both of its markers. An empty field hides both if its
    /// isselect flag is on. Otherwise it shows its error when errorLight is on and the field is
    /// compulsory, and its hint in every other case. hints, errors and compulsory must be at least
    /// as long as inputs.
    /// </summary>
    public void ResetHintObject()
    {
        for (int i = 0; i < inputs.Length; i++)
        {
            if(inputs[i].text.Length == 0)
            {
                if (isselect[i])
                {
                    hints[i].SetActive(false);
                    errors[i].SetActive(false);
                }
                else
                {
                    if (errorLight && compulsory[i])
                    {
                        errors[i].SetActive(true);
                        hints[i].SetActive(false);
                    }
                    else
                    {
                        errors[i].SetActive(false);
                        hints[i].SetActive(true);
                    }
                }
            }
            else
            {
                hints[i].SetActive(false);
                errors[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Start calls this, so the device check runs as soon as the scene opens.
    /// </summary>
    public void Login()
    {
        StartCoroutine(CheckPlay());
    }
    /// <summary>
    /// Posts the device identifier and app version to login3.php and splits the reply on commas.
    /// "Ok", and "error" with item 1 equal to 2 or 6, both fill SystemData from the later items and
    /// load the lobby; the error form also sets demo_timeout. Error 4 opens the register panel. Any
    /// other error opens the activation panel.
    /// </summary>
    IEnumerator CheckPlay()
    {
        loading.SetActive(true);
        activing = true;
        WWWForm phpVersion = new WWWForm();
        phpVersion.AddField("device", SystemInfo.deviceUniqueIdentifier);
        phpVersion.AddField("ver", SystemData.version);

        using (UnityWebRequest phpVersionpost = UnityWebRequest.Post(SystemData.mainURL + "TORDEVEL/CEO/app/login3.php", phpVersion))
        {
            phpVersionpost.timeout = 10;
            yield return phpVersionpost.SendWebRequest();

            if (phpVersionpost.result == UnityWebRequest.Result.ConnectionError)
            {
                loading.SetActive(false);
                Debug.Log(phpVersionpost.error);
                activing = false;
            }
            else
            {
                string dealstr = phpVersionpost.downloadHandler.text;
                Debug.Log(phpVersionpost.downloadHandler.text);
                var actstr = dealstr.Split(',');
                var trims = new string[actstr.Length];
                for (int i = 0; i < trims.Length; i++)
                {
                    trims[i] = actstr[i].Trim(' ');
                }
                switch (trims[0])
                {
                    // Items read from the reply: 1 is the exhibit flag ("1" turns exhibit mode
                    // on), 2 the device ID, 3 the use limit, 4 the server version, 5 the force
                    // update flag, 6 md5, and 8 and 9 the phone and name. The reply needs at least
                    // ten items.
                    case "Ok":
                        if(trims[1] == "1")
                        {
                            SystemData.exhibitMode = true;
                        }
                        SystemData.deviceCheckState = -1;
                        SystemData.server_version = trims[4];
                        SystemData.forceUpdate = (trims[5] == "1") ? true : false;
                        MainData.data_class = ClassContentData.data_class;
                        MainData.data_groups = CourseGroupData.data_groups;
                        MainData.data_titlelist = listTitle.listTitles;
                        MainData.data_gamelist = glist.gameList;
                        SystemData.deviceID = trims[2];
                        SystemData.useLimit = trims[3];
                        SystemData.md5 = trims[6];
                        SystemData.demo_phone = trims[8];
                        SystemData.demo_name = trims[9];
                        // When the use limit has eight or more characters, it and the first eight
                        // characters of item 7 are both parsed as integers. For example, item 7
                        // "12345678ab" gives 12345678; against a limit of "12345690", which is
                        // larger, demoplus is set. Nothing here sets demoplus back to false.
                        if (trims[3].Length >= 8)
                        {
                            if (int.Parse(trims[7].Substring(0, 8)) < int.Parse(trims[3]))
                            {
                                SystemData.demoplus = true;
                            }
                        }

                        // The same form is posted to getPost.php. Its text is stored in
                        // SystemData.server_post before the lobby scene loads.
                        using (UnityWebRequest wwwP = UnityWebRequest.Post(SystemData.mainURL + "TORDEVEL/CEO/app/getPost.php", phpVersion))
                        {
                            wwwP.timeout = 10;

                            if (wwwP.result == UnityWebRequest.Result.ConnectionError)
                            {
                                Debug.Log(wwwP.error);
                                loading.SetActive(false);
                                activing = false;
                            }
                            else
                            {
                                yield return wwwP.SendWebRequest();
                                SystemData.server_post = wwwP.downloadHandler.text;
                                Debug.Log(SystemData.server_post);
                                activing = false;
                                // The loading overlay is left on along this path; the scene change
                                // replaces the screen.
                                SceneManager.LoadSceneAsync(mainLobby);
                            }
                        }
                        break;
                    case "error":
                        if (trims[1] == "4")
                        {
                            loading.SetActive(false);
                            RegisterPanel.SetActive(true);
                            activing = false;
                            break;
                        }
                        else if (trims[1] == "2" || trims[1] == "6")
                        {
                            loading.SetActive(false);
                            SystemData.demo_timeout = true;
                            SystemData.deviceCheckState = -1;
                            SystemData.server_version = trims[4];
                            SystemData.forceUpdate = (trims[5] == "1") ? true : false;
                            MainData.data_class = ClassContentData.data_class;
                            MainData.data_groups = CourseGroupData.data_groups;
                            MainData.data_titlelist = listTitle.listTitles;
                            MainData.data_gamelist = glist.gameList;
                            SystemData.deviceID = trims[2];
                            SystemData.useLimit = trims[3];
                            SystemData.md5 = trims[6];
                            SystemData.demo_phone = trims[8];
                            SystemData.demo_name = trims[9];
                            if (trims[3].Length >= 8)
                            {
                                if (int.Parse(trims[7].Substring(0, 8)) < int.Parse(trims[3]))
                                {
                                    SystemData.demoplus = true;
                                }
                            }

                            using (UnityWebRequest wwwW = UnityWebRequest.Post(SystemData.mainURL + "TORDEVEL/CEO/app/getPost.php", phpVersion))
                            {
                                wwwW.timeout = 10;

                                if (wwwW.result == UnityWebRequest.Result.ConnectionError)
                                {
                                    Debug.Log(wwwW.error);
                                    loading.SetActive(false);
                                    activing = false;
                                }
                                else
                                {
                                    yield return wwwW.SendWebRequest();
                                    SystemData.server_post = wwwW.downloadHandler.text;
                                    Debug.Log(SystemData.server_post);
                                    activing = false;
                                    SceneManager.LoadSceneAsync(mainLobby);
                                }
                            }
                            break;

                        }
                        else
                        {
                            // Any other error code sends the user back to the activation panel.
                            loading.SetActive(false);
                            ActivationPanel.SetActive(true);
                            activing = false;
                            break;
                        }
                    // An unrecognised first item (an HTTP error page, say) hides the loading
                    // overlay as a connection error does, so the check can be tried again.
                    default:
                        loading.SetActive(false);
                        activing = false;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The canvas scale is fixed at 0.75 here, so what the first screen shows depends entirely on
    /// the login reply.
    /// </summary>
    void Start()
    {
        My_Canvas.GetComponent<CanvasScaler>().scaleFactor = 0.75f;

        Login();
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The index must be below nine. The markers change only on the next ResetHintObject call.
    /// </summary>
    public void ChangeSelect(int index)
    {
        isselect[index] = !isselect[index];
    }
}
