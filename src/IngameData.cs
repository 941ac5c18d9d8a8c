/*
 * Holds the active quest list; Reset currently changes nothing.
 */
using UnityEngine;
using Simple_Utility_Template;

public class IngameData : BaseData
{

    public QuestDetail[] activeQuests;

    public IngameData()
    {
        Reset();
    }

    public void Reset()
    {
	}

    
}
