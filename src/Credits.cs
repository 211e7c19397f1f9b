/*
 * Fills a text mesh with credits. Start fetches a credits document over the web, and if the
 * request reports an error it reads the Data/credits text asset instead; either text goes through
 * DecodeCredits. Update closes the screen on the Close_Credits click and returns to the previous
 * game state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Credits : MonoBehaviour
{
    public Transform container;
    public TextMesh nameText;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(DownloadCreditsData());
    }

    void OnEnable()
    {
    }

    IEnumerator DownloadCreditsData()
    {
        WWW creditsRequest = new WWW("http://credits.example/game/credits.txt");
        yield return creditsRequest;
        if (creditsRequest.error != null)
        {
            TextAsset txtFile = Resources.Load("Data/credits", typeof(TextAsset)) as TextAsset;
            Debug.Log("Text file contents : " + txtFile.text);
            DecodeCredits(txtFile.text);
        }
        else
        {
            Debug.Log("Online Text file contents : " + creditsRequest.text);
            DecodeCredits(creditsRequest.text);
        }
    }

    void DecodeCredits(string text)
    {
        string finalText = string.Empty;
        // Expected shape: a credits object holding an entries list, where each entry has a heading
        // string and a names list of strings.
        JSONObject j = new JSONObject(text, false);
        JSONObject creditsObj = j.GetField("credits");
        List<JSONObject> entries = creditsObj.GetField("entries").list;
        foreach (JSONObject entry in entries)
        {
            string heading = entry.GetField("heading").str;
            List<JSONObject> names = entry.GetField("names").list;
            string totalNames = string.Empty;
            foreach (JSONObject name in names)
            {
                totalNames += name.str + "\n";
            }
            // Each entry becomes its heading, a blank line, one name per line, then three blank
            // lines; heading Art with names A and B gives Art, a blank line, A, B, and the gap
            // before the next heading.
            finalText += heading + "\n\n" + totalNames + "\n\n\n";
        }
        nameText.text = finalText;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.clickedButton == "Close_Credits")
        {
            GameManager.clickedButton = string.Empty;
            GameManager.GetInstance().SetGameState(GameManager.GetInstance().prevState);
            if (AdManger.GetInstance() != null)
            {
                AdManger.GetInstance().ShowInterstitialAds();
            }
        }
    }
}
