/*
 * On Awake, writes the spin cost into its label and each wheel slot's reward amount, prefixed with
 * "X", into both the portrait and landscape labels. The values come from the fortuneRewards list
 * set in the Inspector.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FortuneContent : MonoBehaviour
{
    [Header("Fortune Reward")]
    public List<FortuneReward> fortuneRewards;
    [Header("Item Fortune")]
    public List<TextMeshProUGUI> itemsFortune_Landscape;
    public List<TextMeshProUGUI> itemsFortune_Portrail;
    [Header("Cost per spin")]
    public TextMeshProUGUI costText;
    public int cost;

    public void Awake()
    {
        costText.text = cost.ToString();
        for (int i = 0; i < itemsFortune_Landscape.Count; i++)
        {
            // Chest slots keep the label set in the scene. The loop runs to the landscape count,
            // so fortuneRewards and the portrait list must be at least as long.
            if (fortuneRewards[i].typeFortune != TypeFortuneReward.FortuneChest)
            {
                itemsFortune_Landscape[i].text = "X" + fortuneRewards[i].reward;
                itemsFortune_Portrail[i].text = "X" + fortuneRewards[i].reward;
            }
        }
               
    }
}

[Serializable]
public class FortuneReward
{
    public string name;
    public int reward;
    public TypeFortuneReward typeFortune;
}
