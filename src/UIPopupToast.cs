/*
 * Singleton that shows the "PopUp" UI element and fills the scene's UIPopup in simple or confirm
 * mode.
 */
using Simple_Utility_Template;
using DoozyUI;
using UnityEngine;

public class UIPopupToast : Singleton_Template<UIPopupToast>
{
    private UIPopup popup;

    public UIPopup Popup
    {
        get
        {
            // The lookup is cached and only repeated while nothing has been found.
            // FindObjectOfType does not return inactive objects.
            if (popup == null)
            {
                popup = FindObjectOfType<UIPopup>();
            }
            return popup;
        }
    }

    public void ShowPopup(string content)
    {
        UIManager.ShowUiElement("PopUp", "MontersRun");
        Popup.SetContent(content);
    }
    public void ShowConfirmPopup(string content, System.Action yesCallBack, System.Action noCallBack)
    {
        UIManager.ShowUiElement("PopUp", "MontersRun");
        Popup.SetConfirmContent(content, yesCallBack, noCallBack);
    }

}
