// The example host's builder for the loading scene and the main game scene (issue: start the game and play a run).
using UnityEngine;

public static class MainScene
{
    public static void Register()
    {
    }
}
