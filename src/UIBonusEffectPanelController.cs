/*
 * Shows the effect image for a bonus just gained. SetGainBonus first hides every active Image
 * under this object, then re-enables the one image mapped to the bonus type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBonusEffectPanelController : MonoBehaviour
{
    [SerializeField]
    private Image imgEffectTornado;
    [SerializeField]
    private Image imgEffectNinja;
    [SerializeField]
    private Image imgEffectDragon;
    [SerializeField]
    private Image imgEffectGhost;
    [SerializeField]
    private Image imgEffectBallon;
    [SerializeField]
    private Image imgEffectUFO;
    [SerializeField]
    private Image imgEffectMidas;
    [SerializeField]
    private Image imgEffectKingKong;
    [SerializeField]
    private Image imgEffectRider;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetGainBonus(BonusType bonusType)
    {
        // Without includeInactive, only active Images are returned, including one on this object
        // itself if present.
        Image[] imgs = GetComponentsInChildren<Image>();
        foreach (Image img in imgs)
        {
            img.gameObject.SetActive(false);
        }
        // The mapping does not follow names. Tsunami shows the tornado image, GiantZ the dragon,
        // Dragon the ghost, Quarterback the king-kong and GoldZ the midas image. Any other type
        // leaves every image hidden.
        switch (bonusType)
        {
            case BonusType.Tsunami:
                imgEffectTornado.gameObject.SetActive(true);
                break;
            case BonusType.Ninja:
                imgEffectNinja.gameObject.SetActive(true);
                break;
            case BonusType.GiantZ:
                imgEffectDragon.gameObject.SetActive(true);
                break;
            case BonusType.Dragon:
                imgEffectGhost.gameObject.SetActive(true);
                break;
            case BonusType.Quarterback:
                imgEffectKingKong.gameObject.SetActive(true);
                break;
            case BonusType.GoldZ:
                imgEffectMidas.gameObject.SetActive(true);
                break;
            case BonusType.Balloons:
                imgEffectBallon.gameObject.SetActive(true);
                break;
            case BonusType.RiderZ:
                imgEffectRider.gameObject.SetActive(true);
                break;
        }
    }
}
