/*
 * Fills one child slot per owned buff with its icon and count and toggles selection on click. Each
 * slot needs children named Image, lblNum and select, plus a Button. The count label doubles as
 * state: selecting lowers the shown count by one and adds the buff id to SelectedBuff, and
 * selecting again undoes both.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBuffLayout : MonoBehaviour
{
    private List<int> selectedBuff = new List<int>();
    public List<int> SelectedBuff
    {
        get { return selectedBuff; }
        set { selectedBuff = value; }
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitItem(List<int> buffIndex, List<Sprite> buffSprite)
    {
        int count = buffIndex.Count;
        for (int i = 0; i < count; i++)
        {
            int buffId = buffIndex[i];
            // Slot i is the i-th child, so the layout needs at least as many children as buffs.
            var slot = transform.GetChild(i);
            var img = slot.Find("Image");
            var lblNum = slot.Find("lblNum");
            var select = slot.Find("select");
            select.gameObject.SetActive(false);
            var btnSelect = slot.GetComponentInChildren<Button>();
            int numBuffObject = LocalPlayerProfile.Instance.gameData.consumeObjects[buffId];
            lblNum.GetComponent<TextMeshProUGUI>().text = "x" + numBuffObject.ToString();
            img.GetComponent<Image>().sprite = buffSprite[i];

            // Clearing first stops listeners piling up when InitItem runs again.
            btnSelect.onClick.RemoveAllListeners();
            btnSelect.onClick.AddListener(() => SelectBuffSlot(slot, buffId));
        }
        // Emptied after every marker is hidden, so the list and markers agree.
        SelectedBuff.Clear();
    }

    void SelectBuffSlot(Transform slot, int index)
    {
        var img = slot.Find("Image");
        var lblNum = slot.Find("lblNum");
        var select = slot.Find("select");
        string numStr = lblNum.GetComponent<TextMeshProUGUI>().text;
        // Drops the leading x and parses the rest, e.g. x3 gives 3.
        numStr = numStr.Substring(1, numStr.Length - 1);
        var num = int.Parse(numStr);
        // An active select marker means this click deselects and restores the count.
        if (select.gameObject.activeSelf)
        {
            SelectedBuff.Remove(index);
            num++;
            lblNum.GetComponent<TextMeshProUGUI>().text = "x" + num.ToString();
            select.gameObject.SetActive(false);
        }
        else
        {
            SelectedBuff.Add(index);
            num--;
            lblNum.GetComponent<TextMeshProUGUI>().text = "x" + num.ToString();
            select.gameObject.SetActive(true);
        }
    }
}
