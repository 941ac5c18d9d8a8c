using UnityEngine;

/// <summary>
/// Component that marks a laser. It has no behaviour of its own.
/// </summary>
public class GiantZLaze : BaseObject
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
