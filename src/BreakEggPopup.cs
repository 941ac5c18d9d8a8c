using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BreakEggPopup : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI m_eggNameText;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// eggIdx indexes the same birdInfos list OnBuyEgg draws from, and must be in range.
    /// </summary>
    public void Show(int eggIdx)
    {
        gameObject.SetActive(true);
        BirdInfo birdInfo = DataConfigMrg.Instance.birdInfos[eggIdx];
        m_eggNameText.text = birdInfo.Name;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
