/*
 * Shows a Spine UI zombie wearing a chosen hat. ChangeAnimation picks a random zombie id and plays
 * its looping "Move_<id>" animation on track 0. It then walks the hat slots Hat_1 to Hat_12 and
 * hides all but the one matching the id, which shows the attachment named by WearingHatId.
 */
using UnityEngine;
using Spine.Unity;

public class UIZombieHatAvatar : MonoBehaviour 
{
	private SkeletonGraphic zombieGraphic;
	private int m_zoombieID;
	private string m_wearingHatId;

    public int ZombieId
    {
        get {
            return m_zoombieID;
        }
        set {
            m_zoombieID = value;
        }
    }

    public string WearingHatId
    {
        get
        {
            return m_wearingHatId;
        }
        set
        {
            m_wearingHatId = value;
        }
    }

	void Start () 
	{
		// Start also resets the id and hat, so a WearingHatId set before Start runs is
		// overwritten; ChangeAnimation needs Start to have cached the graphic first.
		zombieGraphic = GetComponent<SkeletonGraphic>();
		m_zoombieID = 1;
		m_wearingHatId = "";
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	public void ChangeAnimation()
	{
		// Gives 1..11; a 6 is rerolled to 0..3, then the second increment makes the final id
		// 2..12, or 1..4 after a reroll.
		m_zoombieID = Gamelogic.Extensions.GLRandom.Range(0, 11);
		m_zoombieID++;
		if (m_zoombieID == 6)
		{
			m_zoombieID = Gamelogic.Extensions.GLRandom.Range(0, 4);
		}
		m_zoombieID++;

		zombieGraphic.AnimationState.SetAnimation(0, "Move_" + m_zoombieID, true);
		// Slot i is named Hat_(i+1), so for id 4 only Hat_4 can be visible.
		for (int i = 0; i < 12; ++i)
		{
			if (i == m_zoombieID - 1)
			{
				string slotName = "Hat_" + (i + 1);

                Debug.Log("Zombie ID: " + m_zoombieID);
                Debug.Log("Hat ID: " + slotName);

				Spine.Slot slot = zombieGraphic.Skeleton.FindSlot(slotName);
                // A hat id of one character or fewer counts as no hat, and the zombie's own hat
                // slot is made transparent.
                if (slot != null && m_wearingHatId.Length > 1)
				{
					slot.A = 1;
                    Spine.Attachment attachment = zombieGraphic.Skeleton.GetAttachment(slotName, m_wearingHatId);
					slot.Attachment = attachment;
				} else if (slot != null) {
					slot.A = 0;
				}
			}
			else
			{
				string slotName = "Hat_" + (i + 1);
				Spine.Slot slot = zombieGraphic.Skeleton.FindSlot(slotName);
				if(slot != null)
				{
                    slot.A = 0;
                }
				
			}
		}
	}

}
