/*
 * Holds a name label and an editable value field for one entry row, and exposes both for other
 * code to fill.
 */
using UnityEngine;
using TMPro;

public class EditFieldEntry : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI m_nameText;
	[SerializeField]
	private TMP_InputField m_valueText;

	public TextMeshProUGUI nameText
	{
		get
		{
			return m_nameText;
		}
	}

	public TMP_InputField valueText
	{
		get
		{
			return m_valueText;
		}
	}

	void Start()
	{

	}

	void Update()
	{

	}
}
