/*
 * Runs timed boosts bought by watching a rewarded ad. The arrays boostItems, boostBtn, boostUI and
 * boostItemObject are indexed by the same tier. Awake restores the saved boost and its remaining
 * seconds from LocalPlayerProfile. Start hides all boost objects, and half a second later
 * ShowBoostCurrent redraws the buttons and starts the countdown. ClickBoostCoin turns on one tier
 * after the ad reward, StartBoost runs its countdown, and on expiry only the first button is shown
 * again. SaveBoost writes the current boost id and time, or zeros, and runs on pause, quit,
 * purchase and expiry.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoostControl : MonoBehaviour
{
    public static BoostControl instance;
    [SerializeField]
    BoostItem[] boostItems;
    [SerializeField]
    Button[] boostBtn;
    [SerializeField]
    Transform[] boostUI;
    [SerializeField]
    GameObject[] boostItemObject;
    /// <summary>
    /// Null when no boost is running; each method here checks it before use.
    /// </summary>
    public BoostItem currentBoost;

    void Awake()
    {
        instance = this;     
        // Restored in Awake, so currentBoost is already set when Start and the delayed redraw read
        // it.
        currentBoost = FindBoost();
    }

    void Start()
    {
        for (int i = 0; i < boostItemObject.Length; i++)
        {
            boostItemObject[i].SetActive(false);
        }
        StartCoroutine(WaitShowBoost());
    }

    IEnumerator WaitShowBoost()
    {
        yield return new WaitForSeconds(0.5f);
        ShowBoostCurrent();
    }

    public void ClickBoostCoin(int boost)
    {
        IRONSOURCE_PACKER.Singleton_Template<IRONSOURCE_PACKER.IronSourceEventHandler>.Instance.ShowRewardAd(null, (IronSourcePlacement reward) =>
        {
            for (int i = 0; i < boostItems.Length; i++)
            {
                // Slot boost - 2 is the one bought, and button boost - 1 offers the next tier.
                // With boost = 3, slot 1 becomes active, button 2 is shown, and every other slot
                // and button is hidden.
                if (i == (boost - 2))
                {
                    boostItemObject[i].gameObject.SetActive(true);
                    boostUI[i].gameObject.SetActive(true);

                    currentBoost = boostItems[i];
                    // Resetting fills time from timeMax. ShowBoost then freezes the countdown and
                    // draws the time, until StartBoost below unfreezes it.
                    currentBoost.ResetBoost();
                    currentBoost.ShowBoost();
                    boostUI[i].GetChild(0).GetComponent<TextMeshProUGUI>().text = currentBoost.FormatTime();
                    // Saved at once, so the purchase is kept if the app closes before the
                    // countdown ticks.
                    SaveBoost();
                    boostBtn[i].gameObject.SetActive(false);
                }
                else
                {
                    if (i == (boost - 1))
                    {
                        boostBtn[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        boostBtn[i].gameObject.SetActive(false);
                    }
                    boostItemObject[i].gameObject.SetActive(false);
                    boostUI[i].gameObject.SetActive(false);
                }
            }
            DoozyUI.UIManager.ShowUiElement("MainMenu_status", "MontersRun");
            StartBoost();
        });
    }

    public void StartBoost()
    {
        if(currentBoost!=null)
        {
            for (int k = 0; k < boostItems.Length; k++)
            {
                // Clearing isRunBoost on the other items ends their countdown loops on their next
                // pass, so only the current item keeps counting.
                if (boostItems[k].boost != currentBoost.boost)
                {
                    boostItems[k].isRunBoost = false;
                }
            }
            currentBoost.isRunBoost = true;
            currentBoost.CountDown(() => {
                Debug.LogError("Xong");

                for (int i = 0; i < boostBtn.Length; i++)
                {
                    if (i == 0)
                    {
                        boostBtn[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        boostBtn[i].gameObject.SetActive(false);
                    }
                }
                // currentBoost is still set here, but its time has reached 0. SaveBoost therefore
                // takes the zero branch and clears the stored boost before the field is set to
                // null.
                instance.SaveBoost();
                currentBoost = null;
            });
        }
    }

    public void StartBuffBoost()
    {
        // Needs a buff card. Unlike StartBoost, it neither sets isRunBoost nor saves on expiry, so
        // its countdown only runs on an item whose flag is already set.
        if (!Gameplay.Instance.HasBuffCard) return;

        if (currentBoost != null)
        {
            currentBoost.CountDown(() =>
            {

                for (int i = 0; i < boostBtn.Length; i++)
                {
                    if (i == 0)
                    {
                        boostBtn[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        boostBtn[i].gameObject.SetActive(false);
                    }
                }
                currentBoost = null;
            });
        }
    }

    public void ShowBoostCurrent()
    {
        for (int i = 0; i < boostBtn.Length; i++)
        {
            boostBtn[i].gameObject.SetActive(false);
        }

        if (currentBoost!=null)
        {
            for (int i = 0; i < boostItems.Length; i++)
            {
                if(currentBoost.boost == boostItems[i].boost)
                {
                    boostItemObject[i].gameObject.SetActive(true);
                    boostUI[i].gameObject.SetActive(true);
                    boostUI[i].GetChild(0).GetComponent<TextMeshProUGUI>().text = currentBoost.FormatTime();
                    // The last tier has no next button to reveal. For any other tier, button i + 1
                    // offers the next one, matching the boost - 1 rule in ClickBoostCoin.
                    if (boostItems[i].boost == boostItems[boostItems.Length-1].boost)
                    {
                        boostBtn[0].gameObject.SetActive(false);
                    }
                    else
                    {
                        boostBtn[i + 1].gameObject.SetActive(true);
                    }
                }else
                {
                    boostItemObject[i].gameObject.SetActive(false);
                    boostUI[i].gameObject.SetActive(false);
                }
            }
            DoozyUI.UIManager.ShowUiElement("MainMenu_status", "MontersRun");
            StartBoost();
        }
        else
        {
            DoozyUI.UIManager.HideUiElement("MainMenu_status", "MontersRun");
            boostBtn[0].gameObject.SetActive(true);
        }
    }

    public void PauseBoost(bool isPause)
    {
        if(currentBoost !=null)
        {
            currentBoost.PauseBoost(isPause);
        }
    }

    public void SaveBoost()
    {
        // A boost with no time left is stored as id 0 and time 0, the same as having none.
        if (currentBoost != null && currentBoost.time > 0)
        {
            LocalPlayerProfile.Instance.gameData.CurrentBoost = currentBoost.boost;
            LocalPlayerProfile.Instance.gameData.TimeBoost = currentBoost.time;
            LocalPlayerProfile.Instance.SaveCommonData(false);
        }
        else
        {
            LocalPlayerProfile.Instance.gameData.CurrentBoost = 0;
            LocalPlayerProfile.Instance.gameData.TimeBoost = 0;
            LocalPlayerProfile.Instance.SaveCommonData(false);
        }
    }

    public BoostItem FindBoost()
    {
        for (int i = 0; i < boostItems.Length; i++)
        {
            // The first item whose boost equals the saved id gets the saved seconds. Null is
            // returned if no item matches.
            if (boostItems[i].boost == LocalPlayerProfile.Instance.gameData.CurrentBoost)
            {
                boostItems[i].time = LocalPlayerProfile.Instance.gameData.TimeBoost;
                return boostItems[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Saves when the app goes to the background, and also on quit below.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            instance.SaveBoost();
        }
    }

    private void OnApplicationQuit()
    {
        instance.SaveBoost();
    }

    public void SetVisiblePanelStatus(bool isvisible)
    {
        DoozyUI.UIElement element = DoozyUI.UIManager.GetUiElements("MainMenu_status", "MontersRun")[0];
        // Only the alpha changes, so the element keeps its DoozyUI shown or hidden state.
        element.CanvasGroup.alpha = isvisible ? 1 : 0;
    }
}
