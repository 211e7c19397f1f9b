/*
 * Runs the coin store screen. Each frame it shows the saved coin total, then either turns the
 * purchase status into a popup and routes store button clicks, or, while a popup is up, handles
 * that popup's buttons. A purchase click goes to the billing library only when the network check
 * passes and GameManager allows purchases. A failed check sets the NO_INTERNET status, which a
 * later frame turns into a popup. The ad-removal purchase first asks users who are not logged in
 * whether to log in.
 */
using UnityEngine;

public class InAppScreen : MonoBehaviour
{
    public TextMesh totalCoins;
    public GameObject removeAds;

    void Start()
    {

    }

    void OnEnable()
    {
        if (!AdManger.isAdsEnabled)
        {
            removeAds.SetActiveRecursively(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        totalCoins.text = Utils.PlayerPrefManager.GetInt("money").ToString();

        // The status is not cleared here; only Popup_back sets it back to NONE, so a result keeps
        // reopening its popup until that button is pressed.
        if (!GameManager.GetInstance().IsPopupShown())
        {
            switch (InAppPurchase.GetInstance().inAppStatus)
            {
                case InAppPurchase.InAppStatus.NO_INTERNET:
                    GameManager.GetInstance().ShowPopup("PLEASE CHECK FOR\nINTERNET CONNECTION", true, false, "OK", "Popup_back", "OK", "Popup_ok");
                    break;

                case InAppPurchase.InAppStatus.SUCCESS:
                    GameManager.GetInstance().ShowPopup("PURCHASE SUCCESS ", true, false, "OK", "Popup_back", "OK", "Popup_ok");
                    break;

                case InAppPurchase.InAppStatus.CANCELLED:
                case InAppPurchase.InAppStatus.FAILED:
                    GameManager.GetInstance().ShowPopup("PURCHASE FAILED", true, false, "OK", "Popup_back", "OK", "Popup_ok");
                    break;

                default:
                    break;
            }

            switch (GameManager.clickedButton)
            {
                case "InApp_Purchase1":

                    // The click is cleared whether or not the purchase starts, so a refused click
                    // is dropped, not retried.
                    if (CheckInternetAvailability() && GameManager.GetInstance().IsUserAllowedToPurchase)
                    {
                        GoogleIAB.purchaseProduct("cp");
                    }
                    GameManager.clickedButton = string.Empty;
                    break;

                case "InApp_Purchase2":

                    if (CheckInternetAvailability() && GameManager.GetInstance().IsUserAllowedToPurchase)
                    {
                        GoogleIAB.purchaseProduct("cp1");
                    }
                    GameManager.clickedButton = string.Empty;
                    break;

                case "InApp_Purchase3":

                    if (CheckInternetAvailability() && GameManager.GetInstance().IsUserAllowedToPurchase)
                    {
                        GoogleIAB.purchaseProduct("cp2");
                    }
                    GameManager.clickedButton = string.Empty;
                    break;

                case "InApp_Purchase4":

                    if (CheckInternetAvailability() && GameManager.GetInstance().IsUserAllowedToPurchase)
                    {
                        GoogleIAB.purchaseProduct("cp3");
                    }
                    GameManager.clickedButton = string.Empty;
                    break;

                case "InApp_Purchase5":
                    Debug.Log("AD removal");
                    if (CheckInternetAvailability() && GameManager.GetInstance().IsUserAllowedToPurchase)
                    {
                        GoogleIAB.purchaseProduct("ra");
                    }
                    GameManager.clickedButton = string.Empty;
                    break;

                case "Back":
                    GameManager.GetInstance().SetGameState(GameManager.GetInstance().prevState);
                    GameManager.clickedButton = string.Empty;
                    break;

                case "RemoveAds_Buy":
                    Debug.Log("AD removal");
                    GameManager.clickedButton = string.Empty;

                    // The popup's Login and BUY buttons post InApp_FB and InApp_Purchase5, which
                    // the popup branch below handles.
                    if (!WebLogin.fbLogin.loggedIn)
                    {
                        GameManager.GetInstance().ShowPopup("THIS purchase won't be\n saved if you don't login.\n Login now?", false, false, "Login", "InApp_FB", "BUY", "InApp_Purchase5");
                    }
                    else
                    {
                        // Logged-in users skip the popup: the click is rewritten to
                        // InApp_Purchase5, and the purchase case runs on the next frame.
                        GameManager.clickedButton = "InApp_Purchase5";
                    }
                    break;

                default:
                    break;
            }
        }
        else
        {
            // BUY closes the popup but leaves the click set, so on the next frame, with no popup
            // shown, the InApp_Purchase5 case starts the purchase.
            if (GameManager.clickedButton == "InApp_Purchase5")
            {
                GameManager.GetInstance().RemovePopup();
            }
            else if (GameManager.clickedButton == "InApp_FB")
            {
                GameManager.clickedButton = string.Empty;
                GameManager.GetInstance().RemovePopup();
                WebLogin.fbLogin.FacebookLogin();
            }
            else if (GameManager.clickedButton == "Popup_back")
            {
                GameManager.GetInstance().RemovePopup();
                GameManager.clickedButton = string.Empty;
                InAppPurchase.GetInstance().inAppStatus = InAppPurchase.InAppStatus.NONE;
            }
        }

    }
    bool CheckInternetAvailability()
    {
        // Web player builds skip the reachability test and always report a connection.
        if (Application.isWebPlayer)
            return true;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InAppPurchase.GetInstance().inAppStatus = InAppPurchase.InAppStatus.NO_INTERNET;
            return false;
        }
        return true;
    }
}
