// The game's debug overlay as Gameplay reads it. Nothing creates or assigns one, so it stays off.
using UnityEngine;

public class DebugLayer : MonoBehaviour
{
    public bool isGodMode { get { return false; } }
    public bool isFullMapActive { get { return false; } }

    public bool LoadDebugMap(LevelConfig config)
    {
        return false;
    }

    public void SetChopX(float chopX)
    {
    }

    public int GetInitZom()
    {
        return -1;
    }
}
