/*
 * Replaces the group's head with a wave object that moves right at a fixed speed and arcs upward
 * on each tap, while the zombies are dragged along just behind it. Setup spawns the wave and
 * starts its sound, and ProcessJump restarts the arc on a tap. OnGameStep moves the wave each
 * step, and ChopX pulls the zombies toward it and reports its x. Clear hides the wave before the
 * base clears the zombies.
 */
using UnityEngine;

public class TsunamiController : ZombieController {
    private TsunamiObject m_tsunamiObject;
    private float m_beginJumpY;
    private float m_jumpTime;
    
    private float m_speedMapX;
    
	void Start () {
		
	}

    override public void Setup(int initZombieCount, Vector2 initMapPos) {
        base.Setup(initZombieCount, initMapPos);

        if(!MusicManager.instance.tsunamiSound.isPlaying) {
              MusicManager.instance.tsunamiSound.Play();
        }

        m_tsunamiObject = Gameplay.Instance.SpawnGameObject<TsunamiObject>();
        m_tsunamiObject.SetMapPos(initMapPos);

        // The speed is 0.8 times the move speed, raised by half at Tsunami bonus level 3 or more,
        // then capped at 7.6. Move speed 5 gives 4, or 6 at level 3, while move speed 8 at level 3
        // gives 9.6, which is clamped to 7.6.
        m_speedMapX = 0.8f * Gameplay.Instance.GetCurrenMoveXSpeed();
        if(Gameplay.Instance.GetBonusLevel(BonusType.Tsunami) >= 3) {
            m_speedMapX *= 1.5f;
        }

        m_speedMapX = Mathf.Min(m_speedMapX, 7.6f);
        m_tsunamiObject.rigidbody2D.velocity = new Vector2(m_speedMapX * Gameplay.Instance.GameUnitScaled, 0);

            
        MusicManager.instance.PlaySound (MusicManager.instance.tsunamiSound);

        m_beginJumpY = 0;
        m_jumpTime = 0;
    }

    override public void Clear() {
        if(m_tsunamiObject != null) {
            MusicManager.instance.StopSound (MusicManager.instance.tsunamiSound);
            m_tsunamiObject.gameObject.SetActive(false);
            m_tsunamiObject = null;
        }
        base.Clear();
    }

    override public BasePlayerObject  GetHeadZombie() {
        return m_tsunamiObject;
    }

    override public void ProcessJump(int dtTimeStep) {
        if(m_pendingTap){
            // Anchored pixels and map units differ by a factor of 120, so the arc restarts from
            // the wave's current height.
            m_beginJumpY = m_tsunamiObject.rectTransform.anchoredPosition.y / 120;
            
            m_jumpTime = 0;
            m_pendingTap = false;

            m_tsunamiObject.DoScaleUp();

            Debug.Log("JUMP TSUNAMI");
            SFXManager.instance.PlaySound(TypeSound.Tsunami_Tap);
        }
    }

    override public void OnGameStep(float dtTime) {
        if(m_tsunamiObject == null) {
            return;
        }

        
        m_jumpTime += dtTime;
        float t = m_jumpTime;
        
        float timeJump = 0.5f; // When jump, the tsunami will reach to max height after 0.5f and fall down.
        float range = timeJump * 2;
        
        // With range 1 the height is begin + 0.25 - (t - 0.5)^2. It peaks 0.25 higher at t = 0.5,
        // is back at the start at t = 1, keeps falling and is clamped to 0..3. Time runs on
        // without taps, so the wave settles at 0.
        float newHeight = m_beginJumpY + range * (0.25f - (t/ range - 0.5f)*(t/range - 0.5f)) ;	
        if(newHeight < 0) {
            newHeight = 0;
        }
        else if(newHeight > 3) {
            newHeight = 3;
        }

        Vector2 mapPos = m_tsunamiObject.mapPos * 120;
        // The wave advances m_speedMapX map units per second, since the factor 120 cancels out.
        // Its velocity is cleared because the position is set directly.
        mapPos.x += dtTime * 120 * m_speedMapX;


        m_tsunamiObject.rigidbody2D.velocity = Vector2.zero;
        mapPos.y = newHeight * 120;
        m_tsunamiObject.SetMapPos(mapPos / 120);
    }

    override public float ChopX(float dtTime) {
        float maxChop = m_speedMapX * 1.2f * Gameplay.Instance.GameUnitScaled;

        Vector2 tsunamiPos = m_tsunamiObject.rectTransform.anchoredPosition;
        float chopX = tsunamiPos.x / 120;

        for(int i = 0; i < m_zombies.Length; i++) {
            if(m_zombies[i] == null) {
                continue;
            }

            m_zombies[i].rigidbody2D.velocity = Vector2.zero;
            m_zombies[i].rigidbody2D.gravityScale = 0;

            // Zombie i aims 1.2 pixels per slot index behind the wave. It moves at most 1.25 times
            // the wave's per-step distance, with gravity switched off.
            float targetX = tsunamiPos.x - i * 0.01f * 120;
            Vector2 curPos = m_zombies[i].rectTransform.anchoredPosition; 
            Vector2 nextPos = Vector2.MoveTowards(curPos, new Vector2(targetX, tsunamiPos.y), dtTime * 120 * m_speedMapX * 1.25f);

            m_zombies[i].SetMapPos(nextPos / 120);
        }

        

        // The reported value is the wave's x in map units.
        return chopX;
    }
}
