// The example host's builder for the MainMenu scene and its screens' prefabs.
using UnityEngine;

public static class MenuScene
{
    public static void Register()
    {
    }
}
