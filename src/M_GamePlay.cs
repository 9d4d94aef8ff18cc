/*
 * Runs a 9x9 match board as a per-frame state machine held in m_gameState. Awake registers the
 * singleton, Start caches the shared managers, scales the background and starts the initFloor
 * coroutine, and Update then branches on the state each frame. The usual loop is waitToCheck to
 * checkAndChange (matching), then waitToCreateNew (refill after explosions), then waitToPlay
 * (between-turn board effects), then playing (input, hints, harvest and game over). ItemPool and
 * FloorPool are indexed [column,row] with row growing upward, and waitTime is the one countdown
 * every waiting state reuses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonCode;
using DG.Tweening;

public partial class M_GamePlay : MonoBehaviour
{
	public GameObject [] m_Floors;
	public GameObject [] m_MultyItems;
	public GameObject [] m_SpecialItems;
	public GameObject []m_Blocks;

	public GameObject m_lightning;
	public GameObject m_LightningHarvest;

	public GameObject m_Tool;
	
	public GameObject m_PopupCanvas_Victory;
	public GameObject m_PopupCanvas_Fail;
	public GameObject m_PopupCanvas_Start;
	public GameObject LoadingCanvas;
	public GameObject BuyMoves;
	public GameObject m_Flag;

    [SerializeField] private GameObject m_harvestFx;
    ToolAnimation m_Tool_Anim;
    [HideInInspector] public M_Tool_Type m_tool_Type;
    [HideInInspector] public bool isMultyExchange;
    [HideInInspector] public bool isPrepareHarvest;

    /// <summary>
    /// Target cells for falling items, filled by drop code elsewhere in the class.
    /// </summary>
    [HideInInspector]public ArrayList m_DropPoses = new ArrayList ();
	[HideInInspector]public float gameoverWaitTime=0.5f;

    /// <summary>
    /// Pixel size of one board cell (160). Cell (x,y) sits at ((x-4),(y-4))*UnitScale, so the
    /// centre cell (4,4) is at the origin.
    /// </summary>
    [HideInInspector]public float UnitScale = 1.6f*100;
	[HideInInspector]public float SlideUnit = 0.6f*100;
    

	/// <summary>
	/// Also reused as the countdown for the waitToCheck, waitToCreateNew and waitToPlay states;
	/// each state sets it before handing over.
	/// </summary>
	[HideInInspector]public float waitTime = 0.05f;	// wait time per move!
	[HideInInspector]public SquareManager [,] FloorPool= new SquareManager[9,9];
	[HideInInspector]public GameObject [,] ItemPool= new GameObject[9,9];
	[HideInInspector]public int [,] ItemIndex= new int[9,9];		//-1:unbody; 0 Red... 4 Purple.

	[HideInInspector]public bool isFirstCheck = true;
	[HideInInspector]public bool isFirstSwap = true;
	
	[HideInInspector]public bool isGrow = true;
	[HideInInspector]public bool isChangeBombPower = true;

	/// <summary>
	/// One speed slot per drop wave. Update accelerates only the slot at DropSpeedIndex and caps it
	/// at maxDropSpeed.
	/// </summary>
	float [] DropSpeeds = new float[10];
	float minDropSpeed = 300;
	float maxDropSpeed = 2400;

	int DropSpeedIndex=0;
	float LastSpeedChangeTime;
	int FiveMarchIndex = 1050;

	float acceleration = 40;

	[HideInInspector]public bool isPendingSpace=false;		//drop on air until one of 4 blocking condition is met
	[HideInInspector]public bool isCheckTags=false;
	[HideInInspector]public bool isExchangeMarch=false;
	[HideInInspector]public bool isSwapItem=false;
	/// <summary>
	/// Items still in flight. While this is non-empty, the step-out and bomb checks in Update hold
	/// back so the board settles first.
	/// </summary>
	[HideInInspector]public ArrayList flyItems=new ArrayList();
	ArrayList m_moveTerms = new ArrayList();
	[HideInInspector]public bool isHarvest=false;
	[HideInInspector]public bool isReadyToHarvest=false;
    [HideInInspector]public bool isSquareMarchCheck = false;
    [HideInInspector]public bool isChangeBless;
    [HideInInspector]public bool isScoreched;
    [HideInInspector]public bool isGrassGrow;
	[HideInInspector]public bool isBombing;
	/// <summary>
	/// Set elsewhere; the playing state consumes it once, calls evaluateCombos, then clears it.
	/// </summary>
	[HideInInspector]public bool isReadyToEvaluateCombos;

	float dropTimeStandard = 0.12f;
	float dropTimeUnit = 0.12f;
	
	[HideInInspector]public MultyExPlosionEffect_5 m_multyExplosionEffect_5;

	Transform m_transform;

	int fiveMarchCount = 100;
	bool isCreazyCrashMod;


	int MinBombStep=5;
	List<ColorBombItem> m_ColorBombs = new List<ColorBombItem> ();
	List<ColorBombItem> m_BombStartList = new List<ColorBombItem> ();
    List<MacaroonItem> m_Macaroons = new List<MacaroonItem>();
	List<Vector2> CookieDogPoses = new List<Vector2>();
	List<StoneManager> PearlShells = new List<StoneManager>();
	List<ItemManager> FlyClowns = new List<ItemManager>();
    [HideInInspector] public List<StoneManager> ActiveIceCreams = new List<StoneManager>();
    [HideInInspector] public List<StoneManager> ActiveHens = new List<StoneManager>();
    List<ItemManager> CookieClowns = new List<ItemManager>();
    /// <summary>
    /// These two flags limit the cookie-clown flight and pearl-shell closing to one run each per
    /// waitToPlay pass; they are re-armed elsewhere.
    /// </summary>
    bool isCookieClownFlyChecked;
    bool isPearlCloseChecked;

	List<ItemMachineInfo> Level_ItemMachines = new List<ItemMachineInfo> ();
	List<int> ItemMachineAtTop_X = new List<int>();
	List<Vector2> Level_ItemMachinePoses = new List<Vector2> ();


	M_GameState lastState = M_GameState.justWait;

	Vector2 currentPositionByPexil=Vector2.zero;

	[HideInInspector]public Vector2 currentPositionByIndex = Vector2.zero;
	Vector2 targetPositionByPexil=Vector2.zero;
	[HideInInspector]public Vector2 targetPositionByIndex = Vector2.zero;
	
	[HideInInspector]public GameObject currentItem;
	GameObject targetItem;
	GameObject m_toolTarget;
    Vector2 m_toolTargetPos = new Vector2();
    [HideInInspector]public ArrayList m_toolDestryItem = new ArrayList();


    [HideInInspector]public bool isToolMarch;
	[HideInInspector]public ToolAnimation m_FirtFingerAnim;

	[HideInInspector]public M_ItemType m_typeCur;
	[HideInInspector]public M_ItemType m_typeTar;


	bool IsBossBeenHurt;
	bool isExchangeFull;
	ArrayList m_ExchangeItems=new ArrayList();
	ArrayList m_ExchangePoses=new ArrayList();
	bool isFirstHand=true;
	[HideInInspector]public ArrayList m_SortExchange = new ArrayList(64);

	ArrayList m_preLoadPoses=new ArrayList();

	Vector3 touchSpeed=Vector3.zero;
	bool isExhangeSuccess=false;

	Vector2 moveDirection=Vector2.zero;
	Vector2 lastPosition=Vector2.zero;

	Transform moveEffect;

	bool isSlideInMap = false;
	Vector2 StartPos=M_Functions.Pos_Unavailable;

	bool isSwapSuccess;
	bool isMarchSucces;

	bool isUseStep = false;

	[HideInInspector]public ArrayList m_wholeMarch = new ArrayList();
	[HideInInspector]public ArrayList m_ItemPoint_FiveMarch = new ArrayList();
	[HideInInspector]public ArrayList m_ItemPoint_CrossMarch = new ArrayList();
	[HideInInspector]public ArrayList m_ItemPoint_FourMarchRow = new ArrayList();
	[HideInInspector]public ArrayList m_ItemPoint_FourMarchColumn = new ArrayList();
	[HideInInspector]public ArrayList m_ItemPoint_SquareMarch = new ArrayList();
	[HideInInspector]public ArrayList m_ItemPoint_All = new ArrayList();

	[HideInInspector]public ArrayList m_AllOrderExplosionPairs = new ArrayList();
	[HideInInspector]public ArrayList m_MultyExplosionList = new ArrayList();
	[HideInInspector]public ArrayList m_MultyExplosionMarch = new ArrayList();
	ArrayList m_AllExplosionPairList = new ArrayList();
	ArrayList m_AllExplosionPointInPairs = new ArrayList();

	int i;
	int j;
	bool isFirstHarvest=true;
	[HideInInspector]public int HarvestOrigCount;
	ArrayList m_CheckPoses1050 = new ArrayList();

	ArrayList m_ExploedItems = new ArrayList(32);
	[HideInInspector]public ArrayList m_FiveMarchMultyExploList = new ArrayList();

	bool isResetAllItems;

    [HideInInspector] public int soundCombo;
    [HideInInspector] public int explosionCount;
    [HideInInspector] public M_GameState m_gameState;

    bool isDoExplosion;
	MarchManager m_marchManager;
	MoveEffectManager m_moveEffectManager;
	LevelManager m_leveManager;
	[SerializeField]Transform background;

	[SerializeField]GameObject Prefab_ItemMachine;
	[SerializeField]SkillManManager SkillManege;
    [SerializeField] private UIHandler_Level _uiHandler;
    [SerializeField] private MeunManager _meunManager;

    bool isInFiveMarchExplosion;
	[HideInInspector]public M_ItemColor m_FiveMarchColor;

	[HideInInspector]public Vector2 m_BossCenter;
	
	bool isNewMoveCheck;

	[HideInInspector]public int FiveMarch2FourMarch=0;
	bool isFiveMarchMultyExplosion=false;

	[HideInInspector]public bool isCheckedPlaying;

    [SerializeField]AnimationCurve Curve_Shine_ItemSwap;

	[SerializeField] AnimationCurve Curve_SwapItem_Advance_Move_Down;
	[SerializeField] AnimationCurve Curve_SwapItem_Advance_Scale_Down;
	[SerializeField] AnimationCurve Curve_SwapItem_Advance_Rotate_Down;
	[SerializeField] AnimationCurve Curve_SwapItem_Advance_Scale_Up;

	[SerializeField] AnimationCurve Curve_SwapItem_Scale_Up;
	[SerializeField] AnimationCurve Curve_SwapItem_Scale_Down;
	[SerializeField] AnimationCurve Curve_SwapItem_Move_Up;
	[SerializeField] AnimationCurve Curve_SwapItem_Move_Down;

	bool isClick;
	bool isSlide;

	TaskSystem taskSystem;

	ArrayList m_CleanItems=new ArrayList();

	List<MacaroonItem> checkedMacaroon = new List<MacaroonItem>();

	float HintTime = 3f;
	float waitHintTime = 3f;
	bool isNewTurnMagic=true;
	bool isReadyToHint;
	bool isReadyToStart;

	float HintIntervalTime=0;
	[HideInInspector]public bool isDoMagicBottleChean;
	bool isDeadBombing;

	public static M_GamePlay Instance;
	void Awake ()
	{
		// Set first, so any other component's Start can already reach this board through
		// M_GamePlay.Instance.
		Instance = this;
		Vals._menuClickTimes = 0;
		// The board rect is shifted by the shared GamePosOffset once, at creation. Tween targets
		// add GamePosOffsetV3 to match it.
		GetComponent<RectTransform> ().anchoredPosition +=M_Functions.GamePosOffset;
		taskSystem=TaskSystem.GetInstance();

	}
	void Start ()
	{
        Glb<Aux_UnityAndroid>.Inst.hideAdNative();
        // Armed so the first waitToPlay pass applies the scorched-floor effect.
        isScoreched = true;
		GameObject loadingScene = (GameObject)Instantiate (LoadingCanvas, Vector2.zero, Quaternion.identity);
		loadingScene.GetComponent<LoadingManager> ().endLoading ();
		m_marchManager = MarchManager.Instance;
		m_moveEffectManager = MoveEffectManager.Instance;
		m_leveManager = LevelManager.Instance;
		m_gameState = M_GameState.start;
		m_transform = transform;
		// Scales the background from a 16:9 base to the real aspect ratio plus 0.025. For
		// 1080x1920: 1.7777778/1920*1080 = 1.0, so the factor is 1.025. For 1080x2340 it is about
		// 0.8205+0.025 = 0.8455.
		background.localScale*=1.7777778f/Screen.height*Screen.width+0.025f;
		StartCoroutine(initFloor());

		// Crazy-crash mode turns on once the stored lose count for this level reaches
		// CreazyCrashLoseTime.
		isCreazyCrashMod = (M_GameData.GetLevelLoseTime()>=M_Functions.CreazyCrashLoseTime);

        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_StartALevel);

		M_Functions.RefreshGrassRate();
        _uiHandler.UIMoveIn();

    }
	
	void Update ()
	{
		// Once DropSpeedIndex reaches 10, no slot is accelerated. Otherwise the current slot gains
		// acceleration*deltaTime*60, about 40 per frame at 60 fps, until it hits the 2400 cap.
		if(DropSpeedIndex<DropSpeeds.Length)
		{
			DropSpeeds[DropSpeedIndex] += acceleration * Time.deltaTime * 60;
			if(DropSpeeds[DropSpeedIndex] > maxDropSpeed)
			{
				DropSpeeds[DropSpeedIndex] = maxDropSpeed;
			}
		}
		if(m_gameState==M_GameState.start)
		{
			// isReadyToStart is set elsewhere, presumably after floor setup. It is cleared right
			// after initItems, so items are created once.
			if(isReadyToStart)
			{
				initItems();
				isReadyToStart = false;
			}
		}

		else if (m_gameState== M_GameState.waitToCheck)
		{
			if(waitTime<=0)
			{
				waitTime=0;
				m_gameState=M_GameState.checkAndChange;
			}
			else
			{
				waitTime-=Time.deltaTime;
			}
		}

		else if (m_gameState == M_GameState.checkAndChange)
		{
			// Matching waits until no explosion is running and no cell is still waiting in the
			// air.
			if(!isDoExplosion&&!isPendingSpace)
			{
				checkMatch ();
			}
		}
		else if (m_gameState == M_GameState.waitToCreateNew)
		{
			// While explosions are still counted, the else branch keeps resetting waitTime. The
			// refill countdown therefore only starts after the last explosion ends, and runs 0.3 s
			// (or 0.02 s while a five-match chain still has entries).
			if(explosionCount<=0)
			{
				explosionCount=0;
				waitTime-=Time.deltaTime;
				if(waitTime<0)
				{
					// A five-match chain in progress runs its next explosion list instead of
					// refilling; explosionCount is set to 1 so the wait holds until that list
					// reports back.
					if(isInFiveMarchExplosion)
					{
						explosionCount=1;
						StartCoroutine(doFiveMarchMultyExplosionList());
					}
					else
					{
						isToolMarch=false;
						isReadyToHint = false;
						m_gameState = M_GameState.justWait;
						StartCoroutine(CreateNewItems());
					}
				}
			}
			else
			{
				if(isInFiveMarchExplosion)
				{
					if(m_FiveMarchMultyExploList.Count>0)
					{
						waitTime = 0.02f;
					}
					else
					{
						waitTime = 0.3f;	
					}
				}
				else
				{
					waitTime = 0.3f;
				}
			}
			
		}
		else if(m_gameState== M_GameState.waitToPlay)
		{
			if(waitTime<0)
			{


				// The first pass only decides about the guide: if one is due, it starts after 1.2
				// s and the next pass waits 1.4 s. Either way, the board effects below begin on
				// the following pass.
				if(isFirstCheck)
				{
					isFirstCheck = false;
					
					if(m_leveManager.isMod_Guide && !M_GameData.isGuideOpened(M_GameData.getMapLevel()))//加载指引并且没有开始过
					{
						Common_Expand.delayCall(this, ()=>{
							m_leveManager.StartGuide(); 
						}, 1.2f);
						waitTime = 1.4f;
					}
				}
				
				else
				{
					// With no steps left, the end-of-turn effects wait until flying items have
					// landed.
					if(m_leveManager.getSteps() == 0 && flyItems.Count > 0) return;

					if(ActiveIceCreams.Count>0)
					{
						// The first ice cream blasts at once; the others are staggered by a random
						// 0 to 0.3 s. The delayed lambda checks for null because the object may be
						// destroyed before the call fires.
						for(int l=0,_m=ActiveIceCreams.Count;l<_m;l++)
						{
							StoneManager m_manager=ActiveIceCreams[l];
							if(l>0)
							{
								Common_Expand.delayCall(this, ()=>{
									if(m_manager == null) return;
	
									m_manager.IceCreamBlast(); 
								}, Random.Range(0,0.3f));
							}
							else
							{
								m_manager.IceCreamBlast();
							}
						}
						// The list is cleared and the state stays waitToPlay, so after 1.3 s this
						// block runs again with no ice creams and moves on to the next effect.
						waitTime =	1.3f;
						ActiveIceCreams.Clear ();
						return;
					}

					else if(ActiveHens.Count>0)
					{
						for(int l=0,_m=ActiveHens.Count;l<_m;l++)
						{
							if(l>0)
							{	
		
								// Hens after the first lay eggs with a random delay of up to 0.3
								// s. The state then goes to waitToCheck so the new eggs are
								// matched after 2.64 s.
								ActiveHens[l].BearEggs(Random.Range(0,0.3f));
							}
							else
							{	
		
								ActiveHens[l].BearEggs(0);
							}
						}
						ActiveHens.Clear ();
						waitTime =	2.64f; 
						m_gameState=M_GameState.waitToCheck;

						return;
					}
				
					else if(m_leveManager.TryDoPC())
					{
						m_gameState = M_GameState.justWait;
						return;
					}

					else if(m_leveManager.isMod_BombBox&&!isChangeBombPower)
					{
						// isChangeBombPower is cleared elsewhere once per turn. When a box is one
						// step from going off and items are still flying, the countdown is
						// postponed.
						if(MinBombStep==1&& flyItems.Count>0) return;
						isChangeBombPower=true;
						for(int i1 =0;i1<9;i1++)
						{
							for(int j1 =0;j1<9;j1++)
							{
								if(ItemPool[i1,j1]!=null)
								{
									if(ItemPool[i1,j1].GetComponent<ItemManager>().ItemType ==M_ItemType.BombBox)
									{
										int lastPower=ItemPool[i1,j1].GetComponent<ItemManager>().m_Power;
										
										ItemPool[i1,j1].GetComponent<ItemManager>().ChangeBombPower ();
										
										// After ChangeBombPower, a box that had power 1 or less no
										// longer counts as a pool item, so its cell is cleared.
										// MinBombStep keeps the lowest remaining power: a box
										// going from 3 lowers MinBombStep from 5 to 2.
										if(lastPower<=1)
										{
											ItemPool[i1,j1]=null;
										}
										if((lastPower-1)<MinBombStep)
										{
											MinBombStep=lastPower-1;
										}
										
									}
								}
							}
						}
					}
					if(m_leveManager.isMod_Scorched&&isScoreched)
					{
						isScoreched=false;

						for(int j1 =0;j1<9;j1++)
						{
							for(int i1 =0;i1<9;i1++)
							{
								if((FloorPool[i1,j1].SquareState_Down==M_SquareState.ScorchedPlace)&&(ItemPool[i1,j1]!=null))
								{
									// Each normal item on a scorched square is scorched when
									// RandomInt(100) comes out below 30.
									if((ItemPool[i1,j1].GetComponent<ItemManager>().ItemType==M_ItemType.Normal)&&(M_Functions.RandomInt(100)<30))
									{
										ItemPool[i1,j1].GetComponent<ItemManager>().BeScoreched();
									}

								}
							}
						}
					}
					if(m_leveManager.isModBless||m_leveManager.isMod_MagicGrass)
					{
						// Once per turn (isChangeBless is reset in the harvest branch and
						// elsewhere), every non-bomb item with power above 1 loses one power.
						if(!isChangeBless)
						{
							isChangeBless=true;

							for(int i1 =0;i1<9;i1++)
							{
								for(int j1 =0;j1<9;j1++)
								{
									if (ItemPool[i1, j1] != null 
									    && ItemPool[i1, j1].GetComponent<ItemManager>().m_Power > 1
									    && ItemPool[i1, j1].GetComponent<ItemManager>().ItemType != M_ItemType.BombBox
									    )
									{
										ItemPool[i1, j1].GetComponent<ItemManager>().tryChangePower(-1);
									}
								}
							}
						}
						if(m_leveManager.isModBless || m_leveManager.isMod_MagicGrass)
						{
							//加载小丑技能
							if(m_leveManager.TryLaunchCollegeSkill())
							{
								m_gameState = M_GameState.justWait;
								return;
							}
							else if(m_leveManager.isMod_MagicGrass&&isGrassGrow)
							{
								isGrassGrow=false;

								for(int j1 =0;j1<9;j1++)
								{
									for(int i1 =0;i1<9;i1++)
									{
										if((FloorPool[i1,j1].SquareState_Down==M_SquareState.MagicGrass)&&(ItemPool[i1,j1]!=null))
										{
											// Magic grass adds power only to normal items whose
											// colour is one of the level's collection targets.
											if((ItemPool[i1, j1].GetComponent<ItemManager>().ItemType==M_ItemType.Normal)&&(Common_Expand.contains(m_leveManager.m_Collections,(Collections)ItemPool[i1,j1].GetComponent<ItemManager>().m_Color)))
											{
												m_moveEffectManager.MagicGrassAddPower(ItemPool[i1,j1]);
											}
										}
									}
								}
							}

						}

					}
					// isGrow is re-armed elsewhere once per turn. Growth replaces normal items
					// whose colour is not a collection target, with a 25 in 100 chance per cell,
					// by CertainItem(2) at the same local position. The board then returns to
					// checkAndChange so the new pieces can match.
					if(M_GameData.isModGrow&&!isGrow)
					{
						isGrow=true;
						
						for(int j=0;j<9;j++)
						{
							for(int i=0;i<9;i++)
							{
								if(FloorPool[i,j].isModGrow&&ItemPool[i,j]!=null)
								{
									if((ItemPool[i, j].GetComponent<ItemManager>().ItemType==M_ItemType.Normal)&&(!Common_Expand.contains(m_leveManager.m_Collections,(Collections)ItemPool[i,j].GetComponent<ItemManager>().m_Color )))
									{
										if(M_Functions.RandomInt(100)<25)
										{
											GameObject newItem=(GameObject)Instantiate(m_leveManager.CertainItem(2),ItemPool[i, j].transform.localPosition,Quaternion.identity);
											newItem.transform.parent = m_transform;
											newItem.transform.localPosition = ItemPool[i, j].transform.localPosition;
											Destroy(ItemPool[i, j]);
											ItemPool[i, j] =newItem;
										}
									}
								}
							}
						}

						m_gameState=M_GameState.checkAndChange;
						return;
					}

					else if(!isCookieClownFlyChecked)
					{

						isCookieClownFlyChecked=true;

						FlyClowns.Clear();
						
						
						int nums=CookieClowns.Count;
						// Walked backwards so RemoveAt does not skip entries. Destroyed clowns are
						// dropped, and a clown flies only if it reports ready and its square can
						// move.
						for(int i=(nums-1);i>=0;i--)
						{
							if(CookieClowns[i]==null)
							{
								CookieClowns.RemoveAt(i);
							}
							else if(CookieClowns[i].IsCookieClownReadyFly()&&FloorPool[CookieClowns[i].X,CookieClowns[i].Y].CanMove)
							{
								FlyClowns.Add(CookieClowns[i]);
							}
						}
						
						if(FlyClowns.Count>0)
						{

							// Insertion sort by world height, lowest clown first, so the loop
							// below handles the highest clown first.
							for (int i=1;i<FlyClowns.Count;i++) 
							{
								for (int j=i;j>0;j--) 
								{
									if (FlyClowns[j].transform.position.y<FlyClowns[j-1].transform.position.y) 
									{
										ItemManager itemTemp=FlyClowns[j];
										FlyClowns[j]=FlyClowns[j-1];
										FlyClowns[j-1]=itemTemp;
									}
								}
							}
							List<ItemManager> ItemUps=new List<ItemManager>{};
							List<List<Vector3>> lists1=new List<List<Vector3>>{};
							
							int origClownCount=FlyClowns.Count;
							// For each clown, from the top down, the code climbs the column. If it
							// reaches the top line or a blocked square, that clown cannot rise. If
							// it meets a clown that is not flying, it cannot rise either. It
							// passes over a flying clown, and otherwise records its own cell in
							// the list of the first non-clown item above. A stack of flying clowns
							// therefore gives that item a path from the upper clown's cell down to
							// the lowest.
							for(int i=origClownCount-1;i>=0;i--)
							{
								int i0 = FlyClowns[i].Y;
								int j0 = FlyClowns[i].X;
								int i00 = i0;
								int top = m_leveManager.ColumnTopLine[j0];
								for (;;i00++)
								{
									if (i00 >= top || !FloorPool[j0,i00+1].CanMove)
									{
										FlyClowns.RemoveAt(i);
										break;
									}
									ItemManager ItemUp = ItemPool[j0,i00+1].GetComponent<ItemManager>();

									if(ItemUp.ItemType==M_ItemType.CookieClown)
									{
										if(!FlyClowns.Contains(ItemUp))
										{
											FlyClowns.RemoveAt(i);
										}
										else
										{
											continue;
										}
									}
									else
									{
										if(ItemUps.Contains(ItemUp))
										{
											lists1[ItemUps.FindIndex(S=>S==ItemUp)].Add(new Vector3(j0,i0));
										}
										else
										{
											List<Vector3> lists=new List<Vector3>{};
											lists.Add(new Vector3(j0,i0));
											ItemUps.Add(ItemUp);
											lists1.Add(lists);
										}
									}
									break;
								}
							}
							Debug.Log("气球=> 掉落元件数："+ItemUps.Count+"/"+lists1.Count+"  气球数："+FlyClowns.Count);
							if(lists1.Count>0)
							{
								int lastIndex=FlyClowns.Count;
								for(int i=lastIndex-1;i>=0;i--)
								{
									ItemManager m_item=FlyClowns[i];
									
									m_item.CookieClownFly();
									
									int X =m_item.X; int Y =m_item.Y;
									// The pool moves the clown up one row at once, while the
									// visual rise starts 0.35 to 0.45 s later. For X=4, Y=4 the
									// target is (0,160) plus the game offset, with z = -8+Y = -4.
									ItemPool[X,Y+1]=m_item.gameObject;
									ItemPool[X,Y]=null;

									Common_Expand.delayCall(this, ()=>{
										if(m_item == null) return;

										m_item.transform.DOMove((new Vector3(X,Y+1)-new Vector3(4,4,0))*UnitScale+new Vector3(0,0,-8+Y)+M_Functions.GamePosOffsetV3,1.2f).SetEase(Ease.InQuad);
										m_item.Y++;
										
									}, Random.Range(0.35f,0.45f));
					
								}
								for(int i=0,_m0=ItemUps.Count;i<_m0;i++)
								{
									ItemManager m_item=ItemUps[i];
									
									Vector3 []path=new Vector3[lists1[i].Count];
									
									for(int j=0,_m1=path.Length;j<_m1;j++)
									{
										// Board cells become local pixels, e.g. clown cell (3,2)
										// becomes ((3-4)*160,(2-4)*160) = (-160,-320).
										path[j]=(lists1[i][j]-new Vector3(4,4,0))*UnitScale;
									}
									Vector3 endV3=path[path.Length-1];
									int Endx=Mathf.RoundToInt(endV3.x/UnitScale+4);
									int Endy=Mathf.RoundToInt(endV3.y/UnitScale+4);
									
									Common_Expand.delayCall(this, ()=>{
										if(m_item == null) return;
	
										// The displaced item falls through the vacated clown cells
										// after 1.1 to 1.3 s, once the clowns have started rising.
										// The board is rechecked after 2 s.
										DropItemDown(m_item.gameObject,path,0); 
									}, Random.Range(1.1f,1.3f));
								}
								
								
								waitTime =2;
								m_gameState=M_GameState.waitToCheck;
								return;
							}
							
						}
					}
					if(!isPearlCloseChecked)
					{
						isPearlCloseChecked=true;

						int nums=PearlShells.Count;
						// Destroyed shells are pruned backwards; every shell still present is
						// closed.
						for(int i=(nums-1);i>=0;i--)
						{
							if(PearlShells[i]==null)
							{
								PearlShells.RemoveAt(i);
							}
							else 
							{
								PearlShells[i].ClosePearlShell();
							}
						}
					}
					m_gameState=M_GameState.playing;
				}
			}
			else
			{
				waitTime-=Time.deltaTime;
			}
		}
		else if(m_gameState==M_GameState.waitToFiveMarchExplosion)
		{
			if(fiveMarchCount<=0)
			{
				// The five-match list only starts here when a tool made the match and its
				// animation exists. Either way, the state moves on to the refill wait after 0.1 s.
				if (isToolMarch && m_Tool_Anim != null) {
					m_Tool_Anim.StopMagicCap ();
					
					StartCoroutine (doFiveMarchMultyExplosionList ());
				}
				
				m_gameState = M_GameState.waitToCreateNew;
				waitTime = 0.1f;
			}
		}
		else if(m_gameState== M_GameState.playing)
		{
			// Nothing in the playing state runs while a bomb sequence is active.
			if(isBombing)
			{
				return;
			}
			if(isPrepareHarvest)
			{
				m_gameState = M_GameState.justWait;
				m_leveManager.StartPrepareHarvest();
                isPrepareHarvest = false;
                _uiHandler.UIMoveOut(true);
                return;
            }
            else if (isHarvest)
			{
				m_gameState = M_GameState.harvest;
				isReadyToHarvest = true;
				m_leveManager.SetHarvestRate();
				return;
			}
		
			else if(m_leveManager.isGameOver)
			{
				// Below the revive limit, the buy-moves popup is offered and the state parks in
				// justWait. isTimeLock keyed on "isShowBuyMoves" with 1 s can return early before
				// the popup is created.
				if (m_leveManager.ReviveTime < M_Functions.MaxReviveTime) {
					m_gameState = M_GameState.justWait;
					if(Common_Expand.isTimeLock("isShowBuyMoves",1f))	return;
					
					Instantiate (BuyMoves, Vector2.zero, Quaternion.identity);
					return;
				} else {
					m_gameState = M_GameState.gameOver;
		            Glb<SndMgr>.Inst.stopBgm(true);
		            SkillManege.ManLoseRC ();
					Instantiate (m_PopupCanvas_Fail, Vector2.zero, Quaternion.identity);
					return;
				}
			}
			else if(m_leveManager.getSteps()<1&&flyItems.Count<1)
			{
				if(gameoverWaitTime<0)
				{
					m_leveManager.EndLevel("Game Over!",false);
				}
				else
				{
					gameoverWaitTime-=Time.deltaTime;
					// True only on the frame the countdown crosses 0.1. From the start value 0.5
					// at 0.016 s per frame, going from 0.108 to 0.092 sends the board once to
					// waitToCreateNew, and the state there then decides when play resumes.
					// EndLevel is reached once the countdown is below zero.
					if((gameoverWaitTime<0.1f)&&((gameoverWaitTime+Time.deltaTime)>=0.1f))
					{
						m_gameState=M_GameState.waitToCreateNew;
					}
				}
			}
            else if (m_leveManager.TryLaunchCollegeSkill())
            {
                m_gameState = M_GameState.justWait;
                return;
            }
			if(isReadyToEvaluateCombos)
			{
				ScoreManager.Instance.evaluateCombos();
				isReadyToEvaluateCombos=false;
			}
			// isClick gates all input. Tag checking is a one-shot request that runs before reading
			// input.
			if(isClick)
			{
				if(isCheckTags)
				{
					isCheckTags=false;
					CheckTags();
				}
				GetInput();
			}

			// When a hint is due, waitHintTime counts down from HintTime. On expiry with no
			// interval pending, the next move is hinted and the wait restarts at 15 s (3*5). When
			// no hint is ready, checkNextMove searches for one.
			if(isReadyToHint) { 
				waitHintTime -=Time.deltaTime;
				if(waitHintTime<0)
				{
					if(HintIntervalTime<=0)
					{
						hintNextMove();

					//棋盘重置时间间隔
						waitHintTime = HintTime*5;
					}
					else
					{
						if(HintIntervalTime==3)	stopHintAnimation();
						HintIntervalTime-=Time.deltaTime;
					}
				}
			}
			else
			{
				checkNextMove();
			}

			if(!isCheckedPlaying)	CheckeEmpty();

		}
		else if(m_gameState==M_GameState.harvest)
		{
			// Harvest only re-enters the check loop immediately (waitTime 0) and re-arms the bless
			// power step for the next waitToPlay pass.
			if(isReadyToHarvest)
			{
				m_gameState=M_GameState.waitToCheck;
				waitTime=0;

				isChangeBless=false;
			}
		}
	}
	
}
