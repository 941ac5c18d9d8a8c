/*
 * Singleton that logs a game event, then forwards the enum's name as the event string to DoozyUI's
 * UIManager.
 */
using UnityEngine;
using DoozyUI;

public class EventDefine : Simple_Utility_Template.Singleton_Template<EventDefine>
{
    public enum EventToSend
    {
        ShowSecondChance,
        ShowUpgradeInfo
    }

    public void SendGameEvent(EventToSend e)
    {
        Debug.Log("CaLL EVENT "+e.ToString());
        UIManager.SendGameEvent(e.ToString());
    }
   
}
