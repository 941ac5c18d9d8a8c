/*
 * A collectible diamond that scrolls with the map and switches itself off once its map x drops
 * below -8. It pays out when an object tagged Player or Tsunami touches it, or when AbsorbByPlayer
 * is called. Either way it grants diamonds through Gameplay and spawns an effect. It then tweens
 * itself away and shows floating text bubbles drawn from CFX_SpawnSystem. HasGone is the shared
 * latch that prevents a second payout and stops map movement once collected. When
 * Gameplay.SignalGroup reports that groupId is complete, an extra perfect-coin bonus is paid and a
 * perfect bubble is shown.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Simple_Utility_Template;

public class DiamondObject : BaseObject
{
    /// <summary>
    /// Template handed to CFX_SpawnSystem.GetNextObject in ShowPlusOneBubleText; the returned
    /// instance is repositioned and tweened on every collection.
    /// </summary>
    public GameObject bubleText;
	public GameObject perfectText;

    /// <summary>
    /// Key forwarded to Gameplay.GainDiamon and Gameplay.SignalGroup for the base payout; the
    /// perfect bonus in this class passes -1 instead.
    /// </summary>
    int m_groupId = 0;
    /// <summary>
    /// Set on the first collection by either path and never cleared here afterwards. Start runs
    /// only once per component, so an object reactivated after collection keeps this true until
    /// something assigns HasGone.
    /// </summary>
    bool m_hasGone = false;

	public int groupId{
        get { return m_groupId; }
        set { m_groupId = value;}
    }

	public bool HasGone {
		get { return m_hasGone;}
		set { m_hasGone = value;}
	}

    // Use this for initialization
    void Start()
    {		
		HasGone = false;
    }

	public void InitAnim (){
		
	}

    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);
        // Deactivated, not destroyed, once it scrolls past the left cutoff in map units.
        if(m_mapPos.x < -8 )
        {
			gameObject.SetActive(false);
        }
    }

	void OnTriggerEnter2D(Collider2D collision)
	{
		if(HasGone){
			return;
		}

        // Only these two tags collect. Anything else touching the diamond is ignored and leaves
        // HasGone false.
        if (collision.CompareTag("Player") || collision.CompareTag("Tsunami"))
		{
			if(!HasGone) {
				HasGone = true;	
                // The multiplier comes from the active boost or defaults to 1. With boost 2 and
                // GetExtraPerfectCoin returning 3, this diamond pays 2 and the perfect bonus pays
                // 6.
                int mul = 1;
                if (BoostControl.instance.currentBoost != null)
                {
                    mul = BoostControl.instance.currentBoost.boost;
                }
                else
                {
                    mul = 1;
                }

                Gameplay.Instance.GainDiamon(mul, groupId);
				Singleton_Template<AnimationFxManager>.Instance.CreateNewAnimationFx ("lightGold", transform.position);
				DoAnim(); 

				ShowPlusOneBubleText();

				// SignalGroup is asked only after this diamond's own payout, so it can judge the
				// group including this pickup.
				if(Gameplay.Instance.SignalGroup (groupId)) {
					int perfectCoin = Gameplay.Instance.GetExtraPerfectCoin();
					if(perfectCoin > 0){
						Gameplay.Instance.GainDiamon(perfectCoin * mul, -1);
					} 	
					ShowPerfectBubbleText();									

					QuestMgr.Instance.SignalAction("perfect_coin");
				}

                // Both tags reach this line, so the colliding object is expected to carry a
                // BasePlayerObject; its Type tags the statistic.
                BonusType type = collision.GetComponent<BasePlayerObject>().Type;
                Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_COLLECT_COIN, null, type);
            }
		}
	}

	void Update(){

		if (!Gameplay.Instance.IsPlaying) {
			return;
		}
	}

    /// <summary>
    /// Once collected, the tweens own the position, so scrolling updates are dropped instead of
    /// fighting DoAnim or the absorb move.
    /// </summary>
    public override void SetMapPos(Vector2 mapPos)
    {
		if (HasGone) {
			return;
		}

		base.SetMapPos (mapPos);
    }

	void DoAnim(){
		// The diamond drifts up-right by (123, 102) while scaling to 2x over 0.5 s. It then
		// shrinks back and returns to the start over 0.4 s, and is deactivated at the end. From
		// (0, 0) it visits (123, 102) and then returns to (0, 0).
		Vector2 curPos = rectTransform.anchoredPosition;

		Vector2 movingSide = new Vector2 (curPos.x +  123, curPos.y + 102);
		rectTransform.DOAnchorPos (movingSide, 0.5f).onComplete = () => 
		{ 
		};

		transform.DOScale (new Vector3 (2, 2, 2), 0.5f ).SetEase (Ease.InOutBack).onComplete = () => {
			transform.DOScale (new Vector3 (1, 1, 1), 0.4f);
			rectTransform.DOAnchorPos (curPos, 0.4f).onComplete = () => { 
				gameObject.SetActive (false);
			};
		};

	}

	/// <summary>
	/// A payout path triggered by the player rather than by collision. The multiplier is fixed at
	/// 1, no boost applies, and no collect statistic is recorded. The +1 bubble appears only when
	/// the closing tween finishes, 0.7 s later.
	/// </summary>
	public void AbsorbByPlayer(RectTransform playerTransform){
		if(HasGone) {
			return;
		}

		HasGone = true;
        Gameplay.Instance.GainDiamon(1, groupId);
        Singleton_Template<AnimationFxManager>.Instance.CreateNewAnimationFx("lightGold", transform.position);

		if(Gameplay.Instance.SignalGroup (groupId)) {
			int perfectCoin = Gameplay.Instance.GetExtraPerfectCoin();
			if(perfectCoin > 0){
				Gameplay.Instance.GainDiamon(perfectCoin, -1);
			}			
			ShowPerfectBubbleText();
				
			QuestMgr.Instance.SignalAction("perfect_coin");
		}

		Vector2 curPos = rectTransform.anchoredPosition;
		Vector2 destPos = playerTransform.anchoredPosition;

		Vector3 destPosMap = playerTransform.transform.position;
	    // The target is the player's world position as captured now, so later player movement does
	    // not retarget the tween.
	    transform.DOMove (destPosMap, 0.5f);

		transform.DOScale (new Vector3 (2, 2, 2), 0.5f ).SetEase (Ease.InOutBack).onComplete = () => {
			transform.DOScale (new Vector3 (1, 1, 1), 0.2f).onComplete = () => { 
				gameObject.SetActive (false);
				// The bubble is placed from this object's anchoredPosition at that moment, so it
				// starts where the diamond ended up.
				ShowPlusOneBubleText();
			};
		};

	}

	/// <summary>
	/// The bubble starts 100 below the diamond and flies (-240, +20) in 0.5 s while growing to
	/// 1.5x. It then moves (-120, -50) more while shrinking to 0.1 in 0.3 s, and switches off at
	/// the end. From a diamond at (500, 300) it goes (500, 200), then (260, 220), then (140, 170).
	/// </summary>
	void ShowPlusOneBubleText(){
        GameObject buble = CFX_SpawnSystem.GetNextObject(bubleText, true);
        RectTransform bubbleTransform = buble.GetComponent<RectTransform>();
        Vector2 curPos = rectTransform.anchoredPosition;        
        curPos.y -= 100;

        // It is reparented to the diamond's parent so its anchoredPosition is in the same space as
        // curPos.
        buble.transform.parent = this.transform.parent;
        bubbleTransform.anchoredPosition =  curPos;
        // A recycled bubble ended its previous run scaled to 0.1, so the scale is reset before the
        // grow tween.
        buble.transform.localScale = new Vector3(1, 1, 1);

        SFXManager.instance.PlaySound(TypeSound.GainCoin);

        Vector2 flyPos = curPos;
        flyPos.x -= 240;
        flyPos.y += 20;

        
        // Passing true snaps the tweened position to whole units.
        bubbleTransform.DOAnchorPos(flyPos, 0.5f, true).onComplete = () =>
        {
            Vector2 flyPos2 = flyPos;
            flyPos2.x -= 120;
            flyPos2.y -= 50;

            
            bubbleTransform.DOAnchorPos(flyPos2, 0.5f, true).onComplete = () => {
                buble.gameObject.SetActive(false);
            };
            bubbleTransform.DOScale(0.1f, 0.3f);
        };
        

        bubbleTransform.DOScale(1.5f, 0.5f);
    }

    /// <summary>
    /// The text appears at the diamond's position, moves 60 right, then comes back 60 and drops 10.
    /// It ends 10 below where it started. No scale tween runs, so it stays at the reset scale of 1.
    /// </summary>
    void ShowPerfectBubbleText()
    {
        GameObject buble = CFX_SpawnSystem.GetNextObject(perfectText, true);
        RectTransform bubbleTransform = buble.GetComponent<RectTransform>();
        Vector2 curPos = rectTransform.anchoredPosition;

        buble.transform.parent = this.transform.parent;
        bubbleTransform.anchoredPosition = curPos;
        buble.transform.localScale = new Vector3(1, 1, 1);

        Vector2 flyPos = curPos;
        flyPos.x += 60;
        
        SFXManager.instance.PlaySound(TypeSound.GainCoinPerfect);

        bubbleTransform.DOAnchorPos(flyPos, 0.5f, true).onComplete = () =>
        {
            Vector2 flyPos2 = flyPos;
            flyPos2.x -= 60;
            flyPos2.y -= 10;
            
            bubbleTransform.DOAnchorPos(flyPos2, 0.5f, true).onComplete = () => {
                buble.gameObject.SetActive(false);
            };
        };
    }

    public override void OnVisibleAnimation()
    {
       
    }
}
