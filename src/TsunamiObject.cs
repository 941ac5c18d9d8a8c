/*
 * Drives the tsunami bonus. Humans, cars, moving cars and bombs it collides with are destroyed
 * through their tornado or explosion handlers and reported to quests. OnGameStep only wakes a
 * culled skeleton once map x is 9 or less and applies no movement itself. Animations run through
 * an overridden PlayAnim that clears the tracks before each new animation and ignores a repeat of
 * one that has not finished.
 */
using UnityEngine;
using Spine;
using System;
using Simple_Utility_Template;


public class TsunamiObject : BasePlayerObject
{
	bool isScaleUp;
	bool isDoingTransform;
    Vector3 spineInitWorldPos = Vector3.zero;
    Vector2 targetScaleUp = Vector2.zero;
    Vector2 targetScaleDown = Vector2.zero;
	
	void Start()
	{
        // Records the spine world position and two anchored positions: the current one and one 120
        // pixels, one map unit, higher.
        spineInitWorldPos = spineAvatar.transform.position;
        Vector2 currPos = rectTransform.anchoredPosition;
        targetScaleDown = currPos;
        targetScaleUp = currPos;
        targetScaleUp.y += 120;
        Type = BonusType.Tsunami;
	}

    public override void OnCollisionEnter2D(Collision2D coll)
    {
        // Every contact is handled without a collider check; tags other than these four do
        // nothing.
        if (coll.gameObject.tag == "Human")
        {
            HumanObject humanObj = coll.gameObject.GetComponent<HumanObject>();
			humanObj.KillByTornado(rectTransform);
        }
        else if (coll.gameObject.tag == "Car")
        {
            VehicleObject vehicleObj = coll.gameObject.GetComponent<VehicleObject>();
			vehicleObj.FlipByTornado(rectTransform);
			QuestMgr.Instance.SignalAction("tsunami_destroy", "vehicle");
		}
		else if (coll.gameObject.tag == "Moving")
		{
			MovingCar vehicleObj = coll.gameObject.GetComponent<MovingCar>();
			vehicleObj.FlipByTornado(rectTransform);
			QuestMgr.Instance.SignalAction("tsunami_destroy", "moving");
		}

        else if (coll.gameObject.tag == "Bomb")
        {
            coll.gameObject.GetComponent<BombObject>().Explosion();
			QuestMgr.Instance.SignalAction("tsunami_destroy", "bomb");
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Tsunami);
		}
    }

    public override void OnGameStep(float dtTime)
	{
		// Runs only when culling is on and the skeleton is disabled, and then once the tsunami
		// reaches map x 9 or less.
		if (ActiveAnimationCulling && skeletonAnimation != null && skeletonAnimation.enabled == false && m_mapPos.x <= 9f )
		{
			skeletonAnimation.enabled = true;
			skeletonAnimation.gameObject.SetActive(true);
			OnVisibleAnimation();
		}
	}

    void DoScaleDown()
    {
        // Down plays once, and its completion callback switches to the Idle_1 loop.
        PlayAnim("Down", false, OnScaleDownDone);
    }

    public void DoScaleUp()
    {
        PlayAnim("Idle", true);
    }

    private void OnScaleUpDone(TrackEntry track)
    {
        PlayAnim("Idle_2", true);
    }

    private void OnScaleDownDone(TrackEntry track)
    {
        PlayAnim("Idle_1", true);
    }

    public override void PlayDefaultAnim(bool bForce = false)
    {
        if (skeletonAnimation == null)
        {
            return;
        }

        // Sets Idle_1 directly, without the track clearing or the repeat check of PlayAnim.
        skeletonAnimation.AnimationState.SetAnimation(0, "Idle_1", true);
    }

    public override void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
    {
        if (skeletonAnimation == null)
        {
            return;
        }

        // A request for the animation already on track 0 that has not completed is ignored;
        // otherwise every track is cleared so only the new animation plays.
        if (skeletonAnimation.AnimationName == animName && skeletonAnimation.AnimationState.GetCurrent(0).IsComplete == false)
        {
            return;
        }
        skeletonAnimation.AnimationState.ClearTracks();
        TrackEntry track = skeletonAnimation.AnimationState.SetAnimation(0, animName, bLoop);
        if (onCompleteCallBack != null)
        {
            track.Complete += onCompleteCallBack;
        }
    }


}
