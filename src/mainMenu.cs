/*
 * Runs the main menu's account and matchmaking flow against a web backend through form POSTs.
 * Start wires the register and match buttons, logs in if PlayerPrefs holds a username or otherwise
 * shows the register panel, and starts a polling loop. requestMatch toggles the matchmaking panel
 * when the reply is 7. While that panel is active, the loop polls once a second, and a positive
 * connected_port is stored in clientDataCarrier before scene 1 loads. Update runs the matchmaking
 * clock and enables the register button only for names 6 to 99 characters long.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class mainMenu : MonoBehaviour
{
    public string urlBase = "http://game-backend.example/Project520Web/";

    [Header("Register Page")]
    public GameObject registerPanel;

    public InputField registerInput;
    public Button registerBtn;

    [Header("Home")]
    public Text greetingsText;
    public Button startMatchBtn;

    [Header("Match Making")]
    public GameObject matchMakingProgress;
    public Text matchMakingTimeTxt;
    /// <summary>
    /// Seconds spent in matchmaking; reset to 0 whenever requestMatch toggles the panel.
    /// </summary>
    public float matchMakingTimer = 0;

    public client clientDataCarrier;

    void Start()
    {
        registerBtn.onClick.AddListener(() => {StartCoroutine(register());});
        startMatchBtn.onClick.AddListener(() => {StartCoroutine(requestMatch());});
        
        if(PlayerPrefs.HasKey("username"))
            StartCoroutine(login());
        else
            registerPanel.SetActive(true);

        StartCoroutine(updateMenu());
    }

    IEnumerator updateMenu()
    {
        // Never ends; each pass waits one second, plus the request time when it polls.
        while (true)
        {
            if(matchMakingProgress.activeSelf)
            {
                WWWForm form = new WWWForm();
                form.AddField("username",PlayerPrefs.GetString("username"));
                form.AddField("match_type", 1);
                WWW req = new WWW(urlBase + "updateMenu.php", form);
                yield return req;
                Debug.Log(req.text);

                mainMenuData data = null;
                // Text that cannot be parsed leaves data null, so nothing happens until a later
                // poll.
                try{ data = JsonUtility.FromJson<mainMenuData>(req.text); } catch(Exception e){ Debug.Log("Error: " + e.Message);}

                if(data != null && data.connected_port > 0)
                {
                    clientDataCarrier.portNumber = data.connected_port;
                    // Loads the scene with build index 1 once the port has been stored.
                    Application.LoadLevel(1);
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator requestMatch()
    {
        // An active panel makes this click send matchType 0 and hide the panel on reply 7;
        // otherwise it sends matchType 1 and shows the panel.
        if(matchMakingProgress.activeSelf)
        {
            WWWForm form = new WWWForm();
            form.AddField("username",PlayerPrefs.GetString("username"));
            form.AddField("matchType", 0);
            WWW req = new WWW(urlBase + "requestMatch.php", form);
            yield return req;
            int result = 0;
            // Any reply that is not the integer 7, including failed or non-numeric responses,
            // leaves the panel and button text unchanged.
            if(int.TryParse(req.text, out result))
            {
                if(result == 7)
                {
                    matchMakingProgress.SetActive(false);
                    startMatchBtn.GetComponentInChildren<Text>().text = "START";
                    matchMakingTimer = 0;
                }
            }
        }else
        {
            WWWForm form = new WWWForm();
            form.AddField("username",PlayerPrefs.GetString("username"));
            form.AddField("matchType", 1);
            WWW req = new WWW(urlBase + "requestMatch.php", form);
            yield return req;
            int result = 0;
            if(int.TryParse(req.text, out result))
            {
                if(result == 7)
                {
                    matchMakingProgress.SetActive(true);
                    startMatchBtn.GetComponentInChildren<Text>().text = "CANCEL";
                    matchMakingTimer = 0;
                }
            }
        }
    }

    IEnumerator register()
    {
        // Same length rule as updateRegisterPanel: 6 to 99 characters.
        if(registerInput.text.Length > 5 && registerInput.text.Length < 100)
        {
            // Both inputs are locked during the request and unlocked afterwards, whatever the
            // reply.
            registerInput.interactable = false;
            registerBtn.interactable = false;
            WWWForm form = new WWWForm();
            form.AddField("username",registerInput.text);
            WWW req = new WWW(urlBase + "register.php", form);
            yield return req;
            int registerRes = 0;
            // A parse failure leaves registerRes at 0, which is not accepted below.
            try{ registerRes = int.Parse(req.text); } catch(Exception e){ Debug.Log("Error: " + e.Message);}
            // A reply of either 7 or 9 stores the name, saves PlayerPrefs and closes the panel.
            if(registerRes == 7 || registerRes == 9)
            {
                registerPanel.SetActive(false);
                PlayerPrefs.SetString("username",registerInput.text);
                PlayerPrefs.Save();
                // Replace only has an effect while the greeting still contains the {playerName}
                // token, so the name is filled in at most once.
                greetingsText.text = greetingsText.text.Replace("{playerName}", registerInput.text);
            }
            registerInput.interactable = true;
            registerBtn.interactable = true;
        }
    }
    IEnumerator login()
    {
        WWWForm form = new WWWForm();
        form.AddField("username",PlayerPrefs.GetString("username"));
        WWW loginReq = new WWW(urlBase + "login.php", form);
        yield return loginReq;
        int loginRes = 0;
        // A parse failure or any reply other than 7 shows the register panel again.
        try{ loginRes = int.Parse(loginReq.text); } catch{ Debug.Log("Error logging ");}
        if(loginRes == 7)
        {
            registerPanel.SetActive(false);
            greetingsText.text = greetingsText.text.Replace("{playerName}", PlayerPrefs.GetString("username"));
        }else
            registerPanel.SetActive(true);
    }

    void Update()
    {
        updateRegisterPanel();
        if(matchMakingProgress.activeSelf)
        {
            matchMakingTimer += Time.deltaTime;
            // Minutes and zero-padded seconds; for example, 125.7 seconds shows as 2:05.
            matchMakingTimeTxt.text = Mathf.FloorToInt(matchMakingTimer / 60) + ":" + (Mathf.FloorToInt(matchMakingTimer) % 60).ToString("00");
        }
    }

    void updateRegisterPanel()
    {
        registerBtn.interactable = ( registerInput.text.Length > 5 && registerInput.text.Length < 100 );
    }
}
[Serializable]
public class mainMenuData
{
    [SerializeField]
    public int connected_port;
}
