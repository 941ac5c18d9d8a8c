// The game's message popup (prefab prefabs/CommonPopup, made by UIHelper.New): a title, a message and an
// OK button that closes it.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CommonPopup : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI message;
    public Button okButton;

    public void ShowOkPopup(string titleText, string messageText)
    {
        if (title != null) title.text = titleText;
        if (message != null) message.text = messageText;
        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener(Close);
        gameObject.SetActive(true);
    }

    void Close()
    {
        Destroy(gameObject);
    }
}
