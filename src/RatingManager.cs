/*
 * Opens the store page for this app's identifier, then calls the optional callback right away,
 * without waiting for a rating.
 */
using UnityEngine;
using Simple_Utility_Template;
using System;

public class RatingManager : Singleton_Template<RatingManager>
{
    public void showRating(string gameId, Action rateCB)
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        if (rateCB != null)
            rateCB();
    }
}
