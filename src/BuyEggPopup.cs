using UnityEngine;
using TMPro;

/// <summary>
/// Popup for buying an egg; the purchase itself is delegated to the main menu.
/// </summary>
public class BuyEggPopup : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	public void Show()
	{
		gameObject.SetActive( true);
	}

	public void Hide()
	{
		gameObject.SetActive( false);
	}

	public void OnBuy()
	{
		// The popup closes only when the buy call reports success; on failure it stays open.
		if( MainMenu.Instance.OnBuyEgg())
		{
			Hide();
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
