/*
 * Hooks the start of this popup's hide animation to unblock touch on the shop, but only while the
 * shop is visible.
 */
using UnityEngine;
using Simple_Utility_Template;
using DoozyUI;

public class UITrigger_Token : MonoBehaviour
{
    private void Start()
    {
        GetComponent<UIElement>().OnOutAnimationsStart.AddListener(() => {
            UIElement shop = UIManager.GetUiElements("Shop", "MontersRun")[0];
            if (shop.isVisible)
            {
                shop.GetComponent<UIShop>().blockTouch = false;
            }
        });
    }
}
