// The example host's builder for the map editor scene and the map path view scene.
using UnityEngine;

public static class EditorScene
{
    public static void Register()
    {
    }
}
