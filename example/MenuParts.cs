// The example host's wiring of the main scene's other menus (results, second chance, pause, settings, leaderboard, daily gift, lucky spin, missions, rating) in the main game scene.
using UnityEngine;

public static class MenuParts
{
    public static void Register()
    {
    }
}
