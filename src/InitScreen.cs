/*
 * Pulses a prompt image's alpha and loads the MainMenu scene on any key or mouse press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InitScreen : MonoBehaviour
{
	[SerializeField]
	private Image m_tapImage;

	void Start()
    {
		LeanTween.value(m_tapImage.gameObject, 0, 2, 0.5f).setLoopPingPong()
			.setOnUpdate((float val) =>
			{
				// Values above 1 are clamped, so the image stays opaque for half of each 0-to-2
				// sweep.
				m_tapImage.color = new Color(1, 1, 1, val > 1 ? 1 : val);
			});
	}
	void OnDestroy()
    {
		LeanTween.cancel(m_tapImage.gameObject);
	}

	// Update is called once per frame
	void Update()
    {
        if (Input.anyKeyDown)
        {
			Main.Instance.LoadScene("MainMenu", null);
        }
    }
}
