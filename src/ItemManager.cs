/*
 * Drives one board piece's visuals and per-frame motion. It plays legacy Animation clips on the
 * "Item" child for clicks, drops, punches and explosion waves, and Spine tracks for bomb boxes,
 * magic bottles and cookie clowns. Board code hands a path to droping; Update then moves the piece
 * along it, switches tilt clips from its horizontal speed, and on landing plays a clip chosen by
 * fall height. hint and stopAnimaiton only set flags, which Update turns into hint movement, while
 * four- and five-match pieces run their own timed hints. Bomb boxes count their power down through
 * Spine events, and completion callbacks decide whether a box loops, explodes or is destroyed.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using Spine;
using System.Collections.Generic;
using DG.Tweening.Plugins;
using Animation = UnityEngine.Animation;

public class ItemManager : MonoBehaviour {

	public M_ItemType ItemType;
	public M_ItemAnimState AnimState;
	public M_ItemColor m_Color;
	public SpriteRenderer m_spriteRenderer;
	public Sprite[] m_sprites;
    private GameObject m_hint;
	private Transform m_transform;
	private Animation animation;
	private bool isClickStart;
	private bool isItemClicked;
	private bool isCollectSpecail;
	private bool isDrop;
	private bool isDroping;
	private bool isHintStart;
	private bool isHintStop;
	private bool isHinting;
	/// <summary>
	/// Previous and current local x, sampled each frame while isDrop is set. 10000 means "no sample
	/// yet"; DropingOrSlip(0) puts it back, so the next frame only records a sample.
	/// </summary>
	private float x0 = 10000, x1 = 10000;
	/// <summary>
	/// Counts AddMagic calls on a magic bottle; it stops rising after 3. The bottle cases of
	/// setSpecialAnim set it back to 0.
	/// </summary>
	private int magicPower = 0;
	/// <summary>
	/// Index of the path waypoint the piece is heading for while isDroping is set.
	/// </summary>
	private int index;
	/// <summary>
	/// Current tilt clip from DropingOrSlip: 0 straight, 1 left ("DropingL"), 2 right ("DropingR"),
	/// 3 "DropingS".
	/// </summary>
	private int DropState;
	private float speed;
	/// <summary>
	/// Local y when droping was called, used on landing to work out the fall height.
	/// </summary>
	private float localPosY;
	private Vector3[] paths;
	private Transform m_itemTransform;

    public Sprite m_ScorechedSprite;
	private TextMesh m_BombPower;
	private SkeletonAnimation m_ItemAnimation;
	//龙
	private GameObject m_DragonNest;
	private GameObject m_DragonEgg;
	private GameObject m_DragonBaby;
	private DragonManager m_DragonManager;
    //饼干小丑
    public Sprite[] m_newSprChange;

	public int X;
	public int Y;

	public int m_Power = 1;
	/// <summary>
	/// Two marker objects built lazily by CreateFourMatchItem and reused on later calls.
	/// </summary>
	private GameObject[] tag_fours = new GameObject[2];
	private bool isFiveDance = false;
    public bool isIcing = false;
    public bool m_batSprChange = false;

    [SerializeField]
    private Sprite m_sprite_Icing;

    [SerializeField]
    private Sprite m_tag_four_sprite;
    
    private bool isFirstHint = true;
    /// <summary>
    /// Countdown read by IsCookieClownReadyFly. droping sets the current step to 3, so the third
    /// check returns true; CookieClownFly sets it to 2, so the second check does.
    /// </summary>
    private int CookieClownFlyStep = 2, CookieClownCurrentStep = 3;

    /// <summary>
    /// When set, the next ChangeBombPower call only clears it and leaves the power alone.
    /// </summary>
    private bool isNewCreate = false;
    private Color ColorBomb_Danger = new Color(250 / 255f, 65 / 255f, 1 / 255f);
    private Color ColorBomb_Safe = new Color(92 / 255f, 54 / 255f, 4 / 255f);
    /// <summary>
    /// Set by BombClearance. After that, Spine events and the "xiangzi_1_TZ" completion no longer
    /// change the bomb.
    /// </summary>
    private bool isBeenClean = false;
    
    /// <summary>
    /// The power given to SetBombBox; reSetBombPower and resetPower restore it.
    /// </summary>
    private int origPower = 5;

    private static Dictionary<string, int> po;

    void Start () {
        m_transform = transform;
        m_itemTransform = m_transform.Find("Item");
		animation = m_itemTransform.GetComponent<Animation>();
		gameObject.tag = "Items";
		// Dragons need their nest, egg and baby children found before RefreshDragon can toggle
		// them. Cookie clowns hook completion so they return to their idle loop after flying.
		if(ItemType == M_ItemType.Dragon)
		{
			m_DragonBaby = m_itemTransform.Find("Dragon").gameObject;
			m_DragonManager = m_DragonBaby.GetComponent<DragonManager>();
			m_DragonNest = m_itemTransform.Find("DragonNest").gameObject;
			m_DragonEgg = m_itemTransform.Find("DragonEgg").gameObject;
			RefreshDragon();
		}
        else if(ItemType == M_ItemType.CookieClown)
        {
            m_ItemAnimation = transform.Find("Item").GetComponent<SkeletonAnimation>();
            m_ItemAnimation.state.Complete += State_Complete;
            
        }

		m_transform.localScale = Vector3.one;
		// Board column and row come from local position over UnitScale, offset by 4 so the board
		// centre maps to index 4; e.g. x = -2*UnitScale gives X = 2. The same offset is used
		// wherever a cell index is derived. A piece already dropping keeps the landing cell droping() set.
		if(isDroping) return;
		X = Mathf.RoundToInt(m_transform.localPosition.x / M_GamePlay.Instance.UnitScale) + 4;
		Y = Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale) + 4;
	}

    private void State_Complete(TrackEntry trackEntry)
    {
        // Matches on the entry's string form, which spine-unity gives as the animation name. Only
        // the end of "chufa", started by CookieClownFly, switches the clown to the looping "huxi".
        switch (trackEntry.ToString())
        {
            case "chufa":
                m_ItemAnimation.state.SetAnimation(0, "huxi", true);
                break;
        }
    }

    #region Update
    // Update is called once per frame
    float MoveHintTime = 2f,HintTime = 5f;
	void Update () {
		// Once ClickStart has played through (normalized time 1), the piece switches to the
		// looping ItemClicked clip.
		if(isClickStart && animation["ClickStart"].normalizedTime >= 1)
		{
			animation.Play("ItemClicked");
			animation.wrapMode = WrapMode.Loop;
			isItemClicked = true;
			isClickStart = false;
		}
		// Chooses the tilt from horizontal motion per frame. For example, x0 = 100 and x1 = 103
		// give a step of 3, which is more than 1 and positive, so the right-slip clip plays. When
		// the step falls back under 1, the straight clip returns.
		if(isDrop)
		{
			x0 = x1;
			x1 = m_transform.localPosition.x;
			// This returns from the whole Update, so on the first frame after a reset the hint
			// handling and path movement are skipped as well.
			if(x0 == 10000f) return;
			if(DropState == 0 && Mathf.Abs(x1 - x0)>1)
			{
				if(x1 - x0 > 0)
					DropingOrSlip(2);
				else
					DropingOrSlip(1);
			}
			else if(DropState != 0 && Mathf.Abs(x1 - x0)<1)
			{
				DropingOrSlip(0);
			}
		}

		// Converts the request flags from hint and stopAnimaiton into the isHinting state. The
		// stop also calls HintMoveEnd, but only if a hint was running.
		if(isHintStart && !isHinting)
		{
			isHintStart = false;
			isHinting = true;
		}
		if(isHintStop && isHinting)
		{
			isHintStop = false;
			isHinting = false;
			MoveEffectManager.Instance.HintMoveEnd(gameObject);
		}

		if(isDroping)
		{
			// The speed is read again every frame, so changing the game's drop speed affects
			// pieces already in flight.
			speed = M_GamePlay.Instance.getDropSpeed();
			// A waypoint counts as reached within 2 units above it. The index is clamped so the
			// last waypoint stays the target.
			if(m_transform.localPosition.y <= paths[index].y + 2)
			{
				index++;
				if(index >= paths.Length)
					index = paths.Length - 1;
			}
			// Moves toward the current waypoint along a unit direction at speed units per second.
			m_transform.localPosition += (paths[index] - m_transform.localPosition) / (paths[index] -m_transform.localPosition).magnitude * speed * Time.deltaTime;
			// Landing happens within 2 units of the last waypoint's y; the piece snaps onto it.
			// The height passed to DropItem is the fall in 160-unit steps. For example, a start at
			// y 480 landing at 0 gives 3, which plays "Drop3".
			if(m_transform.localPosition.y <= paths[paths.Length - 1].y + 2)
			{
				m_transform.localPosition = paths[paths.Length - 1];
				isDroping = false;
				resetRotation();
				DropItem(Mathf.RoundToInt( (localPosY - paths[paths.Length - 1].y) / 160f));
				// Special colours dropped with the collect flag go to SpecialCollect. Other
				// non-normal pieces enlarged past 1.4 scale ease back to 1 over 0.5 s.
				if(isCollectSpecail && (m_Color == M_ItemColor.Color_CookieDog || m_Color == M_ItemColor.Color_specail || m_Color == M_ItemColor.Color_CookieClown || m_Color == M_ItemColor.Color_specail_Pos1 || m_Color == M_ItemColor.Color_specail_Pos2 || m_Color == M_ItemColor.Color_specail_Pos3))
					MoveEffectManager.Instance.SpecialCollect(gameObject);
				else if (ItemType != M_ItemType.Normal)
                {
                    if (m_transform.localScale.x > 1.4f)
                        m_transform.DOScale(1, 0.5f).SetEase(Ease.InOutBack);
                }
			}
		}
		if(isHinting)
		{
            // The hint move runs only on frames where Common_Expand.isTimeLock returns false for
            // this instance's "_hint_Move" key, checked against MoveHintTime.
            if (Common_Expand.isTimeLock(GetInstanceID() + "_hint_Move", MoveHintTime))
                return;
            MoveEffectManager.Instance.hintItemMove(gameObject);

        }
		else if(ItemType == M_ItemType.FourMarch_Column || ItemType == M_ItemType.FourMarch_Row || ItemType == M_ItemType.CrossMarch)
		{
            // On the first frame, one isTimeLock call is made on this instance's "_hint" key
            // before the check below. This means the check is never the key's first call.
            if (isFirstHint)
            {
                isFirstHint = false;
                Common_Expand.isTimeLock(GetInstanceID() + "_hint", HintTime);
            }

            if (Common_Expand.isTimeLock(GetInstanceID() + "_hint", HintTime))
                return;
            // Hints only while the piece is at normal scale, not while it is being enlarged.
            if (m_transform.localScale.x == 1)
			{
				MoveEffectManager.Instance.hintMultyItem(gameObject);
            }
			
		}
		else if(ItemType == M_ItemType.FiveMarch)
		{
            if (isFirstHint)
            {
                isFirstHint = false;
                Common_Expand.isTimeLock(GetInstanceID() + "_hint", HintTime);
            }

            if (Common_Expand.isTimeLock(GetInstanceID() + "_hint", HintTime))
                return;
            if (m_transform.localScale.x == 1)
			{
				// If the five-match effect's Hint returns false, the wait drops to 2 s and the
				// lock is reset. Otherwise the next hint waits 10 s.
				if(!m_itemTransform.GetComponent<MultyExPlosionEffect_5>().Hint())
                {
                    HintTime = 2;
                    Common_Expand.ResetTimeLock(GetInstanceID() + "_hint");
                }
                else
                    HintTime = 10;
                
            }
		}
    }
    #endregion
	#region Drop
	/// <summary>
	/// Starts a path drop. The last path point fixes the landing cell straight away: a destination
	/// at (UnitScale, 0) gives X = 5, Y = 4. The cookie-clown countdown is also restarted.
	/// </summary>
	public void droping(Vector3[] Path,bool isSpecail)
	{

		Vector3 desPos = Path[Path.Length-1];
		X = Mathf.RoundToInt(desPos.x / M_GamePlay.Instance.UnitScale) + 4;
		Y = Mathf.RoundToInt(desPos.y / M_GamePlay.Instance.UnitScale) + 4;
		CookieClownCurrentStep = CookieClownFlyStep + 1;
		localPosY = transform.localPosition.y;

		// A destination that is not below the start is only logged; the drop still goes ahead.
		if(localPosY <= desPos.y)
		{
			Debug.Log("错误掉落：" + localPosY +"->"+ desPos+"  "+ isDroping);
		}
		isCollectSpecail = isSpecail;
		paths = new Vector3[Path.Length];
		paths = Path;
		index = 0;
		isDroping = true;
		isDrop = true;
		DropingOrSlip(0);
		
	}
	#endregion
	#region Hint
	public void hint()
	{
		// Only ordinary coloured pieces and dragons take hints, click feedback and the hint stop;
		// every type ordered at or after Specail, other than Dragon, is ignored.
		if(ItemType >= M_ItemType.Specail && ItemType != M_ItemType.Dragon) return;
		isHintStart = true;
		isHintStop = false;
	}
    
    #region StartPunch With Effect
    /// <summary>
    /// Coroutine that waits a random 0–0.3 s, then spawns a pooled effect that follows this piece.
    /// It loops the named Spine clip at a slightly randomised speed and hides the piece's own
    /// sprite.
    /// </summary>
    IEnumerator startAnimation(string m_animName)
    {
        yield return new WaitForSeconds(Random.Range(0f,0.3f));
        m_hint = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, Vector2.zero, Quaternion.identity).gameObject;
        PoolMaster.GetInstance().SetFollowTarget(m_hint.transform, m_transform);
        m_hint.transform.localPosition = new Vector3(0,5,-0.5f);
        m_hint.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animName, true);
        m_hint.GetComponent<SkeletonAnimation>().timeScale = Random.Range(0.98f,1.02f);
        m_itemTransform.GetComponent<SpriteRenderer>().enabled = false;
    }
    #endregion
    public void HenDestroy()
    {
        animation.CrossFade("HenDestroyItem",0.1f);
        animation.wrapMode = WrapMode.Once;
    }

	/// <summary>
	/// Only sets isHintStop; Update ends the hint movement on its next frame.
	/// </summary>
	public void stopAnimaiton()
	{
		if(ItemType >= M_ItemType.Specail && ItemType != M_ItemType.Dragon) return;
		  isHintStop = true;
	}
	#endregion
	#region Item Effect
	/// <summary>
	/// Looks up the floor square under the piece's current position, using the same +4 cell offset,
	/// and returns its CanMove flag.
	/// </summary>
	public bool CanItemMove()
	{
		float a = M_GamePlay.Instance.UnitScale;

		SquareManager square = M_GamePlay.Instance.FloorPool[Mathf.RoundToInt(m_transform.localPosition.x / a) + 4,Mathf.RoundToInt(m_transform.localPosition.y / a) + 4];
		return square.CanMove;
	}
	/// <summary>
	/// Sets isClickStart so that Update moves on to the looping ItemClicked clip once ClickStart
	/// finishes.
	/// </summary>
	public void ClickedStart()
	{
		if(ItemType >= M_ItemType.Specail && ItemType != M_ItemType.Dragon) return;
		animation.CrossFade("ClickStart",0.1f);
		animation.wrapMode = WrapMode.Once;
		isClickStart = true;
	}
	public void ClickedEnd()
	{
		if(ItemType >= M_ItemType.Specail && ItemType != M_ItemType.Dragon) return;
		animation.Stop();
		animation.CrossFade("ClickEnd",0.1f);
		animation.wrapMode = WrapMode.Once;
	}
	/// <summary>
	/// Heights 1 to 9 pick "Drop1" to "Drop9". Zero, negative or larger heights are logged and fall
	/// back to "Drop1". The clip plays at 2.5× speed, and the sorting layer follows the landing
	/// row.
	/// </summary>
	public void DropItem(int Height)
	{
		isDrop = false;
		resetRotation();
		resetScale();
		string animName = "Drop";
		if(Height > 0 && Height < 10)
			animName += Height;
		else
		{
			Debug.Log("drop height out of range! ->" + Height);
			animName = "Drop1";
		}
		animation.CrossFade(animName, 0.1f);
		animation[animName].wrapMode = WrapMode.Once;
		animation[animName].normalizedSpeed = 2.5f;
		M_Functions.SetItemLayer(gameObject, Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale + 4));
	}
	public void NewItemDrop()
	{
		isDrop = false;
		resetRotation();
		animation.CrossFade("NewItemDrop", 0.1f);
		animation["NewItemDrop"].normalizedSpeed = 4f;
		animation.wrapMode = WrapMode.Once;
		M_Functions.SetItemLayer(gameObject, Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale + 4));
	}
    #region Punches
    public void Punch(int n)
	{

		isDrop = false;
		resetRotation();
		animation.CrossFade("Punch1", 0.1f);

		animation.wrapMode = WrapMode.Once;
		
	}
	public void PunchDropNew()
	{
		isDrop = false;
		resetRotation();
		animation.CrossFade("Punch3", 0.1f);
		animation.wrapMode = WrapMode.Once;
        
	}
	#endregion
	/// <summary>
	/// n = 0 plays "ExplosionWave3", n = 1 plays "ExplosionWave2", and any other value plays
	/// "ExplosionWave1". Stones do not react.
	/// </summary>
	public void explosionWave(int n)
	{
		if(ItemType == M_ItemType.Stone) return;
		string animName = "ExplosionWave1";
		switch(n)
		{
			case 0:
				animName = "ExplosionWave3";
				break;
			case 1:
				animName = "ExplosionWave2";
				break;
			default:
				break;
		}
		isDrop = false;
		resetRotation();
		if(animation != null)
		{
			animation.CrossFade(animName, 0.1f);
			animation.wrapMode = WrapMode.Once;
		}

	}
	public void DropingStart()
	{
		isDrop = true;
		DropingOrSlip(0);
	}
	/// <summary>
	/// Fetches the Animation again and loops the dance at a random speed between 4.5 and 5.5.
	/// </summary>
	public void StartFiveMarchDance()
	{
		isFiveDance = true;
		animation = transform.Find("Item").GetComponent<Animation>();
		try
		{
			animation.CrossFade("FiveMarchDance", 0.1f);
			animation.wrapMode = WrapMode.Loop;
			animation["FiveMarchDance"].normalizedSpeed = 5f * Random.Range(0.9f, 1.1f);	
		}
		catch(UnityException e){}
		
	}
	/// <summary>
	/// Returns to ItemIdle and removes the "FiveEffect" and "Lighting(Clone)" children. If a child
	/// is absent, Find returns null and the member access throws, which the empty catch absorbs.
	/// </summary>
	public void StopFiveMarchDance()
	{
		animation = transform.Find("Item").GetComponent<Animation>();
		animation.CrossFade("ItemIdle", 0.1f);
		animation.wrapMode = WrapMode.Once;
		try
		{
			if(m_transform.Find("FiveEffect").gameObject != null)
				Destroy(m_transform.Find("FiveEffect").gameObject);
		}
		catch
		{

		}
		try{
			Destroy(m_transform.Find("Lighting(Clone)").gameObject);
		}
		catch{}
	}
	public void StartFiveMarchPunch(bool isLocked)
	{
		animation = transform.Find("Item").GetComponent<Animation>();
		try
		{
			if(isLocked)
				animation.CrossFade("Punch_5March_NoMove", 0.1f);
			else
				animation.CrossFade("Punch_5March", 0.1f);
			animation.wrapMode = WrapMode.Once;	
		}
		catch(UnityException e){}
	}
	public void DropingStart(int n)
	{
		isDrop = true;
		DropingOrSlip(n);
	}
	/// <summary>
	/// Codes 1, 2 and 3 add L, R or S to "Droping". Any other code keeps the plain clip and puts
	/// back the x1 sentinel, so tilt detection starts again from a fresh sample.
	/// </summary>
	private void DropingOrSlip(int n)
	{
		//左1右2
		DropState = n;
		animation = transform.Find("Item").GetComponent<Animation>();
		string animName = "Droping";
		switch(n)
		{
			case 1:
				animName +="L";
				break;
			case 2:
				animName +="R";
				break;
			case 3:
				animName +="S";
				break;
			default:
				x1 = 10000;
				break;
		}
		// ItemIdle is played first so the crossfade starts from a neutral pose.
		animation.Play("ItemIdle");
		animation.CrossFade(animName, 0.1f);
		animation.wrapMode = WrapMode.Loop;
	}
	public void DropingEnd()
	{
		isDrop = false;
		resetRotation();
		NewItemDrop();
	}
    #region Reset
	private void resetScale()
	{
		m_itemTransform.localScale = Vector3.one;
	}
	private void resetRotation()
	{
		try
		{
			// Tweens the inner item's rotation back to identity over 0.12 s.
			m_itemTransform.DOLocalRotateQuaternion(Quaternion.identity , 0.12f);
		}
		catch
		{
			
		}
	}
    #endregion
    #endregion
    
	public void setSquareMarch()
	{
		// Uses the base sprite from the colour's BatSprCfg and draws it at sorting order 101.
		BatSprCfg cfg = Vals.Inst.getBatSprCfg(m_Color);
		m_spriteRenderer.sprite = cfg._sprBase;
		m_spriteRenderer.sortingOrder = 101;

	}

	public void setSprite()
	{
		int i = 0;
		// Colours B, G, O, R, V, Y and Bless map to sprite indices 0–6. Any other colour uses
		// index 0.
		switch(m_Color)	{
			case M_ItemColor.Color_B : i = 0; break;
			case M_ItemColor.Color_G : i = 1; break;
			case M_ItemColor.Color_O : i = 2; break;
			case M_ItemColor.Color_R : i = 3; break;
			case M_ItemColor.Color_V : i = 4; break;
			case M_ItemColor.Color_Y : i = 5; break;
			case M_ItemColor.Color_Bless: i= 6; break;
			default: break;
		}
		m_spriteRenderer.sprite = m_sprites[i];
	}

	
	/// <summary>
	/// For bomb boxes, the new power is stored without any lower bound and shown as text. Reaching
	/// exactly 3 turns the text to the danger colour at full scale. For other pieces, power never
	/// drops below 1; for example, 1 plus −1 gives 1. The value is then passed to a "Corner(Clone)"
	/// child if one exists.
	/// </summary>
	public void tryChangePower(int n)
	{
		int m = m_Power + n;
		if(ItemType == M_ItemType.BombBox)
		{
			if(m_BombPower == null)
				m_BombPower = transform.Find("Power").Find("Text").GetComponent<TextMesh>();
            m_Power = m;
			m_BombPower.text = m_Power.ToString();
			if(m_Power == 3)
			{
				m_BombPower.color = ColorBomb_Danger;
                m_BombPower.transform.localScale = Vector2.one;
            }
			return;
		}
		if(m <= 1)
			m = 1;
		m_Power = m;
        try
		{
			if(m_transform.Find("Item").Find("Corner(Clone)") != null)
				m_transform.Find("Item").Find("Corner(Clone)").GetComponent<CornerManager>().changePower(m);
		}
		catch
		{
			
		}
	}

    /// <summary>
    /// Caps the power at 1 and passes it to the corner child. Powers already at or below 1 are left
    /// as they are.
    /// </summary>
    public void TryCleanPower()
    {
        if (m_Power > 1)
            m_Power = 1;
        try
        {
            if (m_transform.Find("Item").Find("Corner(Clone)") != null)
                m_transform.Find("Item").Find("Corner(Clone)").GetComponent<CornerManager>().changePower(m_Power);
        }
        catch
        { }
    }

	public void tryGrow()
	{
		tryChangePower(1);
	}

	public void setSpecialAnim(M_SpecialAnim m_anim)
	{
		string anim = null;
        bool loop = true;

		// Bottle cases also set the bottle's colour and reset magicPower. Box and pumpkin keep
		// their colour.
		switch (m_anim)
		{
            case M_SpecialAnim.Box:
                anim = "hezi_2_XH";
                break;
            case M_SpecialAnim.Pumpking:
                anim = "nangua_xunhuan";
                break;
            case M_SpecialAnim.PCItem_B:
                anim = "pingzi_xunhuan_lan";
                m_Color = M_ItemColor.Color_B;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_G:
                anim = "pingzi_XH_lv";
                m_Color = M_ItemColor.Color_G;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_O:
                anim = "pingzi_xunhuan_cheng";
                m_Color = M_ItemColor.Color_O;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_R:
                anim = "pingzi_xunhuan_hong";
                m_Color = M_ItemColor.Color_R;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_V:
                anim = "pingzi_xunhuan_lv2";
                m_Color = M_ItemColor.Color_V;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_Y:
                anim = "pingzi_xunhuan_huang";
                m_Color = M_ItemColor.Color_Y;
                magicPower = 0;
                break;
            default:
                break;

        }
          m_ItemAnimation = transform.Find("Item").GetComponent<SkeletonAnimation>();
          m_ItemAnimation.state.SetAnimation(0, anim, loop);
          m_ItemAnimation.state.Complete += state_End;
          m_ItemAnimation.state.Event += state_Event;
	}
    #region 禁变色糖果蛋糕,曲奇饼干牧场

    /// <summary>
    /// The colour changes even when no scorched sprite or renderer is set.
    /// </summary>
    public void BeScoreched()
    {
        m_Color = M_ItemColor.Color_specail_Scoreched;
        if (m_ScorechedSprite != null && m_spriteRenderer != null)
        {
            m_spriteRenderer.sprite = m_ScorechedSprite;
        }
    }
	/// <summary>
	/// Only bomb boxes respond. This stores the starting power, shrinks the text to 0.8 for powers
	/// above 1, hooks the Spine callbacks and randomises playback speed between 0.95 and 1.05.
	/// </summary>
	public void SetBombBox(int n, bool isNew = false)
	{
        if(ItemType == M_ItemType.BombBox)
        {
			isNewCreate = isNew;
			m_BombPower = transform.Find("Power").Find("Text").GetComponent<TextMesh>();
             m_Power = n;
            if(m_Power > 1)
                m_BombPower.transform.localScale = Vector2.one *0.8f;
			origPower = n;
			m_BombPower.text = m_Power.ToString();
			transform.Find("Power").Find("Text").GetComponent<MeshRenderer>().sortingOrder = 100;
			m_ItemAnimation = transform.Find("Item").GetComponent<SkeletonAnimation>();
			m_ItemAnimation.state.End += state_End;
			m_ItemAnimation.state.Complete += state_End;
			
			m_ItemAnimation.state.Event += state_Event;

			m_ItemAnimation.state.TimeScale = Random.Range(0.95f, 1.05f);
		}
	}
   

	void state_Event(TrackEntry trackEntry, Spine.Event e)
	{
		if(isBeenClean)
		{
			return;
		}
		// The "shuzi" event lowers the bomb's power by one. The "UI" event stops bombing and marks
		// the level as over.
		switch (e.ToString())
		{
			case "shuzi":
				tryChangePower(-1);
				break;

			case "UI":
			M_GamePlay.Instance.isBombing = false;
			LevelManager.Instance.isGameOver = true;
			break;
		default:
			break;
		}
	}
	void state_End(TrackEntry trackEntry)
	{


		// Dispatches on the name of the animation that ended or completed.
		switch (trackEntry.ToString())
		{
			// The countdown clip ends here. Power at or below 0 starts the explosion clip on top
			// of other pieces. Power 1 loops "xiangzi_2_XH", and higher power loops
			// "xiangzi_1_XH". For example, power 2 with one "shuzi" event ends at 1, which gives
			// "xiangzi_2_XH".
			case "xiangzi_1_TZ":
				if(isBeenClean)
				{
					break;
				}
			if(m_Power <= 0)
			{
				m_itemTransform.GetComponent<MeshRenderer>().sortingOrder = 300;
				m_ItemAnimation.state.SetAnimation(0, "xiangzi_BZ_RC", false);
				m_BombPower.text = string.Empty;
			}
			else if(m_Power == 1)
				m_ItemAnimation.state.SetAnimation(0, "xiangzi_2_XH", true);
			else
				m_ItemAnimation.state.SetAnimation(0, "xiangzi_1_XH", true);
			break;

			case "xiangzi_TC":
			Destroy(gameObject);
			break;

			case "xiangzi_BZ_RC":
			// While IfIsDeadBombing is true, the exploded bomb is destroyed. Otherwise it keeps
			// looping its exploded state.
			if(M_GamePlay.Instance.IfIsDeadBombing())
			{
				Destroy(gameObject);
			}
			else
			{
				m_ItemAnimation.state.SetAnimation(0, "xiangzi_BZ_XH", true);
				m_BombPower.text = string.Empty;
			}
			break;

			case "xiangzi_BZ_TC":
			Destroy(gameObject);
			break;
			
			//魔法瓶
			case "pingzi_XH_lv_TZ":
			// Each bottle stage advances to the next loop only if no further AddMagic has arrived
			// in the meantime. The third stage destroys the bottle.
			if(magicPower > 1)
				return;
			m_ItemAnimation.state.SetAnimation(0, "pingzi_XH_lv2", true);
			break;

			case "pingzi_XH_lv2_TZ":
			if(magicPower > 2)
				return;
			m_ItemAnimation.state.SetAnimation(0, "pingzi_XH_lv3", true);
			break;

			case "pingzi_XH_lv3_TZ":
			Destroy(gameObject);
			break;
			default:
			break;
		}
		
	}

	public void reSetBombPower()
	{
		m_Power = origPower;
		m_BombPower.text = m_Power.ToString();
        if (m_Power > 1)
            m_BombPower.transform.localScale = Vector2.one * 0.8f;
    }

    /// <summary>
    /// Power above 1 starts the delayed countdown clip. Power 1 or less makes the bomb explode at
    /// once: it is removed from the level's bomb count and retagged "Item_Bomb".
    /// </summary>
    public void ChangeBombPower()
	{
		if(isNewCreate)
		{
			isNewCreate = false;
			return;
		}
		if(m_Power > 1)
		{
			StartCoroutine(_ChangeBombPower());
		}
		else
		{
			  LevelManager.Instance.BombsInLevel --;
			M_GamePlay.Instance.isBombing = true;
			m_itemTransform.GetComponent<MeshRenderer>().sortingOrder = 300;
			m_ItemAnimation.state.SetAnimation(0, "xiangzi_BZ_RC", false);
			m_BombPower.text = string.Empty;
			gameObject.tag = "Item_Bomb";
		}
	}
	IEnumerator _ChangeBombPower()
	{
		yield return new WaitForSeconds(Random.Range(0f, 0.25f));
		m_ItemAnimation.state.SetAnimation(0, "xiangzi_1_TZ", false);
		// The sound plays only at power 4 or below, and only when Common_Expand.isTimeLock returns
		// false for the shared "BombPowerChange" key.
		if(m_Power <= 4 && !Common_Expand.isTimeLock("BombPowerChange", 1f))
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.BombPowerChange);
	}

	/// <summary>
	/// Removes the bomb from the level count, records a bomb collection and plays the exit clip.
	/// That clip's completion destroys the object.
	/// </summary>
	public void BombClearance()
	{
		  LevelManager.Instance.BombsInLevel -= 1;
		isBeenClean = true;
		SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Bomb, 1);
		m_ItemAnimation.state.SetAnimation(0, "xiangzi_TC", false);
		m_BombPower.text = string.Empty;
	}

	
	public void CleanBombFrog()
	{
		m_ItemAnimation.state.SetAnimation(0, "xiangzi_BZ_TC", false);
	}

	/// <summary>
	/// Restores the safe text colour and raises power back to its original value if it has fallen.
	/// A power above the original is left as it is.
	/// </summary>
	public void resetPower()
	{
		m_BombPower.color = ColorBomb_Safe;
		if(m_Power<origPower)
		{
			m_Power = origPower;
			m_BombPower.text = m_Power.ToString();
		}
        if (m_Power > 1)
            m_BombPower.transform.localScale = Vector2.one * 0.8f;
    }
	#endregion
	#region Magic Bottle
	public void SetMagicBottle()
	{
		m_ItemAnimation = transform.Find("Item").GetComponent<SkeletonAnimation>();
		m_ItemAnimation.state.End += state_End;
		m_ItemAnimation.state.Complete += state_End;
		m_ItemAnimation.state.Event += state_Event;
		m_ItemAnimation.state.TimeScale = Random.Range(0.95f, 1.05f);

	}
	/// <summary>
	/// Each call raises magicPower, stopping after 3, and ends any five-match dance first. Only
	/// green bottles play a clip: the first call plays "pingzi_XH_lv_TZ", the second
	/// "pingzi_XH_lv2_TZ" and the third "pingzi_XH_lv3_TZ". The third also lifts the bottle 500
	/// sorting orders and triggers magicBottleClean.
	/// </summary>
	public void AddMagic()
	{
		if(magicPower > 2)
			return;
		if(isFiveDance)
		{
			StopFiveMarchDance();
		}
		magicPower ++;

		//Animation
		
		string animation = string.Empty;
		switch(m_Color)
		{
			case M_ItemColor.Color_G:
			animation = "pingzi_XH_lv";
			break;
			default:
			break;
		}

		if(animation != string.Empty && magicPower <4 )
		{
			animation = animation + (magicPower > 1 ? magicPower.ToString() : string.Empty) + "_TZ";
			m_ItemAnimation.state.SetAnimation(0, animation, false);
			if(magicPower > 2)
			{
				MeshRenderer mr = m_itemTransform.GetComponent<MeshRenderer>();
				mr.sortingOrder = mr.sortingOrder + 500;
                M_GamePlay.Instance.magicBottleClean();
			}
		}
	}
	/// <summary>
	/// Reports full from two charges, one before AddMagic stops counting.
	/// </summary>
	public bool isMagicFull()
	{
		if(magicPower >= 2)
			return true;
		return false;
	}
	#endregion
	
	/// <summary>
	/// Each call uses up one step. It returns true once the count falls below 1.
	/// </summary>
	public bool IsCookieClownReadyFly()
	{
		CookieClownCurrentStep -=1;
		if(CookieClownCurrentStep < 1)
			return true;
		return false;
	}
	public void waitFlying(bool isLastState = false)
	{
		// Types after Specail join the fly list only when called as the last state.
		if(!isLastState && ItemType > M_ItemType.Specail)
		{
			return;
		}

		if(!M_GamePlay.Instance.flyItems.Contains(gameObject))
			M_GamePlay.Instance.flyItems.Add(gameObject);

	}
	/// <summary>
	/// A piece leaving the fly list sets the game-over wait to 0.3 s.
	/// </summary>
	void OnDestroy()
	{
		if(M_GamePlay.Instance.flyItems.Contains(gameObject))
		{
			M_GamePlay.Instance.gameoverWaitTime = .3f;
			M_GamePlay.Instance.flyItems.Remove(gameObject);
		}
	}

	/// <summary>
	/// Only normal pieces take a custom sorting order; ResetItemLayer puts it back to 100.
	/// </summary>
	public void SetItemLayer(int new_sortingOrder)
	{
		if(ItemType != M_ItemType.Normal) return;
		m_itemTransform.GetComponent<Renderer>().sortingOrder = new_sortingOrder;
	}
	public void ResetItemLayer()
	{
		if(ItemType != M_ItemType.Normal) return;
		m_itemTransform.GetComponent<Renderer>().sortingOrder = 100;
	}
	
	/// <summary>
	/// Dragon1 shows the egg in its nest, Dragon2 shows the egg alone, and Dragon3 shows the
	/// hatched baby.
	/// </summary>
	public void RefreshDragon()
	{
		if(ItemType == M_ItemType.Dragon)
		{
			switch(m_Color)
			{
				case M_ItemColor.Color_Dragon1:
				m_DragonEgg.SetActive(true);
				m_DragonBaby.SetActive(false);
				m_DragonNest.SetActive(true);
				break;
				case M_ItemColor.Color_Dragon2:
				m_DragonEgg.SetActive(true);
				m_DragonBaby.SetActive(false);
				m_DragonNest.SetActive(false);
				break;
				case M_ItemColor.Color_Dragon3:
				m_DragonEgg.SetActive(false);
				m_DragonBaby.SetActive(true);
				m_DragonNest.SetActive(false);
				break;
				default:
				break;
			}
		}
	}
	/// <summary>
	/// Advances Dragon1 to Dragon2 to Dragon3, cracking the egg each time. A Dragon3 is collected
	/// instead. The sorting layer is updated for any piece type.
	/// </summary>
	public void DragonLevelUp()
	{
		if(ItemType == M_ItemType.Dragon)
		{
			switch(m_Color)
			{
				case M_ItemColor.Color_Dragon1:
				m_Color = M_ItemColor.Color_Dragon2;
				m_DragonManager.EggBreak(m_DragonBaby.transform.position);
				LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg1);
				RefreshDragon();
				break;
				case M_ItemColor.Color_Dragon2:
				m_Color = M_ItemColor.Color_Dragon3;
				m_DragonManager.EggBreak(m_DragonBaby.transform.position);
				LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg1);
				RefreshDragon();
				break;
				case M_ItemColor.Color_Dragon3:
				LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg2);
				m_DragonManager.DragonCollect();
				break;
				default:
				break;
			}
		}
		M_Functions.SetItemLayer(gameObject, Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale + 4));
	}
    /// <summary>
    /// Sets the fly countdown to 2 and plays "chufa" once; its completion returns the clown to the
    /// "huxi" loop.
    /// </summary>
    public void CookieClownFly()
    {
        CookieClownCurrentStep = CookieClownFlyStep;
        m_ItemAnimation.state.SetAnimation(0, "chufa", false);
    }

    public void SetIcing()
    {
        isIcing = true;
        m_spriteRenderer.sprite = m_sprite_Icing;
    }
    /// <summary>
    /// Clears the type, power and motion and hint flags only. Colour, sprite and animation are left
    /// as they are.
    /// </summary>
    public void ResetNormalItem()
    {
        ItemType = M_ItemType.Normal;
        AnimState = M_ItemAnimState.stay;
        m_Power = 1;
        isClickStart = false;
        isItemClicked = false;
        isCollectSpecail = false;
        isDrop = false;
        isDroping = false;
        isHintStart = false;
        isHintStop = false;
        isHinting = false;
        index = 0;
        DropState = 0;
    }

    /// <summary>
    /// Takes the sprite from m_newSprChange at M_Functions.BoolToInt of whether this is a column
    /// piece. It then places two markers on opposite sides, at −60 and +60, that bob out to ±75 in
    /// endless yoyo tweens.
    /// </summary>
    public void CreateFourMatchItem(M_ItemType type)
    {
        float startPos = 60, start45 =75;
        int dd = M_Functions.BoolToInt(type == M_ItemType.FourMarch_Column);
        if (m_newSprChange[dd]!= null)
        {
            m_spriteRenderer.sprite = m_newSprChange[dd];
        }
        for (int i = 0; i < 2; i++)
        {
            var tagItem = tag_fours[i];
            if (tagItem == null)
            {
                tagItem = tag_fours[i] = new GameObject("tag_fours" + i);
                tagItem.transform.parent = transform.Find("Item");
                tagItem.AddComponent<SpriteRenderer>().sprite = m_tag_four_sprite;
                tagItem.GetComponent<SpriteRenderer>().sortingOrder = 100;
            }
            if (type == M_ItemType.FourMarch_Column)
            {
                // Column markers sit on the y axis, rotated 90° and 270°, with 1 s tweens. Other
                // markers sit on the x axis, rotated 0° and 180°, with 0.5 s tweens. For example,
                // i = 0 gives start −60 and target −75.
                tagItem.transform.localPosition = new Vector3(0, startPos * (i * 2 -1), 0);
                tagItem.transform.localRotation = Quaternion.Euler(0, 0, 90 * (i * 2 + 1));
                float start = startPos * (i * 2 - 1);
                float to = start45 * (i * 2 - 1);
                DOTween.To(() => start,
                            (val) => { if (type == M_ItemType.FourMarch_Column)
                                    tagItem.transform.localPosition = new Vector3(0, val, 0);
                                else
                                    tagItem.transform.localPosition = new Vector3(val, 0, 0); },
                            to, 1)
                       .SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                continue;
            }
            tagItem.transform.localPosition = new Vector3(startPos  * (i * 2 -1), 0, 0);
            tagItem.transform.localRotation = Quaternion.Euler(0, 0, 90 * (i * 2));
            float start1 = startPos * (i * 2 - 1);
            float to1 = start45 * (i * 2 - 1);
            DOTween.To(() => start1,
                        (val) => {
                            if (type == M_ItemType.FourMarch_Column)
                                tagItem.transform.localPosition = new Vector3(0, val, 0);
                            else
                                tagItem.transform.localPosition = new Vector3(val, 0, 0);
                        },
                        to1, 0.5f)
                   .SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

    }
}
