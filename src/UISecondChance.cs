/*
 * Countdown offer to continue after a game over. BeginCountDown resets and starts the timer.
 * Update drains the circle over waitingTime seconds and calls Skip when time runs out. Continue
 * plays a rewarded ad and closes the offer only if Gameplay accepts the revive. Skip stops the
 * timer sound, queues the result view and exits gameplay.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISecondChance : MonoBehaviour
{

    [SerializeField]
    private float waitingTime;

    [SerializeField]
    private Image imgCountDownCircle;

    [SerializeField]
    private Button btnContinue;

    [SerializeField]
    private Button btnSkip;

 
    float eslapedTime = 0f;

    /// <summary>
    /// Update does nothing until BeginCountDown sets this. Both closing paths clear it.
    /// </summary>
    private bool hasVisibily = false;

    // Use this for initialization
    void Start()
    {
        btnContinue.GetComponent<Button>().onClick.AddListener(WatchAdsEndContinue);
        btnSkip.GetComponent<Button>().onClick.AddListener(Skip);

        
    }

    // Update is called once per frame
    void Update()
    {
        if (!hasVisibily)
            return;
        eslapedTime += Time.deltaTime;
        // This works out to the fraction of time left. With waitingTime 5 and 2 seconds gone,
        // (5-2)*100/5 = 60, times 0.01 gives 0.6.
        float perPercent = ((waitingTime - eslapedTime) * 100) / waitingTime;
        perPercent *= 0.01f;
        if (perPercent >= 0)
        {
            imgCountDownCircle.fillAmount = perPercent;
        }
        else
        {
            // Once the fraction goes negative, time is up. Skip clears hasVisibily, so this branch
            // runs only once per countdown.
            btnContinue.interactable = false;
            imgCountDownCircle.fillAmount = 0;
            Skip();
        }

    }
    private void WatchAdsEndContinue()
    {
        IRONSOURCE_PACKER.IronSourceEventHandler.Instance.ShowRewardAd(null, reward =>
        {
                // The panel closes and the timer stops only when OnReborn returns true. Otherwise
                // the countdown keeps running.
                if (Gameplay.Instance.OnReborn())
                {
                MusicManager.instance.StopSound(MusicManager.instance.timerMusic);
                UIManager.HideUiElement("Second_Chance", "MontersRun");
                hasVisibily = false;
                BackBtnManager.instance.isEndGame = false;
                Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_REBORN);
            }
        });
    }

    private void Skip()
    {
        MusicManager.instance.StopSound(MusicManager.instance.timerMusic);
        // The Result view is registered with the back-button manager before the panel is hidden
        // and gameplay exits.
        BackBtnManager.instance.AddView("Result");
        UIManager.HideUiElement("Second_Chance", "MontersRun");
        hasVisibily = false;
        MusicManager.instance.RunSoundResult();
        Gameplay.Instance.Exit();

    }

    public void BeginCountDown()
    {
        imgCountDownCircle.fillAmount = 1;
        btnContinue.interactable = true;
        eslapedTime = 0f;
        hasVisibily = true;
    }

    public void StopTimerSound()
    {
        MusicManager.instance.StopSound(MusicManager.instance.timerMusic);
    }
}
