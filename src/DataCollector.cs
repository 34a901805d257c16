/*
 * Sends player statistics through ZALVORIXStats while a Facebook session is active; with no login,
 * both coroutines end without sending anything. SendLevel posts one level result read from the
 * GameManager. SendAuth fetches the user's name from the Facebook Graph API and the email through
 * FB.API. It then posts an "auth" record and a "gscore" total built from saved PlayerPrefs values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System;
using System.Text;
using CryptoApp;

public class DataCollector : MonoBehaviour
{
    private string userMail;

    public DataCollector()
    {

    }


    void Start() {
        // Keeps this object alive when scenes change, so a coroutine waiting on a web reply keeps
        // running.
        DontDestroyOnLoad(this.gameObject);
    }

    public void SendLevel()
    {
        StartCoroutine(SendLevelScore());
    }

    public void SendAuth()
    {
        StartCoroutine(CollectData());
    }

    IEnumerator SendLevelScore()
    {

        if (FB.IsLoggedIn)
        {

            GameManager controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();

            string platform = "Android";
            Dictionary<string, string> lscoreTable = new Dictionary<string, string>();
            lscoreTable.Add("fbid", FB.UserId);
            lscoreTable.Add("pf", platform);
            lscoreTable.Add("lvl", controller.LevelID.ToString());
            // Time is rounded to a whole number, for example 12.6 is sent as "13".
            lscoreTable.Add("time", Mathf.RoundToInt(controller.GetTime()).ToString());
            lscoreTable.Add("score", controller.GetScore().ToString());
            // The "d" format gives a short date in the device's current culture, so its layout
            // varies from device to device.
            lscoreTable.Add("date", DateTime.Today.ToString("d"));

            Debug.Log("Dictionnary Done");

            ZALVORIXStats.sendStats("lscore", lscoreTable);

            Debug.Log("Dictionnary Sent");

        }

        yield return null;
    }
 

    public IEnumerator CollectData()
    {
        if (FB.IsLoggedIn)
        {
            string dataDate = DateTime.Today.ToString("d");

            string url = "https://graph.facebook.com/" + FB.UserId;
            url = url + "?access_token=" + FB.AccessToken;

            WWW www = new WWW(url);

            //Wait until the Download is complete
            yield return www;
            // On a failed request the coroutine stops, and nothing is stored or sent.
            if (www.error != null) yield break;

            JSONObject json = JSONObject.Parse(www.text);

            string UserName = json.GetString("name");

            // The name is saved before the email is requested, so it is kept even if the later
            // steps never complete.
            PlayerPrefs.SetString("Name", UserName);

            FB.API("/me?fields=email", Facebook.HttpMethod.GET, mailCallback, null);

            // mailCallback sets userMail later, when the request returns; this loop waits one
            // frame at a time until that happens.
            while (userMail == null)
            {
                yield return null;
            }


            string TimeSpent = PlayerPrefs.GetInt("TimeSpent").ToString();
            // The saved "Money" value is what gets sent as the total score.
            string TotalScore = PlayerPrefs.GetInt("Money").ToString();

            Dictionary<string, string> authentificationTable = new Dictionary<string, string>();
            authentificationTable.Add("fbid", FB.UserId);
            authentificationTable.Add("name", UserName);

            authentificationTable.Add("email", userMail);
            authentificationTable.Add("date", dataDate);

            ZALVORIXStats.sendStats("auth", authentificationTable);

            Dictionary<string, string> generalScoreTable = new Dictionary<string, string>();
            generalScoreTable.Add("fbid", FB.UserId);
            generalScoreTable.Add("time", TimeSpent);
            generalScoreTable.Add("score", TotalScore);
            generalScoreTable.Add("date", dataDate);

            ZALVORIXStats.sendStats("gscore", generalScoreTable);
        }        
        yield return null;
    }



    void mailCallback(FBResult result)
    {
        JSONObject json = JSONObject.Parse(result.Text);
        userMail = json.GetString("email");
    }

}
