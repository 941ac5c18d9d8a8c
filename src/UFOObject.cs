/*
 * Runs a saucer that flies right across the map and drops zombies onto ground below it. Setup arms
 * it with a zombie count per drop and a number of drops. While map x is below 0 each step only
 * moves it. After that it waits one unit of accumulated step time between drops and moves on
 * whenever no wide enough Ground collider lies below. After the last drop it deactivates itself.
 */
using UnityEngine;
using Gamelogic;

public class UFOObject : BaseObject
{
	bool m_skeletonGraphicChecked = false;
	Spine.Unity.SkeletonGraphic m_skeletonGraphic;
    public Spine.Unity.SkeletonGraphic skeletonGraphic
    {
        get
        {
            // Looks up once and caches the result, null included. Move and PlayAnim read the field
            // directly, so they only animate after this getter has run; Setup calls it.
            if(m_skeletonGraphicChecked == false)
            {
                m_skeletonGraphicChecked = true;
                m_skeletonGraphic = gameObject.GetComponentInChildren<Spine.Unity.SkeletonGraphic>();
            }
            return m_skeletonGraphic;
        }
    }

	int m_zomPerSpawn = 0;
	int m_spawnCount = 0;
	float m_timeFactor = 0;

    void Start()
    {

    }

	public void Setup(int zomPerSpawn, int spawnCount, bool bVisible = true)
	{
		gameObject.SetActive (true);
		m_zomPerSpawn = zomPerSpawn;
		m_spawnCount = spawnCount;
		// Starting at 1 lets the first drop happen on the first step that finds ground, with no
		// wait.
		m_timeFactor = 1;
		// True enables the graphic; passing false hides the saucer.
		skeletonGraphic.enabled = bVisible;
	}

	void Move(float dtTime)
	{
		if (m_skeletonGraphic == null || m_skeletonGraphic.AnimationState.GetCurrent(0)?.Animation.Name != "Move")
			PlayAnim ("Move", true);

		Vector2 newMapPos = m_mapPos;
		newMapPos.x += dtTime * Mathf.Min(4f, Gameplay.Instance.GetCurrenMoveXSpeed());
		SetMapPos (newMapPos);
	}
		
	public override void OnGameStep(float dtTime)
	{
		
		if (m_mapPos.x < 0)
		{
			Move (dtTime);
			return;
		}

		if (m_timeFactor < 1 ) 
		{
			m_timeFactor += dtTime;
		}
		else
        {

            RaycastHit2D groundCheck = Physics2D.Raycast (this.transform.position, Vector3.down, 1000, LayerMask.GetMask(new string[]{"Ground"}));
			GroundObject hitGround = null;
			if (groundCheck.collider != null) {
                hitGround = groundCheck.collider.gameObject.GetComponent<GroundObject> ();
				// Ground narrower than the truncated move speed plus one is ignored. For example,
				// at speed 2.7 the ground's mapSize.x must be at least 3.
				if (hitGround.mapSize.x < ((int)Gameplay.Instance.GetCurrenMoveXSpeed()) + 1) {
					hitGround = null;
				}
            }

            if (hitGround)
            {


                m_spawnCount--;
				// The zombie count is read before this drop adds its zombies, so the quest action
				// needs zombies already on the map.
				if (Gameplay.Instance.CountZombie() > 0)
				{
					QuestMgr.Instance.SignalAction("ufo_clone");
				}

                for (int i = 0; i < m_zomPerSpawn; i++)
				{
					Gameplay.Instance.SignalGainZombie (m_mapPos);
				}


				if (m_spawnCount <= 0) 
				{
					gameObject.SetActive (false);
				} 
				else 
				{

					m_timeFactor = 0;
				}

			} 
			else 
			{
				Move (dtTime);
			}
		}
	}

    public override void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
	{
		if (m_skeletonGraphic == null) 
		{
			return;
		}
        m_skeletonGraphic.AnimationState.SetAnimation(0, animName, bLoop);
	}
}
