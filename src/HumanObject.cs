/*
 * Drives a pedestrian on the scrolling map. Setup resets its state and picks its avatar, the Kill*
 * methods end its life in different ways, and OnGameStep moves it each step according to how it
 * died. Each kill records the death position, disables the collider, hides the help panel and
 * text, plays a "Die_..." animation with OnDieDone as its completion callback, and reports a
 * statistics action. OnDieDone turns the body into a zombie gain, reports the group to quests and
 * deactivates the object. Map units and anchored units differ by a factor of 120 throughout.
 */
using System.Collections;
using Gamelogic.Extensions;
using Shared.Tuple;
using Simple_Utility_Template;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HumanObject : BaseObject
{
	/// <summary>
	/// Counter shared by all instances. Each non-vehicle Setup takes the current value as its spawn
	/// id and then increments it, so ids run 0, 1, 2, ... in setup order. Nothing here resets it.
	/// </summary>
	public static int s_lastSpawnId = 0;
		

	private CircleCollider2D m_circleCollider2D;

	public CircleCollider2D circleCollider2D
	{
		get
		{
			// Unity's overloaded == also treats a destroyed component as null, so the lookup runs
			// again in that case.
			if (m_circleCollider2D == null)
			{
				m_circleCollider2D = gameObject.GetComponent<CircleCollider2D>();
			}
			return m_circleCollider2D;
		}
	}
	/// <summary>
	/// Needed because a null m_rotateController cannot tell "not looked up yet" from "no Rotate
	/// child exists", and the lookup should run only once.
	/// </summary>
	private bool m_rotateControllerChecked;
	private Rotate m_rotateController;
	public Rotate rotateController
	{
		get
		{
			if (!m_rotateControllerChecked)
			{
				m_rotateControllerChecked = true;
				m_rotateController = gameObject.GetComponentInChildren<Rotate>();
			}
			return m_rotateController;
		}
	}

	[SerializeField]
	private GameObject m_collideEffect;

	[SerializeField] private GameObject m_spawnParticle;
	[SerializeField] private GameObject m_helpPanel;
	[SerializeField] private GameObject m_helpText;
	RectTransform playerAttacking;

	private int m_spawnId;
	public int spawnId
	{
		get
		{
			return m_spawnId;
		}
	}
	private int m_groupId;
	public int groupId
	{
		get
		{
			return m_groupId;
		}
	}

	private bool m_bIsVehicleHuman;

	public bool IsVehicleHuman
	{
		get
		{
			return m_bIsVehicleHuman;
		}
		set { m_bIsVehicleHuman = value; }
	}

	private Vector2 m_vehiclePos;

	private bool m_isOnFire;
	
	/// <summary>
	/// Suffix for animation and sound names. With 1 this gives "Idle_1", "Die_1", "HH_1" and
	/// "EH_1".
	/// </summary>
	[SerializeField] public int m_humanID = 1;
	private SkeletonAnimation currentAvatar;

	void Start()
	{
		m_bAlive = true;
		m_bHasCarAccident = false;
	}
	bool isSeen = false;
	/// <summary>
	/// Every 0.2 s, takes the screen centre and corner in world space. cam.x - tempCam.x is then
	/// the centre plus half the visible width, the right edge. The greeting sound plays once, the
	/// first time x lies between that value and its negation. isSeen is never cleared here.
	/// </summary>
	IEnumerator DetectIncamera()
	{
		while (true)
		{
			Vector3 sizeCamera 		   = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
			Vector3 cam                = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0));
			Vector3 tempCam            = cam - sizeCamera;
			bool justSeen = false;
			if (transform.position.x <= cam.x - tempCam.x)
			{
				if (transform.position.x >= -(cam.x - tempCam.x) && !isSeen)
				{
					isSeen = true;
					SFXManager.instance.PlaySound("HH_" + m_humanID);
					justSeen = true;
				}
			}

			if (!justSeen)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	/// <summary>
	/// Vehicle humans keep spawnPos as a local position that OnGameStep re-applies, and get no
	/// collider, no help UI and no culling. Other humans get a new spawn id, the group and a map
	/// position. They show the help panel and text together when the roll is below 80.
	/// </summary>
	public void Setup(int gid, Vector2 spawnPos, bool isVehicleHuman = false)
	{
		m_bAlive = true;
		m_bHasCarAccident = false;
		m_isKillByTornado = false;
		m_isOnFire = false;
		if (isVehicleHuman)
		{
			m_vehiclePos = spawnPos;
			m_helpPanel.SetActive(false);
			m_helpText.SetActive(false);
			ActiveAnimationCulling = false; 
		}
		else
		{
			m_spawnId = s_lastSpawnId++;
			m_groupId = gid;
			ActiveAnimationCulling = true; 
			SetMapPos(spawnPos);
			var rand = GLRandom.Range(1, 100);
			m_helpPanel.SetActive(rand < 80);
			m_helpText.SetActive(rand < 80);
		}
		circleCollider2D.enabled = !isVehicleHuman;
		
		// Prefers the Spine avatar and hides the sprite. The sprite is shown only when no
		// SkeletonAnimation child exists.
		currentAvatar = gameObject.GetComponentInChildren<SkeletonAnimation>();
		if (currentAvatar != null)
		{
			currentAvatar.gameObject.SetActive(true);
			if (spriteRenderer != null)
			{
				spriteRenderer.gameObject.SetActive(false);
			}
		}
		else if (spriteRenderer != null)
		{
			spriteRenderer.gameObject.SetActive(true);
		}
		
		// Leaves the avatar disabled in its setup pose. ActiveAnimation, reached through
		// OnVisibleAnimation, enables it again.
		currentAvatar.enabled = false;
		if (currentAvatar.AnimationState != null)
		{
			currentAvatar.AnimationState.ClearTracks();
		}
		currentAvatar.Skeleton.SetToSetupPose();
		m_starToFly = false;
		
		// Assigned after the SetMapPos call above, so that call still sees the previous value. The
		// m_bHasCarAccident reset above keeps its guard from blocking.
		IsVehicleHuman = isVehicleHuman;
		m_collideEffect.SetActive(false);
		// Restores the sort order that the tornado follow in OnGameStep may have raised to 150.
		currentAvatar.GetComponent<MeshRenderer>().sortingOrder = 2;
		PlayDefaultAnim(true);
	}

	private void OnBecameInvisible()
	{
	}

	private void OnBecameVisible()
	{
		SFXManager.instance.PlaySound("HH_" + m_humanID);
	}

	private bool m_bAlive;
	private bool m_bHasCarAccident;
	
	/// <summary>
	/// Guarded by m_bAlive, so only the first of Kill, KillByTornado and KillByGhost takes effect.
	/// The saved anchored position is where OnGameStep's leftward drift starts. After OnFire, the
	/// Giantz death and GiantZ bonus are used.
	/// </summary>
	public void Kill(RectTransform attacker = null)
	{
		if (!m_bAlive)
		{
			return;
		}
		
		m_deathMapPos = mapPos;
		m_deathAnchorPos = rectTransform.anchoredPosition;
		m_bAlive = false;
		m_starToFly = false;
		m_deathFactor = 0f;
		
		circleCollider2D.enabled = false;
		m_helpPanel.SetActive(false);
		m_helpText.SetActive(false);
		m_collideEffect.SetActive(true);
		playerAttacking = attacker;
		SFXManager.instance.PlaySound("EH_" + m_humanID);

		if (m_isOnFire)
		{
			PlayAnim("Die_Giantz_" + m_humanID, false, OnDieDone);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null,
				BonusType.GiantZ);
		}
		else
		{
			PlayAnim("Die_" + m_humanID, false, OnDieDone);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null,
				BonusType.None);
		}
		
	}

	private bool m_isKillByTornado;
	float m_deathFactor;

	float eslapedTime;
	
	/// <summary>
	/// Sets m_isKillByTornado while m_bHasCarAccident stays false, so OnGameStep pins the body to
	/// the tornado's anchored position. OnDieDone then spawns the zombie at the tornado.
	/// </summary>
	public void KillByTornado(RectTransform tornado)
	{
		if (!m_bAlive)
		{
			return;
		}
		
		m_deathMapPos = mapPos;
		m_deathAnchorPos = rectTransform.anchoredPosition;
		
		
		m_bAlive = false;
		m_starToFly = false;
		m_deathFactor = 0f;
		circleCollider2D.enabled = false;
		m_helpPanel.SetActive(false);
		m_helpText.SetActive(false);
		m_isKillByTornado = true;
		
		m_tornadoCauseDeath = tornado;
		
		PlayAnim("Die_Tornado_" + m_humanID, false, OnDieDone);
		
		currentAvatar.GetComponent<MeshRenderer>().sortingOrder = 2;
		SFXManager.instance.PlaySound("EH_" + m_humanID);
		
		LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null,
			BonusType.Tsunami);
	}

	Vector2 m_deathMapPos;
	Vector2 m_deathAnchorPos;
	private RectTransform m_tornadoCauseDeath;
	private bool m_starToFly;

	/// <summary>
	/// Guarded by m_bHasCarAccident rather than m_bAlive, and m_bAlive is left unchanged. The
	/// object moves up one parent level, which keeps its world position. The new anchored position
	/// divided by 120 becomes its map position. SetMapPos runs before the flag is set, so its
	/// accident guard does not block it.
	/// </summary>
	public void KillByFlipCar(RectTransform attacker)
	{
		if (m_bHasCarAccident)
		{
			return;
		}
		
		transform.parent = transform.parent.parent;
		
		var mapPos = rectTransform.anchoredPosition / 120f;
		SetMapPos(mapPos);
		
		m_deathMapPos = mapPos;
		m_deathAnchorPos = rectTransform.anchoredPosition;
		
		m_bHasCarAccident = true;
		m_starToFly = false;
		m_deathFactor = 0f;
		circleCollider2D.enabled = false;
		playerAttacking = attacker;
		m_helpPanel.SetActive(false);
		m_helpText.SetActive(false);
		
		PlayAnim("Die_Car_" + m_humanID, false, OnDieDone);
		SFXManager.instance.PlaySound("EH_" + m_humanID);
		
		// A ninja attacker adds a Ninja report on top of the None report below, giving two actions
		// for one kill.
		var isNinja = attacker != null && attacker.GetComponent<NinjaObject>() != null;
		if (isNinja)
		{
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null,
				BonusType.Ninja);
			
		}
		
		LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null,
			BonusType.None);
	}
	
	/// <summary>
	/// Same detach and guard as KillByFlipCar, but with the Giantz death, no attacker and the
	/// GiantZ bonus.
	/// </summary>
	public void KillByGiantzFlame()
	{
		if (m_bHasCarAccident)
		{
			return;
		}
		
		transform.parent = transform.parent.parent;
		
		var mapPos = rectTransform.anchoredPosition / 120f;
		SetMapPos(mapPos);
		
		m_deathMapPos = mapPos;
		m_deathAnchorPos = rectTransform.anchoredPosition;
		
		m_bHasCarAccident = true;
		m_starToFly = false;
		m_deathFactor = 0f;
		circleCollider2D.enabled = false;
		m_helpPanel.SetActive(false);
		m_helpText.SetActive(false);
		
		PlayAnim("Die_Giantz_" + m_humanID, false, OnDieDone);
		SFXManager.instance.PlaySound("EH_" + m_humanID);
		
		LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null,
			BonusType.GiantZ);
	}
	/// <summary>
	/// Sets both flags, so OnGameStep skips the tornado follow, which needs m_bHasCarAccident
	/// false. OnDieDone still uses the tornado's position.
	/// </summary>
	public void KillByFlipCarAndTornado(RectTransform tornado)
	{
		if (m_bHasCarAccident)
		{
			return;
		}
		
		transform.parent = transform.parent.parent;
		
		var mapPos = rectTransform.anchoredPosition / 120f;
		SetMapPos(mapPos);
		
		m_deathMapPos = mapPos;
		m_deathAnchorPos = rectTransform.anchoredPosition;
		
		m_isKillByTornado = true;
		m_bHasCarAccident = true;
		m_starToFly = false;
		m_deathFactor = 0f;
		circleCollider2D.enabled = false;
		m_helpPanel.SetActive(false);
		m_helpText.SetActive(false);

		m_tornadoCauseDeath = tornado;
		
		PlayAnim("Die_Tornado_" + m_humanID, false, OnDieDone);
		currentAvatar.GetComponent<MeshRenderer>().sortingOrder = 2;
		SFXManager.instance.PlaySound("EH_" + m_humanID);
		
		LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null,
			BonusType.Tsunami);
	}

	/// <summary>
	/// Guarded by m_bAlive and not detached. Setting both flags skips the tornado follow. The ghost
	/// is stored as the cause, so OnDieDone spawns the zombie at the ghost's position.
	/// </summary>
	public void KillByGhost(RectTransform ghost)
	{
		if (!m_bAlive)
		{
			return;
		}
		
		m_deathMapPos = mapPos;
		m_deathAnchorPos = rectTransform.anchoredPosition;
		
		m_bAlive = false;
		m_starToFly = false;
		m_deathFactor = 0f;
		m_isKillByTornado = true;
		m_bHasCarAccident = true;
		circleCollider2D.enabled = false;
		m_helpPanel.SetActive(false);
		m_helpText.SetActive(false);
		m_tornadoCauseDeath = ghost;
		
		PlayAnim("Die_Ghost_" + m_humanID, false, OnDieDone);
		SFXManager.instance.PlaySound(TypeSound.Kill_Human_By_Ghost);		
		
		LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null,
			BonusType.Dragon);
	}
	/// <summary>
	/// Detached variant of KillByGhost, guarded by m_bHasCarAccident like the other flip-car kills.
	/// </summary>
	public void KillByGhostAndFlipCar(RectTransform ghost)
	{
		if (m_bHasCarAccident)
		{
			return;
		}
		
		transform.parent = transform.parent.parent;
		
		var mapPos = rectTransform.anchoredPosition / 120f;
		SetMapPos(mapPos);
		
		m_deathMapPos = mapPos;
		m_deathAnchorPos = rectTransform.anchoredPosition;
		
		m_isKillByTornado = true;
		m_bHasCarAccident = true;
		m_starToFly = false;
		m_deathFactor = 0f;
		circleCollider2D.enabled = false;
		m_helpPanel.SetActive(false);
		m_helpText.SetActive(false);
		
		m_tornadoCauseDeath = ghost;
		
		PlayAnim("Die_Ghost_" + m_humanID, false, OnDieDone);
		SFXManager.instance.PlaySound(TypeSound.Kill_Human_By_Ghost);
		
		LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null,
			BonusType.Dragon);
	}
	/// <summary>
	/// Marks the human so a later Kill picks the Giantz death.
	/// </summary>
	public void OnFire()
	{
		PlayAnim("Idle_Giantz_" + m_humanID, true);
		m_isOnFire = true;
	}
	
	
	
	/// <summary>
	/// Order matters: tornado follow first (a body taken by the tornado goes no further), then
	/// vehicle humans return before base movement, then the dead drift left.
	/// </summary>
	public override void OnGameStep(float dtTime)
	{
		if (m_isKillByTornado && !m_bHasCarAccident)
		{
			m_deathFactor += dtTime;
			rectTransform.anchoredPosition = m_tornadoCauseDeath.anchoredPosition;
			// The sort order stays unchanged up to 0.7 s and is 150 between 0.7 and 1.2 s, drawing
			// the body above others. After that it returns to 2. For example, a factor of 0.8
			// gives 150 and 1.3 gives 2.
			if (m_deathFactor > 1.2f)
			{
				currentAvatar.GetComponent<MeshRenderer>().sortingOrder = 2;
			}
			else if (m_deathFactor > 0.7f)
			{
				currentAvatar.GetComponent<MeshRenderer>().sortingOrder = 150;
			}
			return;
		}

		if (IsVehicleHuman)
		{
			
			
			if (m_bHasCarAccident)
			{
				m_deathFactor += dtTime;
				// Drift grows linearly from the saved anchor. With a move speed of 2, speed is 2 ×
				// 120 × 0.5 = 120 units/s, so after 0.5 s the body sits 60 units left.
				var speed = Gameplay.Instance.GetCurrenMoveXSpeed() * 120f * 0.5f;
				var distance = m_deathFactor * speed;
				rectTransform.anchoredPosition = m_deathAnchorPos + Vector2.left * distance;
			}
			else
			{
				// A live vehicle human is held at its spawn local position.
				transform.localPosition = m_vehiclePos;
			}
			return;	
		}
		
		base.OnGameStep(dtTime);
		if (!m_bAlive)
		{
			m_deathFactor += dtTime;
			// Dead pedestrians drift at half the crashed-vehicle rate. With a move speed of 2 this
			// is 60 units/s.
			var speed = Gameplay.Instance.GetCurrenMoveXSpeed() * 120f * 0.25f;
			var distance = m_deathFactor * speed;
			var newAnchorPos = m_deathAnchorPos + Vector2.left * distance;
			rectTransform.anchoredPosition = newAnchorPos;
			return;
		}

		// A live pedestrian scrolled past −8 map units is deactivated and reported as skipped,
		// together with the zombie count and zone index.
		if (m_mapPos.x < -8)
		{
			gameObject.SetActive(false);
			QuestMgr.Instance.SignalAction("skip_pedestrian",spawnId,Gameplay.Instance.CountZombie(), Gameplay.Instance.zoneIdx);
		}
	}
	
	/// <summary>
	/// Ignores map positions for the dead and for crashed vehicle humans, so positions frozen at
	/// death are not overwritten through this method.
	/// </summary>
	public override void SetMapPos(Vector2 mapPos)
	{
		if (!m_bAlive)
		{
			return;
		}

		if (m_bHasCarAccident && IsVehicleHuman)
		{
			return;
		}
		base.SetMapPos(mapPos);
	}

	private void OnDieDone(TrackEntry trackEntry)
	{
		// Anchored position over 120 gives map units. Tornado and ghost deaths use the cause's
		// position instead.
		var entryMapPos = rectTransform.anchoredPosition / 120f;
		if (m_isKillByTornado)
		{
			entryMapPos = m_tornadoCauseDeath.anchoredPosition/120;
		}
		Gameplay.Instance.SignalGainZombie(entryMapPos);
		if (!IsVehicleHuman)
		{
			if (Gameplay.Instance.SignalGroup(groupId))
			{
				QuestMgr.Instance.SignalAction("horde_pedestrian", Gameplay.Instance.GroupMember(groupId));
			}
		}
		gameObject.SetActive(false);
	}
	public override void PlayDefaultAnim(bool bForce = false)
	{
		if (currentAvatar == null)
		{
			return;
		}
		// Loops "Idle_<id>" on track 0. If a Rotate child exists, its spin is stopped and the
		// rotation reset.
		currentAvatar.AnimationState.SetAnimation(0, "Idle_" + m_humanID, true);
		if (rotateController != null)
		{
			transform.localEulerAngles = new Vector3(0, 0, 0);
			rotateController.doRotate = false;
		}
	}
	
	public override void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
	{
		if (currentAvatar == null)
		{
			return;
		}
		
		// Does not restart an animation whose name contains animName while track 0 is still
		// incomplete. In that case the callback is not attached either.
		if (currentAvatar.AnimationName.Contains(animName) && !currentAvatar.AnimationState.GetCurrent(0).IsComplete)
		{
			return;
		}
		// Clearing first means the new animation does not mix with the previous one.
		currentAvatar.AnimationState.ClearTracks();
		TrackEntry trackEntry = currentAvatar.AnimationState.SetAnimation(0, animName, bLoop);
		if (onCompleteCallBack != null)
		{
			trackEntry.Complete += onCompleteCallBack;	
		}
	}

	public override void OnVisibleAnimation()
	{
		ActiveAnimation();
	}

	/// <summary>
	/// Enables the avatar that Setup left disabled, resets its pose, plays the idle and plays the
	/// greeting sound.
	/// </summary>
	public void ActiveAnimation()
	{
		SFXManager.instance.PlaySound("HH_" + m_humanID);
		currentAvatar.gameObject.SetActive(true);
		currentAvatar.enabled = true;
		currentAvatar.Skeleton.SetToSetupPose();
		PlayDefaultAnim(false);
	}

}
