/*
 * Keeps a label showing the player's gold or gem count in step with the profile. Start shows the
 * current value. Each frame, Update compares the profile value with the last shown value. On a
 * change, the label pops up in scale, takes the new text when the pop finishes, and scales back
 * down.
 */
using DG.Tweening;
using Gamelogic.Extensions;
using TMPro;
using UnityEngine;

public class UIUserMoneyWatcher : MonoBehaviour 
{
	public enum Currency
	{
		GOLD,
		TOKEN,
	}
	public Currency watchForCurrency;

    /// <summary>
    /// Holds the last value written to the label; it is int.MinValue only until Start reads the
    /// profile.
    /// </summary>
    private int prevUserMoney = int.MinValue;

    /// <summary>
    /// Set while a pop tween runs, so neither Update nor DoingMoneyAnim starts a second one.
    /// </summary>
    private bool isDoingMoneyAnim;
    [SerializeField]
    private TextMeshProUGUI lblMoney;

    [SerializeField]
    private ParticleSystem modifiedMoneyEfx;


    void Start ()
    {
        if (watchForCurrency == Currency.GOLD)
        {
            prevUserMoney = LocalPlayerProfile.Instance.gameData.gold;
        } else {
            prevUserMoney = LocalPlayerProfile.Instance.gameData.gem;
        }
        lblMoney.text = prevUserMoney.ToString("N0",new System.Globalization.CultureInfo("en-US"));
    }

    private void Update()
    {
        if (isDoingMoneyAnim)
        {
            return;
        }
        if (watchForCurrency == Currency.GOLD)
        {
            if (prevUserMoney != LocalPlayerProfile.Instance.gameData.gold)
            {
                DoingMoneyAnim();
            }
        } else {
            if (prevUserMoney != LocalPlayerProfile.Instance.gameData.gem)
            {
                DoingMoneyAnim();
            }
        }
        
    }
    private void DoingMoneyAnim()
    {
        if (isDoingMoneyAnim) return;

        isDoingMoneyAnim = true;
		if (watchForCurrency == Currency.GOLD)
		{
			lblMoney.transform.DOScale(1.3f, 0.25f)
				.OnComplete(() =>
				{
					// The value is read when the tween completes, not when the change was seen, so
					// changes made during the 0.25 s pop are shown too.
					prevUserMoney = LocalPlayerProfile.Instance.gameData.gold;
					lblMoney.text = prevUserMoney.ToString("N0", new System.Globalization.CultureInfo("en-US"));
					lblMoney.transform.DOScale(1f, 0.25f);
					isDoingMoneyAnim = false;
				});
		}
		else
		{
			lblMoney.transform.DOScale(1.3f, 0.25f)
				.OnComplete(() =>
				{
					prevUserMoney = LocalPlayerProfile.Instance.gameData.gem;
					lblMoney.text = prevUserMoney.ToString("N0", new System.Globalization.CultureInfo("en-US"));
					lblMoney.transform.DOSmoothRewind();
					lblMoney.transform.DOScale(1f, 0.25f);
					isDoingMoneyAnim = false;
				});
		}
    }

    
}
