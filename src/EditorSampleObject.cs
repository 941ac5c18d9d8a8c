/*
 * Draws one map cell in an editor view, either as a ground sprite or as a tinted object box with a
 * text label. Map units are scaled by 120 into local units for both position and size. SetObject
 * sets the position and size itself, but SetGround sets neither.
 */
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EditorSampleObject : MonoBehaviour
{
	[SerializeField]
	private Transform m_spritesLayer;
	[SerializeField]
	private Image m_botleftImage;
	[SerializeField]
	private Button m_selectObjectButton;
	[SerializeField]
	private Button m_deleteObjectButton;
	[SerializeField]
	private SpriteRenderer m_topleftSprite;
	[SerializeField]
	private TextMeshProUGUI m_infoText;

	protected Vector2 m_mapPos;

	public Button selectObjectButton
	{
		get
		{
			return m_selectObjectButton;
		}
	}

	public Button deleteObjectButton
	{
		get
		{
			return m_deleteObjectButton;
		}
	}

	public void SetHighlight(bool b)
    {
		// Green when highlighted and red otherwise, both at 40% opacity; SetObject resets the box
		// to red.
		m_botleftImage.color = b ? new Color(0, 1, 0, 0.4f) : new Color(1, 0, 0, 0.4f);
	}

	void Start()
	{
	}

	public Vector2 mapPos
	{
		get
		{
			return m_mapPos;
		}
	}

	public void SetMapPos(Vector2 mapPos)
    {
		m_mapPos = mapPos;
		transform.localPosition = m_mapPos * 120f;
	}

	public void SetSize(Vector2 size)
    {
		m_botleftImage.rectTransform.sizeDelta = size * 120f;
		m_topleftSprite.size = size * 120f;
	}

	public void SetGround(Sprite skinSprite)
    {
		m_infoText.text = string.Empty;
		m_botleftImage.gameObject.SetActive(false);
		m_topleftSprite.enabled = true;
		m_topleftSprite.sprite = skinSprite;
	}

	public void SetObject(PlacementObjectInfo objInfo)
    {
		m_botleftImage.gameObject.SetActive(true);
		m_topleftSprite.enabled = false;
		m_botleftImage.color = new Color(1, 0, 0, 0.4f);
		// The box is shifted 0.1 cell left and its lane is spread by 1.2, so lane 1 sits 144 units
		// up rather than 120.
		SetMapPos(new Vector2(objInfo.MapX - 0.1f, objInfo.MapY * 1.2f));
		SetSize(new Vector2(objInfo.SizeX, objInfo.SizeY));
		// Vehicle counts 0 to 4 print as VehicleType names; any other count prints as a
		// multiplier, such as "Human x 3".
		if (objInfo.ObjectType == ObjectType.Vehicle && objInfo.Count < 5)
			m_infoText.text = string.Format("{0}.{1}", objInfo.ObjectType, (VehicleType)objInfo.Count);
		else
			m_infoText.text = string.Format("{0} x {1}", objInfo.ObjectType, objInfo.Count);
	}

	void Update()
	{

	}
}
