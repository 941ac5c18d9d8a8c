/*
 * A singleton keeps a cached internet-availability flag that is refreshed by a coroutine. The
 * coroutine runs at Awake, then about every five minutes from LateUpdate, and also on demand. Each
 * run stamps the check time and clears the flag. If the device reports a LAN or carrier
 * connection, it requests a web page and sets the flag by whether the request failed. A callback
 * passed through CheckInternetImmediately receives the same result.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System;
using Simple_Utility_Template;

public class InternetConntectionWatcher : Singleton_Template<InternetConntectionWatcher>
{
    private bool m_HasInternet;
    public bool HasInternet {
        get {
            return m_HasInternet;
        }
    }
    private bool m_HasCheckNetworkDone;
    private DateTime m_dtLastTimeCheckWifi;

    void Awake()
    {
        StartCoroutine(f_Private_CheckWifi());
    }
    private void LateUpdate()
    {
        TimeSpan ts = DateTime.UtcNow.Subtract(m_dtLastTimeCheckWifi);
        // For example, 301 seconds after the last stamp a new check starts; the coroutine restamps
        // the time when it begins.
        if (ts.TotalSeconds > 300d)
        {
            m_dtLastTimeCheckWifi = DateTime.Now;
            StartCoroutine(f_Private_CheckWifi());
        }
    }
    IEnumerator f_Private_CheckWifi(Action<bool> cb = null)
    {
        m_dtLastTimeCheckWifi = DateTime.UtcNow;
        // HasInternet reads false while a check is still in progress.
        m_HasInternet = false;
        if ( Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            // Reachability only reports a network interface, so a real request confirms access; a
            // non-empty error string counts as no internet.
            WWW www = new WWW("http://www.google.com");
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                m_HasInternet = false;
            }
            else
            {
                m_HasInternet = true;
            }
            www.Dispose();
            m_HasCheckNetworkDone = true;
        }
        else
        {
            m_HasCheckNetworkDone = true;
            m_HasInternet = false;
        }
        if (cb != null)
            cb(m_HasInternet);
    }
    /// <summary>
    /// Starts an extra check outside the five-minute schedule.
    /// </summary>
    public void CheckInternetImmediately(Action<bool> cb)
    {
        StartCoroutine(f_Private_CheckWifi(cb));
    }
}
