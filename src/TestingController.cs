using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Test scene that opens the market screen on start, even if it is inactive.
/// </summary>
public class TestingController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        gameObject.GetComponentInChildren<MarketScreen>(true).Show();
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
