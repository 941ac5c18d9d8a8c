/*
 * Keeps a stack of open DoozyUI view names and turns the Escape key into a back action for the
 * "MontersRun" category. Update checks which panels are visible and picks one response. It may
 * close a popup, offer to quit from the main menu, or toggle the in-game menu. It may also claim a
 * chest or reward, or pop the top view from curUIViews and show the one under it. Other scripts
 * push and pop names through AddView and RemoveView. While canBackBtn is false, the stack and the
 * pop helpers do nothing.
 */
using DoozyUI;
using Simple_Utility_Template;
using System.Collections.Generic;
using UnityEngine;

public class BackBtnManager : MonoBehaviour
{
    public static BackBtnManager instance;
    [HideInInspector]
    public List<string> curUIViews = new List<string>();
    public bool canBackBtn = true;
    public bool isEndGame = false;

    private void Awake()
    {
        canBackBtn = true;
        instance = this;
        curUIViews.Clear();
        curUIViews.Add("MainMenu");
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Each lookup takes element [0] of the named group, so every one of these names must
            // resolve to at least one UI element.
            bool isVisiblePopup = UIManager.GetUiElements("PopUp", "MontersRun")[0].isVisible;
            bool isVisibleMainMenu = UIManager.GetUiElements("MainMenu", "MontersRun")[0].isVisible;
            bool isVisibleReward = UIManager.GetUiElements("Reward", "MontersRun")[0].isVisible;
            bool isVisibleChest = UIManager.GetUiElements("Chest", "MontersRun")[0].isVisible;
            if (isVisiblePopup)
            {
                UIManager.HideUiElement("PopUp", "MontersRun");
            }
            // The quit prompt appears only when the main menu is the only stacked view and no
            // popup was open at the keypress. A popup that was open is just hidden above.
            if (isVisibleMainMenu && !isVisiblePopup && curUIViews.Count == 1)
            {
                //Quit Game
                UIManager.ShowUiElement("PopUp", "MontersRun");
                UIPopupToast.Instance.ShowConfirmPopup("ARE YOU SURE YOU WANT TO QUIT THE GAME ?", () =>
                {
                    QuitGame();
                },null);
            }
            bool isVisibleInGame = UIManager.GetUiElements("InGame", "MontersRun")[0].isVisible;
            if (isVisibleInGame)
            {
                bool isVisibleIGM = UIManager.GetUiElements("IGM", "MontersRun")[0].isVisible;
                if (isVisibleIGM)
                {
                    UIManager.HideUiElement("IGM", "MontersRun");
                    Gameplay.Instance.ResumeFromIGM();
                }
                else
                {
                    // Once isEndGame is set, Escape can no longer pause, but it can still close an
                    // open in-game menu.
                    if (!isEndGame)
                    {
                        UIManager.ShowUiElement("IGM", "MontersRun");
                        Gameplay.Instance.OnPauseGame(true);
                    }
                }
            }
            else
            {
                if (isVisibleChest)
                {
                    if (UIChest.instance.isOpen)
                    {
                        UIChest.instance.ClaimBoost(false);
                        canBackBtn = true;
                        SFXManager.instance.PlaySound(TypeSound.Close_Button);
                    }
                    // Returning here skips the close sound below, so an open chest plays it once.
                    // A closed chest uses up the keypress with no effect.
                    return;
                }
                else if(isVisibleReward)
                {
                    UITokenReward.instance.Claim(1);
                }
                else
                {
                    bool isVisibleResult = UIManager.GetUiElements("Result", "MontersRun")[0].isVisible;
                    if (isVisibleResult)
                    {
                        Gameplay.Instance.ResetGame();
                    }
                    // Hides the top view, then shows the one under it. With ["MainMenu","Shop"],
                    // HideCurUI(1) hides Shop and removes it. Count - 1 is then read again as 0,
                    // so ShowPreUI shows MainMenu.
                    HideCurUI(curUIViews.Count - 1);
                    ShowPreUI(curUIViews.Count - 1);
                }
            }
            SFXManager.instance.PlaySound(TypeSound.Close_Button);
        }
    }

    /// <summary>
    /// Push and pop are both ignored while canBackBtn is false, so views opened during that time
    /// are not tracked.
    /// </summary>
    public void AddView(string name)
    {
        if (!canBackBtn)
            return;

        curUIViews.Add(name);
    }

    public void RemoveView(string name)
    {
        if (!canBackBtn)
            return;

        curUIViews.Remove(name);
    }

    void ShowPreUI(int indexInLst)
    {
        if (!canBackBtn)
            return;

        bool isVisibleInGame = UIManager.GetUiElements("InGame", "MontersRun")[0].isVisible;
        // Stacked views are not shown again while the gameplay view is visible.
        if (curUIViews.Count > 0 && !isVisibleInGame)
        {
            UIManager.ShowUiElement(curUIViews[indexInLst],"MontersRun");
        }
        bool isVisibleTrigger = UIManager.GetUiElements("Trigger_Token", "MontersRun")[0].isVisible;
        if (isVisibleTrigger)
        {
            UIManager.HideUiElement("Trigger_Token", "MontersRun");
            curUIViews.Remove("Trigger_Token");
        }
    }

    void HideCurUI(int indexInLst)
    {
        if (!canBackBtn)
            return;

        // The bottom entry is never removed, so a stack holding one view stays as it is.
        if (curUIViews.Count > 1)
        {
            // Leaving the "Fortune" view restarts background music through MusicManager.
            if (curUIViews[indexInLst] == "Fortune")
            {
                MusicManager.instance.RunSoundBG();
            }
            UIManager.HideUiElement(curUIViews[indexInLst], "MontersRun");
            curUIViews.RemoveAt(indexInLst);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
