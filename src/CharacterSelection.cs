/*
 * Runs the hero picker. Each frame Update reads the shared clicked-button name, acts on it and
 * clears it, so each click fires once. Left and right swap which of the two hero models is visible
 * and which arrow is offered. Select loads the shown hero and returns to the main menu. Back also
 * returns there, after an interstitial ad. Reset puts the screen back on Jai with only the right
 * arrow visible.
 */
using UnityEngine;

public class CharacterSelection : MonoBehaviour {

    public enum Hero
    {
        Jai,
        Veeru
    }

    private Hero shownChar;
    private Transform jaiChar, veeruChar;
    private Transform leftArrow, rightArrow;

    void Awake()
    {
        // Children are looked up on the parent, so the models and arrows must be siblings of this
        // object with exactly these names.
        jaiChar = transform.parent.FindChild("UI_Jai");
        veeruChar = transform.parent.FindChild("UI_Veeru");
        leftArrow = transform.parent.FindChild("leftArrow");
        rightArrow = transform.parent.FindChild("rightArrow");
    }

    // Use this for initialization
    void Start()
    {
        Reset();
    }

    // Update is called once per frame
    public void Update()
    {

        // Names not listed here are left uncleared.
        switch (GameManager.clickedButton)
        {
            case "CS_Select":
                SelectBtnCallback();
                GameManager.clickedButton = string.Empty;
                break;

            case "CS_Left":
                LeftBtnCallback();
                GameManager.clickedButton = string.Empty;
                break;

            case "CS_Right":
                RightBtnCallback();
                GameManager.clickedButton = string.Empty;
                break;

            case "Back":
                Reset();
                // The ad manager may be absent, so it is checked before the interstitial is
                // requested.
                if (AdManger.GetInstance() != null)
                {
                    AdManger.GetInstance().ShowInterstitialAds();
                }
                GameManager.GetInstance().SetGameState(GameManager.GameState.MAIN_MENU);
                GameManager.clickedButton = string.Empty;
                break;

            default:
                break;
        }
    }

    void RightBtnCallback()
    {
        leftArrow.gameObject.SetActiveRecursively(true);
        rightArrow.gameObject.SetActiveRecursively(false);
        SetShownChar(Hero.Veeru);
    }

    void LeftBtnCallback()
    {
        leftArrow.gameObject.SetActiveRecursively(false);
        rightArrow.gameObject.SetActiveRecursively(true);
        SetShownChar(Hero.Jai);
    }

    void SelectBtnCallback()
    {
        // Any shown hero other than Jai loads Veeru.
        if (shownChar == Hero.Jai)
            GameManager.GetInstance().LoadCharacter("Jai");
        else
            GameManager.GetInstance().LoadCharacter("Veeru");
        // Resetting before leaving means the picker opens on Jai the next time it is shown.
        Reset();
        GameManager.GetInstance().SetGameState(GameManager.GameState.MAIN_MENU);
    }

    public void Reset()
    {
        leftArrow.gameObject.SetActiveRecursively(false);
        rightArrow.gameObject.SetActiveRecursively(true);
        SetShownChar(Hero.Jai);
    }

    void SetShownChar(Hero heroChar)
    {
        shownChar = heroChar;
        switch (shownChar)
        {
            case Hero.Jai:
                jaiChar.gameObject.SetActiveRecursively(true);
                veeruChar.gameObject.SetActiveRecursively(false);
                break;

            case Hero.Veeru:
                jaiChar.gameObject.SetActiveRecursively(false);
                veeruChar.gameObject.SetActiveRecursively(true);
                break;

            default:
                break;
        }
    }

}
