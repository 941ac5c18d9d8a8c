// The example host's wiring of the main scene's shop (hats, themes, upgrades, coin packs, the boost) in the main game scene.
using UnityEngine;

public static class ShopParts
{
    public static void Register()
    {
    }
}
