/*
 * Keeps exactly one tab on. Start turns every tab off, points each TabGroup's select callback at
 * SwitchTab and turns on firstActiveTabIndex. SwitchTab records the chosen tab's index, and
 * Synchro then applies that index to a second controller's tabs. That second controller must be
 * set and have enough tabs.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabController : MonoBehaviour
{
    TabGroup prevSelectTabs;
    public TabGroup[] btnTabs;

    public int curActiveTabIndex;
    [SerializeField]
    private TabController tabControllerExtant;

    public int firstActiveTabIndex;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < btnTabs.Length; i++)
        {
            btnTabs[i].TurnOff();
            btnTabs[i].onTabSelect = SwitchTab;
        }
        // If the index is out of range no tab starts on; prevSelectTabs stays null, which
        // SwitchTab allows.
        if (btnTabs.Length > 0 && firstActiveTabIndex < btnTabs.Length)
        {
            btnTabs[firstActiveTabIndex].TurnOn();
            prevSelectTabs = btnTabs[firstActiveTabIndex];
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    void SwitchTab(TabGroup selectedTab)
    {
        if (prevSelectTabs)
        {
            prevSelectTabs.TurnOff();
        }
        selectedTab.TurnOn();
        prevSelectTabs = selectedTab;
        // If the tab is not in btnTabs, curActiveTabIndex keeps its previous value.
        for (int i = 0; i < btnTabs.Length; i++)
        {
            if (btnTabs[i] == selectedTab)
            {
                curActiveTabIndex = i;
                break;
            }
        }
        for (int i = 0; i < btnTabs.Length; i++)
        {
            if (i != curActiveTabIndex)
            {
                btnTabs[i].TurnOff();
            }
        }

        Synchro();
    }

    /// <summary>
    /// Matches by index, so the other controller's tabs must be in the same order.
    /// </summary>
    public void Synchro()
    {
        for (int i = 0; i < tabControllerExtant.btnTabs.Length; i++)
        {
            if (i != curActiveTabIndex)
            {
                tabControllerExtant.btnTabs[i].TurnOff();
            }
        }
        tabControllerExtant.btnTabs[curActiveTabIndex].TurnOn();
    }
}
