/*
 * Plays one-shot visual effects taken from a reusable object pool, with either a Spine skeleton or
 * a Unity Animator. Each public Create method takes an object from CFX_SpawnSystem for its
 * prototype, gets the matching component and passes it to the PlayFx overload for that component
 * type. PlayFx places the object at the given world position under the Gameplay transform and
 * plays the named animation once. When the animation ends, PlayFx deactivates the object so the
 * pool can hand it out again.
 */
using UnityEngine;
using Spine.Unity;
using System;
using Simple_Utility_Template;

public class AnimationFxManager : Singleton_Template<AnimationFxManager>
{
    public GameObject skeletonFxPrototype;
    public GameObject animationFxPrototype;

    void Start()
    {
    }

    void PlayFx(SkeletonAnimation skeletonFx, string animName, Vector3 postion)
    {
        skeletonFx.skeleton.SetToSetupPose();
        skeletonFx.skeleton.SetToSetupPose();
        // The position is set before the parent because assigning transform.parent keeps the world
        // position, so the effect stays where it was placed.
        skeletonFx.transform.position = postion;
        skeletonFx.transform.parent = Gameplay.Instance.transform;
        skeletonFx.transform.localScale = Vector3.one;
        // The animation runs on track 0 without looping, so Complete fires once and the pooled
        // object is switched off at that point.
        skeletonFx.AnimationState.SetAnimation(0, animName, false).Complete += delegate (Spine.TrackEntry trackEntry)
        {
            skeletonFx.gameObject.SetActive(false);
        };
    }

    void PlayFx(Animator animator, string animName, Vector3 postion)
    {
        animator.transform.parent = Gameplay.Instance.transform;
        animator.transform.position = postion;
        animator.transform.localScale = Vector3.one;
        animator.Play(animName);
        // Play takes effect at the animator's next update; updating now makes the state read
        // below the new one.
        animator.Update(0);

        // The timer runs for the length of the state the animator is now in, so the object is
        // deactivated once one play of that clip has finished.
        LeanTween.delayedCall(animator.GetCurrentAnimatorStateInfo(0).length, (Action)(() =>
        {
            animator.gameObject.SetActive(false);
        }));
    }

    public void CreateNewSkeletonFx(string animName, Vector3 postion)
    {
        var fxObject = CFX_SpawnSystem.GetNextObject(skeletonFxPrototype, true);
        var skeletonFx = fxObject.GetComponent<SkeletonAnimation>();
        PlayFx(skeletonFx, animName, postion);
    }

    public void CreateNewAnimationFx(string anim, Vector3 position)
    {
        var fxObject = CFX_SpawnSystem.GetNextObject(animationFxPrototype, true);
        var animFx = fxObject.GetComponent<Animator>();
        PlayFx(animFx, anim, position);
    }
}
