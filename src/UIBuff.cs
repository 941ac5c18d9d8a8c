/*
 * Builds the pre-game buff picker. InitBUff gathers the owned consumable types among the first
 * five, activates only the layout for that count and fills it. EnterGameWithBuff applies each
 * selected buff through Gameplay and starts the game, so InitBUff must run first to set
 * activeBuffLayout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBuff : MonoBehaviour
{
    [SerializeField] private UIBuffLayout[] layoutList;
    [SerializeField] private Sprite[] buffSprites;

    private UIBuffLayout activeBuffLayout;
    
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitBUff()
    {
        List<int> buffIndex = new List<int>();
        List<Sprite> buffSprite = new List<Sprite>();
        // Checks consumable slots 0 to 4; buffSprites needs at least five entries in the same
        // order.
        for (int i = 0; i < 5; i++)
        {
            int numBuffObject = LocalPlayerProfile.Instance.gameData.consumeObjects[i];
            if (numBuffObject > 0)
            {
                buffIndex.Add(i);
                buffSprite.Add(buffSprites[i]);
            }
        }

        // Layout i serves i+1 owned types, e.g. three owned activate layoutList[2]; with none,
        // index is -1 and all layouts are hidden.
        int index = buffIndex.Count - 1;
        for (int i = 0; i < layoutList.Length; i++)
        {
            if (i == index)
            {
                layoutList[i].gameObject.SetActive(true);
                activeBuffLayout = layoutList[i];
                layoutList[i].InitItem(buffIndex, buffSprite);
            }
            else
            {
                layoutList[i].gameObject.SetActive(false);
            }
        }
    }

    public void EnterGameWithBuff()
    {
        // Applies one use per selected slot before the game starts.
        foreach (int index in activeBuffLayout.SelectedBuff)
        {
            Gameplay.Instance.OnUseComsumeObject(index);
        }
        Gameplay.Instance.PlayGame();
    }
}
