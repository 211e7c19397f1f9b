/*
 * Turns a click on a bonus-level button into the start of that bonus level, after refusing clicks
 * made while the list is scrolling, levels not yet unlocked and levels already played today.
 */
using UnityEngine;

public class BonusLevelSelector : MonoBehaviour
{
    LevelSelection levelSelect;
    int buttonIndex;

    void Start()
    {
        levelSelect = this.GetComponent<LevelSelection>();
    }

    void Update()
    {
        if (GameManager.clickedButton.Contains("bonus"))
        {
            if (levelSelect.IsScrolled)
            {
                GameManager.clickedButton = string.Empty;
                return;
            }

            // The five-character prefix is cut off and the rest is parsed, so a button named
            // bonus3 gives index 3; the shared click is cleared right after, so each click is
            // handled once.
            buttonIndex = int.Parse(GameManager.clickedButton.Substring(5));
            GameManager.clickedButton = string.Empty;

            if(!CheckBonusUnlocked(buttonIndex))
            {
                GameManager.GetInstance().ShowPopup("Play more of the\n story to unlock", true, false, "OK", "Popup_back", "OK", "Popup_ok");
                return;
            }

            if(BonusLevelManager.Instance.WasPlayedToday(buttonIndex))
            {
                GameManager.GetInstance().ShowPopup("Come back tomorrow", true, false, "OK", "Popup_back", "OK", "Popup_ok");
                return;
            }

            BonusLevelManager.Instance.SetBonusLevel(buttonIndex);
        }
    }

    bool CheckBonusUnlocked(int levelIndex)
    {
        // An index is open when it is at or below the stored bonusUnlocks value; with 2 stored,
        // indexes 0 to 2 pass.
        if(levelIndex <= Utils.PlayerPrefManager.GetInt("bonusUnlocks"))
            return true;
        else return false;
    }
}
