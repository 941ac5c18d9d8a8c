// Stand-in for spine-unity (namespace Spine.Unity): SkeletonAnimation and SkeletonGraphic, advanced each frame by Host.OnFrame while enabled and active.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    // One skeleton and animation state per component, made on first use and kept outside it, so a copy gets its own.
    class SpineState
    {
        static readonly ConditionalWeakTable<Behaviour, SpineState> table = new ConditionalWeakTable<Behaviour, SpineState>();
        static readonly List<SpineState> all = new List<SpineState>();
        static SpineState() { Host.OnFrame += Tick; Host.OnReset += all.Clear; }

        readonly Behaviour owner;
        public readonly Skeleton skeleton = new Skeleton();
        public readonly AnimationState state = new AnimationState();
        SpineState(Behaviour owner) { this.owner = owner; }

        public static SpineState For(Behaviour owner)
        {
            if (!table.TryGetValue(owner, out var s)) { table.Add(owner, s = new SpineState(owner)); all.Add(s); }
            return s;
        }

        static void Tick(float dt)
        {
            all.RemoveAll(s => s.owner == null);
            foreach (var s in all.ToArray())
                if (s.owner != null && s.owner.isActiveAndEnabled) s.state.Update(Time.deltaTime);
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public Skeleton skeleton => SpineState.For(this).skeleton;
        public Skeleton Skeleton => skeleton;
        public AnimationState AnimationState => SpineState.For(this).state;
        // The name of the animation on track 0, or "" when the track is empty.
        public string AnimationName => AnimationState.GetCurrent(0)?.Animation.Name ?? "";
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public Skeleton Skeleton => SpineState.For(this).skeleton;
        public AnimationState AnimationState => SpineState.For(this).state;
    }
}
