/*
 * Defines the base behaviour for every player controller. Gameplay code calls SignalJump and
 * ReleaseJump to set and clear a pending tap flag, and subclasses read that flag in ProcessJump.
 * The defaults report no units, no forward offset and no head. Killing a unit by default only
 * deactivates it.
 */
using UnityEngine;

public class BaseController : MonoBehaviour {

	/// <summary>
	/// Reset by Setup so that a tap from before a restart is not carried over.
	/// </summary>
	protected bool m_pendingTap = false;
	// Use this for initialization
	void Start () {
	
	}

	public virtual void Setup(int initZombieCount, Vector2 initMapPos)
	{
		m_pendingTap = false;
	}

	public virtual void Clear() {}

	public void SignalJump()
	{
		m_pendingTap = true;
	}
	public void ReleaseJump()
	{
		if(m_pendingTap)
			m_pendingTap = false;
	}
	public virtual float ChopX(float dtTime) { return 0.0f; }

	public virtual int CountZombie() { return 0; }
	public virtual int GetZomForce(BasePlayerObject zom) { return CountZombie(); }
	public virtual void ProcessJump(int dtTimeStep) {}
	public virtual void SignalStuck(int stuckStep) {}
	public virtual void SignalGainZombie(Vector2 mapPos) {}
	/// <summary>
	/// Deactivates only the object passed in. Subclasses override this when they track units in
	/// arrays.
	/// </summary>
	public virtual void SignalKillZombie(BasePlayerObject zomObject)
	{
        zomObject.gameObject.SetActive(false);
    }

	public virtual BasePlayerObject GetHeadZombie() { return null; }
	public virtual void OnGameStep(float dtTime) {}
}
