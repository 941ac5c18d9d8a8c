/*
 * Runs the lucky wheel. Start builds running totals of the slot weights, and Spin needs them. Spin
 * charges the fortune cost in gold, picks a weighted slot and tweens both the landscape and
 * portrait wheels to that slot's angle. When the tween completes, Spin restores the button and
 * shows either the chest or the reward popup. The spinning flag and the back-button lock span from
 * the press to the completion callback. PlaySoundBG and ShowHelp act only while back navigation is
 * allowed.
 */
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;
using Gamelogic.Extensions;


public class LuckySpin : MonoBehaviour
{
	enum PRIZE_RATIO
	{
		FIRST = 5,
		SECOND = 15,
		THIRD = 35,
		FOUTH = 50,
		FIVETH = 55,
		SIXTH = 65,
		SEVENTH = 85,
		EIGHTH = 100
	};

    /// <summary>
    /// Relative weight of each of the eight slots in slot order; they sum to 410.
    /// </summary>
    readonly int[] RatioPrizeList = new int[totalPrize] { 5, 15, 35, 50, 55, 65, 85, 100 };
    /// <summary>
    /// Filled in Start as 5, 20, 55, 105, 160, 225, 310, 410.
    /// </summary>
    readonly int[] RatioPrizeSum = new int[totalPrize];

    [SerializeField] private GameObject circleLandscape;
    [SerializeField] private GameObject circlePortrail;

    [SerializeField] private Sprite btnActive;
    [SerializeField] private Sprite btnInactive;

    private FortuneContent fortuneContent;

    const int totalPrize = 8;
    private int totalRatio;
    /// <summary>
    /// True from a press until the landscape tween's completion callback, so extra presses are
    /// ignored.
    /// </summary>
    private bool spinning;

    public UITokenReward tokenPopupReward;

    void Start()
    {
        fortuneContent = GetComponent<FortuneContent>();
        spinning = false;
        RatioPrizeSum[0] = RatioPrizeList[0];
        for (int i = 1; i < totalPrize; i++)
        {
            RatioPrizeSum[i] = RatioPrizeSum[i - 1] + RatioPrizeList[i];
        }
    }

    public void Spin(DoozyUI.UIButton btnSpin)
    {
        // The gold check comes first, so a player short of gold gets the IAP view, which is
        // registered with the back-button stack.
        if (LocalPlayerProfile.Instance.gameData.gold < fortuneContent.cost)
        {
            BackBtnManager.instance.AddView("Trigger_IAP");
            UIManager.ShowUiElement("Trigger_IAP", "MontersRun");
            return;
        }
        if (spinning) return;
        // Locks back navigation, which PlaySoundBG and ShowHelp check, while the wheel turns.
        BackBtnManager.instance.canBackBtn = false;
        SFXManager.instance.PlaySound(TypeSound.Spin_Button);
        // The cost is deducted and saved before the prize is known.
        LocalPlayerProfile.Instance.gameData.gold -= fortuneContent.cost;
        LocalPlayerProfile.Instance.SaveCommonData(false);
        btnSpin.GetComponent<Image>().sprite = btnInactive;
        btnSpin.DisableButton();
        btnSpin.StopNormalLoop();
        int randomPrize = GLRandom.Range(1, RatioPrizeSum[totalPrize - 1]);
        int prizeIndex = 0;
        // Finds the first slot whose running total reaches the roll, e.g. a roll of 60 passes 5,
        // 20 and 55 and stops at index 3 (total 105).
        for (prizeIndex = 0; randomPrize > RatioPrizeSum[prizeIndex]; prizeIndex++) ;
        int targetslotPlayer = prizeIndex + 2;
        // Slots are 45 degrees apart, offset by two slots and 71.25 degrees, e.g. index 3 gives
        // (5-8)*360/8 = -135, then -206.25.
        float zAngle = (targetslotPlayer - totalPrize) * 360 / totalPrize - 71.25f;
        int turns = GLRandom.Range(5, 5);
        // Both lines add turns * 360, so the extra rotation is whole circles and the resting slot
        // is still set by zAngle alone.
        float finalZ = turns * 360 + zAngle;
        finalZ = 360 * turns + finalZ;
        spinning = true;
        // Only the landscape tween carries the completion callback; the portrait wheel turns to
        // the same angle without one.
        LeanTween.rotateZ(circleLandscape, finalZ, 3.5f).setEaseOutCirc().setOnComplete(() =>
        {
            btnSpin.GetComponent<Image>().sprite = btnActive;
            btnSpin.EnableButton();
            btnSpin.ResetAnimations();
            spinning = false;
            // Slot 0, weight 5, opens the chest screen; any other slot passes its fortuneRewards
            // entry to the token popup.
            if (prizeIndex == 0)
            {
                UIManager.ShowUiElement("Chest", "MontersRun");
            }
            else
            {
                tokenPopupReward.InitReward(fortuneContent.fortuneRewards[prizeIndex]);
                UIManager.ShowUiElement("Reward", "MontersRun");
            }
        }).setSpeed(1000);
        LeanTween.rotateZ(circlePortrail, finalZ, 3.5f).setEaseOutCirc().setSpeed(1000);

        //statistics
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.LUCKY_SPIN_WHEEL, null, BonusType.None);
        // The prize index is logged at the press, before the wheel stops.
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.LUCKY_RECIEVE_REWARD, prizeIndex, BonusType.None);
    }

    /// <summary>
    /// Back action from the fortune screen: it closes the token overlay if shown, returns to the
    /// shop and restarts menu music.
    /// </summary>
    public void PlaySoundBG()
    {
        if (BackBtnManager.instance.canBackBtn)
        {
            // Reads the first registered Trigger_Token element, so at least one must exist.
            bool isShowTokenScreen = UIManager.GetUiElements("Trigger_Token", "MontersRun")[0].isVisible;
            if (isShowTokenScreen)
            {
                UIManager.HideUiElement("Trigger_Token", "MontersRun");
            }

            UIManager.ShowUiElement("Shop", "MontersRun");
            UIManager.HideUiElement("Fortune", "MontersRun");
            MusicManager.instance.RunSoundBG();
        }


    }
    /// <summary>
    /// Opens help and pushes it on the back-button stack, unless a spin has locked back navigation.
    /// </summary>
    public void ShowHelp()
    {
        if (BackBtnManager.instance.canBackBtn)
        {
            UIManager.ShowUiElement("Help", "MontersRun");
            BackBtnManager.instance.AddView("Help");
        }

    }
}
