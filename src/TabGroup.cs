/*
 * One tab button. A click reports the tab through onTabSelect, which TabController points at its
 * SwitchTab. TurnOn and TurnOff show or hide the tab's content objects and swap the button sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabGroup : MonoBehaviour
{
    public void OnSelectTab()
    {
        // A click before a controller assigns the callback does nothing.
        if (onTabSelect != null)
        {
            onTabSelect(this);
        }
    }

    public System.Action<TabGroup> onTabSelect;

    Button tabButton;
    public GameObject[] tabGroup;
    public Sprite offSprite;
    public Sprite onSprite;

    private void Awake()
    {
        // Needs a Button with an Image on this object; the listener is added in Awake.
        tabButton = GetComponent<Button>();
        tabButton.onClick.AddListener(OnSelectTab);
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void TurnOn()
    {
        tabButton.GetComponent<Image>().sprite = onSprite;
        foreach (GameObject go in tabGroup)
        {
            go.SetActive(true);
        }
    }

    public void TurnOff()
    {
        foreach (GameObject go in tabGroup)
        {
            go.SetActive(false);
        }
        tabButton.GetComponent<Image>().sprite = offSprite;
    }

}
