/*
 * Popup with two modes. SetContent shows a message with OK and Close. SetConfirmContent shows Yes
 * and No and stores the two callbacks. A Yes or No click runs its stored callback once and then
 * clears both, so later clicks do nothing until SetConfirmContent is called again.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI txtContent;

    [SerializeField]
    private Button btnOK;

    [SerializeField]
    private Button btnClose;

    [SerializeField]
    private Button btnYes;

    [SerializeField]
    private Button btnNo;

    /// <summary>
    /// These are held from SetConfirmContent until the first Yes or No click.
    /// </summary>
    private Action m_yesCB;
    private Action m_noCB;

    // Use this for initialization
    void Start()
    {
        btnYes.onClick.AddListener(YesButtonClick);
        btnNo.onClick.AddListener(NoButtonClick);
    }

    public void SetContent(string content)
    {
        txtContent.text = content;
        btnOK.gameObject.SetActive(true);
        btnClose.gameObject.SetActive(true);
        btnYes.gameObject.SetActive(false);
        btnNo.gameObject.SetActive(false);
    }

    public void SetConfirmContent(string content, Action yesCB, Action noCB)
    {
        txtContent.text = content;
        btnOK.gameObject.SetActive(false);
        btnClose.gameObject.SetActive(false);
        btnYes.gameObject.SetActive(true);
        btnNo.gameObject.SetActive(true);
        m_yesCB = yesCB;
        m_noCB = noCB;
    }

    private void YesButtonClick()
    {
        // With no callback set, the click does nothing and the other callback is left in place.
        if (m_yesCB != null)
        {
            m_yesCB();
            m_yesCB = null;
            m_noCB = null;
        }
    }

    private void NoButtonClick()
    {
        if (m_noCB != null)
        {
            m_noCB();
            m_yesCB = null;
            m_noCB = null;
        }
    }
}
