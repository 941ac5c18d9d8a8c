/*
 * Asset pairing a theme's start and end tile sprites.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Tile", menuName ="CreateTile/Tile")]
public class TileTheme : ScriptableObject
{
    public Sprite startTile;
    public Sprite endTile;
}
