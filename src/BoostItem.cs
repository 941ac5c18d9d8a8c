/*
 * Holds one boost tier's remaining seconds and counts them down once per second in a coroutine.
 * Each tick updates two on-screen labels, and a callback runs when time reaches zero.
 * pauseCountDown freezes the count without ending the coroutine, while isRunBoost being false ends
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BoostItem : MonoBehaviour
{
    public int boost;
    public int timeMax;
    public int time;
    bool pauseCountDown;
    [SerializeField]
    TextMeshProUGUI timeCountDown;
    [SerializeField]
    TextMeshProUGUI timeMainMenu;
    [SerializeField]
    GameObject boostUI;
    public bool isRunBoost;

    public void ResetBoost()
    {
        time = timeMax;
        pauseCountDown = false;
        // Stopping by name works because CountDown starts the coroutine under the same string
        // name.
        StopCoroutine("CountDownRun");
    }

    /// <summary>
    /// Freezes the countdown and shows the current time. A later CountDown call unfreezes it.
    /// </summary>
    public void ShowBoost()
    {
        pauseCountDown = true;
        timeCountDown.text = FormatTime();
    }
    public void CountDown(System.Action callback)
    {
        pauseCountDown = false;
        StopCoroutine("CountDownRun");
        // Starting by string name is what lets StopCoroutine("CountDownRun") in CountDown and
        // ResetBoost cancel it.
        StartCoroutine("CountDownRun", callback);
    }

    IEnumerator CountDownRun(System.Action callback)
    {
        // While paused, each pass waits one frame plus one second. At time 1 the count drops to 0
        // and waits a second. The next pass then hides the UI, clears isRunBoost and runs the
        // callback, which ends the loop.
        while (isRunBoost)
        {
            if (time > 0 && !pauseCountDown)
            {
                time--;
                timeCountDown.text = FormatTime();
                timeMainMenu.text = FormatTime();
            }
            else
            {
                if (time <= 0)
                {
                    boostUI.SetActive(false);
                    timeMainMenu.transform.parent.gameObject.SetActive(false);
                    isRunBoost = false;
                    if (callback != null)
                    {
                        callback();
                    }
                }
                yield return null;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public string FormatTime()
    {
        // Integer division gives whole minutes, so 125 seconds formats as "02:05".
        string minutes = Mathf.Floor(time / 60).ToString("00");
        string seconds = (time % 60).ToString("00");
        return minutes + ":" + seconds;
    }

    public void PauseBoost(bool isPause)
    {
        pauseCountDown = isPause;
    }
}
