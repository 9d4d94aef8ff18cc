/*
 * Runs the gold shop panel. Start animates the title bar, gold counter and buy buttons in, hides
 * the map header's gold, heart and ad icon, and registers with Aux_UnityAndroid; ui_btnCancel
 * reverses the animations and destroys the object, and OnDestroy restores the header gold and ad
 * icon. ui_btnBuy starts an in-app purchase whose callback grants gold and tools for the product
 * index. Gold arrives through MapsManager when MapScene is loaded, coin by coin through
 * coGiftGoldFly while M_Functions.isShopOpen is set, or directly otherwise. This class sets
 * isShopOpen only after the gold counter finishes moving in, and clears it as closing begins.
 */
using CommonCode;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public GameObject[] BuyButtons;
	private GameObject m_Panel_Gold;
	private GameObject m_Scaler;
	/// <summary>
	/// Divisor for positions copied from HeadInMap; it stays 1 in MapScene and takes this object's
	/// x scale elsewhere.
	/// </summary>
	private float UIScale = 1f;
	[SerializeField]
	private GameObject ButtonClose;
	[SerializeField]
	private Text Title;
	private bool hasAwarded;
	private int CDTimeInSeconds = 0;
	[SerializeField]
	private Text _gold;
	[SerializeField]
	private RectTransform _goldImgTrans_shop;
	[SerializeField]
	private RectTransform _top;
	[SerializeField]
	private RectTransform _btnClose;
	[SerializeField]
	private GameObject _FlyGold;
	[SerializeField]
	private AnimationCurve _FlyGoldCurve;
	[SerializeField]
	private Image Image_Curtain;
	/// <summary>
	/// Set by the first accepted close, so later taps do nothing.
	/// </summary>
	private bool isEnd;
	private void Start()
	{
		this.m_Scaler = base.transform.Find("Scaler").Find("Scaler").gameObject;
		if (Application.loadedLevelName != "MapScene")
		{
			this.UIScale = base.GetComponent<RectTransform>().localScale.x;
		}
		Transform transform = this.m_Scaler.transform.Find("Background_Level");
		this.m_Panel_Gold = this.m_Scaler.transform.Find("Panel_Gold").gameObject;
		this.m_Scaler.transform.localPosition = Vector2.zero;
		float x = this.m_Scaler.transform.parent.localScale.x;
		RectTransform topRect = this._top;
		// The title bar and close button are scaled by the inner Scaler's parent scale, then the
		// title bar slides in from anchored y 500.
		topRect.localScale *= x;
		this._top.DOAnchorPosY(500f,.5f,false).From<Tweener>();
		RectTransform closeRect = this._btnClose;
		closeRect.localScale *= x;
		RectTransform rectTransform = this._gold.transform.parent as RectTransform;
		rectTransform.sizeDelta = HeadInMap._goldSize;
		// The gold counter starts over the header's gold at the same size, then moves up in 0.4 s;
		// isShopOpen is set only then, so a purchase finishing earlier outside MapScene adds its
		// gold directly.
		rectTransform.position = HeadInMap._goldPos / this.UIScale;
		this._gold.text = M_GameData.GetPlayerGold().ToString();
		rectTransform.DOMove(HeadInMap._goldUpPos / this.UIScale, 0.4f, false).OnComplete(delegate
		{
			M_Functions.isShopOpen = true;
		});
		// The ad icon is hidden while the shop is open; OnDestroy shows it again.
		Glb<Aux_UnityAndroid>.Inst.showAdIcon(false, 0, 0, -1, -1);
		HeadInMap headInMap = HeadInMap.Instance;
		if (headInMap != null)
		{
			// Header gold and heart are hidden while open; ui_btnCancel shows the heart again and
			// OnDestroy the gold.
			headInMap.GoldMove(true);
			headInMap._goldTrans.gameObject.SetActive(false);
			headInMap._heartTrans.gameObject.SetActive(false);
			headInMap._adIconFrame.SetActive(false);
		}
		Common_Expand.SetFont(this);
		this.Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.Title_Gold);
		Glb<Aux_UnityAndroid>.Inst.m_shop = this;
		GameObject[] buyButtons = this.BuyButtons;
		for (int i = 0; i < buyButtons.Length; i++)
		{
			RectTransform rect = buyButtons[i].GetComponent<RectTransform>();
			// Each button is parked 2048 units right, then slides to x 0 after i × 0.1 s; the
			// third button (i = 2) starts at 0.2 s.
			rect.anchoredPosition = new Vector2(2048f,rect.anchoredPosition.y);
			Common_Expand.delayCall(this, delegate
			{
				rect.DOAnchorPosX(0f, 0.5f, false).SetEase(Ease.InOutBack);
			}, (float)i*0.1f);
		}
		// From makes the curtain fade from alpha 0 to its current alpha over 0.5 s.
		Image_Curtain.DOFade (0, 0.5f).From<Tweener>();
	}
	
	/// <summary>
	/// The header gold is always re-shown; the ad icon is restored only in MapScene, and its frame
	/// only when showAdIcon returns true and the header exists.
	/// </summary>
	private void OnDestroy()
	{
		HeadInMap headInMap = HeadInMap.Instance;
		if (headInMap != null)
		{
			headInMap._goldTrans.gameObject.SetActive(true);
		}
		if (Application.loadedLevelName != "MapScene")
		{
			return;
		}
		Rect _adIconRect = Vals.Inst._adIconRect;
		if (Glb<Aux_UnityAndroid>.Inst.showAdIcon(true, (int)_adIconRect.width, (int)_adIconRect.height, (int)_adIconRect.x, (int)_adIconRect.y) && headInMap != null)
		{
			headInMap._adIconFrame.SetActive(true);
		}
		Common_Expand.logConsole("shop destroy", default(Color), false);
	}
	
	/// <summary>
	/// i indexes both productList and the eProduct enum, so button indices must follow the same
	/// order in both.
	/// </summary>
	public void ui_btnBuy(int i)
	{
		// The click sound plays before the one-second lock, so a blocked tap still clicks.
		Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded,-1f,1f);
		if (Common_Expand.isTimeLock("btn", 1f))
		{
			return;
		}
		string product = Aux_UnityAndroid.productList[i];
		// The delegate holds all granting and captures i and product from this call.
		Glb<Aux_UnityAndroid>.Inst.iapBuy(product, delegate
		{
			switch ((Aux_UnityAndroid.eProduct)i)
			{
			case Aux_UnityAndroid.eProduct.coin1:
				// In MapScene, MapsManager handles the flying gold and refreshGold runs as its
				// callback.
				if (SceneManager.GetSceneByName("MapScene").isLoaded)
				{
					MapsManager._inst.AddFlyGold(HeadInMap.Instance._goldImgTrans.position, GoldFlyType.Buy_Gold100, delegate
					{
						this.refreshGold();
					});
				}
				else if (M_Functions.isShopOpen)
				{
					// Inside the shop, coins fly to the shop's gold icon and each landing adds its
					// share; 20 coins of 5 make up the 100.
					base.StartCoroutine(this.coGiftGoldFly(this._goldImgTrans_shop.position, GoldFlyType.Buy_Gold100, delegate
					{
						this.refreshGold();
					}));
					// Uses the same lock key that ui_btnCancel tests before closing; the result is
					// not needed here.
					Common_Expand.isTimeLock("lockCloseButton", 1f);
				}
				else
				{
					// With MapScene not loaded and the shop not open, the full amount is added at
					// once.
					M_GameData.AddPlayerGold(100);
				}
				// In the shop path no coin has landed yet, so this shows the old total until
				// refreshGold runs on each landing.
				if (this._gold != null)
				{
					this._gold.text = M_GameData.GetPlayerGold().ToString();
				}
				break;
			case Aux_UnityAndroid.eProduct.coin2:
				if (SceneManager.GetSceneByName("MapScene").isLoaded)
				{
					MapsManager._inst.AddFlyGold(HeadInMap.Instance._goldImgTrans.position, GoldFlyType.Buy_Gold550, delegate
					{
						this.refreshGold();
					});
				}
				else if (M_Functions.isShopOpen)
				{
					base.StartCoroutine(this.coGiftGoldFly(this._goldImgTrans_shop.position, GoldFlyType.Buy_Gold550, delegate
					{
						this.refreshGold();
					}));
					Common_Expand.isTimeLock("lockCloseButton", 1f);
				}
				else
				{
					M_GameData.AddPlayerGold(550);
				}
				// Every product except coin1 also clears the play-ads flag and cancels the home
				// interstitial.
				M_GameData.SetIsPlayAds(false);
				Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
				if (this._gold != null)
				{
					this._gold.text = M_GameData.GetPlayerGold().ToString();
				}
				break;
			case Aux_UnityAndroid.eProduct.coin3:
				if (SceneManager.GetSceneByName("MapScene").isLoaded)
				{
					MapsManager._inst.AddFlyGold(HeadInMap.Instance._goldImgTrans.position, GoldFlyType.Buy_Gold1200, delegate
					{
						this.refreshGold();
					});
				}
				else if (M_Functions.isShopOpen)
				{
					base.StartCoroutine(this.coGiftGoldFly(this._goldImgTrans_shop.position, GoldFlyType.Buy_Gold1200, delegate
					{
						this.refreshGold();
					}));
					Common_Expand.isTimeLock("lockCloseButton", 1f);
				}
				else
				{
					M_GameData.AddPlayerGold(1200);
				}
				if (this._gold != null)
				{
					this._gold.text = M_GameData.GetPlayerGold().ToString();
				}
				M_GameData.SetIsPlayAds(false);
				Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
				break;
			case Aux_UnityAndroid.eProduct.pack1:
				if (SceneManager.GetSceneByName("MapScene").isLoaded)
				{
					MapsManager._inst.AddFlyGold(HeadInMap.Instance._goldImgTrans.position, GoldFlyType.Buy_Pack100, delegate
					{
						this.refreshGold();
					});
				}
				else if (M_Functions.isShopOpen)
				{
					base.StartCoroutine(this.coGiftGoldFly(this._goldImgTrans_shop.position, GoldFlyType.Buy_Pack100, delegate
					{
						this.refreshGold();
					}));
					Common_Expand.isTimeLock("lockCloseButton", 1f);
				}
				else
				{
					M_GameData.AddPlayerGold(100);
				}
				// Tools are granted immediately, whichever gold path was taken.
				M_GameData.AddTool(M_Tool_Type.Hammer, 2);
				M_GameData.AddTool(M_Tool_Type.ExchangeItems, 2);
				if (this._gold != null)
				{
					this._gold.text = M_GameData.GetPlayerGold().ToString();
				}
				M_GameData.SetIsPlayAds(false);
				Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
				break;
			case Aux_UnityAndroid.eProduct.pack2:
				if (SceneManager.GetSceneByName("MapScene").isLoaded)
				{
					MapsManager._inst.AddFlyGold(HeadInMap.Instance._goldImgTrans.position, GoldFlyType.Buy_Pack150, delegate
					{
						this.refreshGold();
					});
				}
				else if (M_Functions.isShopOpen)
				{
					base.StartCoroutine(this.coGiftGoldFly(this._goldImgTrans_shop.position, GoldFlyType.Buy_Pack150, delegate
					{
						this.refreshGold();
					}));
					Common_Expand.isTimeLock("lockCloseButton", 1f);
				}
				else
				{
					M_GameData.AddPlayerGold(150);
				}
				M_GameData.AddTool(M_Tool_Type.Hammer, 1);
				M_GameData.AddTool(M_Tool_Type.FlyBroom, 1);
				M_GameData.AddTool(M_Tool_Type.ExchangeItems, 1);
				M_GameData.AddTool(M_Tool_Type.ResetAllItems, 1);
				if (this._gold != null)
				{
					this._gold.text = M_GameData.GetPlayerGold().ToString();
				}
				M_GameData.SetIsPlayAds(false);
				Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
				break;
			case Aux_UnityAndroid.eProduct.pack3:
				if (SceneManager.GetSceneByName("MapScene").isLoaded)
				{
					MapsManager._inst.AddFlyGold(HeadInMap.Instance._goldImgTrans.position, GoldFlyType.Buy_Pack650, delegate
					{
						this.refreshGold();
					});
				}
				else if (M_Functions.isShopOpen)
				{
					base.StartCoroutine(this.coGiftGoldFly(this._goldImgTrans_shop.position, GoldFlyType.Buy_Pack650, delegate
					{
						this.refreshGold();
					}));
					Common_Expand.isTimeLock("lockCloseButton", 1f);
				}
				else
				{
					M_GameData.AddPlayerGold(650);
				}
				M_GameData.AddTool(M_Tool_Type.Hammer, 1);
				M_GameData.AddTool(M_Tool_Type.FlyBroom, 1);
				M_GameData.AddTool(M_Tool_Type.ExchangeItems, 1);
				M_GameData.AddTool(M_Tool_Type.ResetAllItems, 1);
				M_GameData.AddTool(M_Tool_Type.MagicCap, 1);
				if (this._gold != null)
				{
					this._gold.text = M_GameData.GetPlayerGold().ToString();
				}
				M_GameData.SetIsPlayAds(false);
				Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
				break;
			}
			// Reported for every completed purchase, after the product's grant.
			Glb<Aux_UnityAndroid>.Inst.umengPay(product);
		}, null);
	}

    /// <summary>
    /// Spawns count coins that fly from startPos to the shop's gold icon, each adding goldAdd on
    /// landing, so the total is count × goldAdd plus OffsetGold: 22 × 25 = 550 for Buy_Gold550, 20
    /// × 30 − 1 = 599 for Buy_SpecialOffer.
    /// </summary>
    public IEnumerator coGiftGoldFly(Vector3 startPos, GoldFlyType m_type, System.Action callBackFun = null)
    {
        Vector3 oriScale = this._FlyGold.transform.localScale;
        int count = 20;
        int goldAdd = 5;
        int OffsetGold = 0;
        // isStandPos shortens flights, widens the first bend and fades coins in; isOffset applies
        // OffsetGold to a single coin.
        bool isOffset = false;
        bool isStandPos = false;
        switch (m_type)
        {
            case GoldFlyType.GoldPack:
                count = M_Functions.RandomInt(10) + 15;
                goldAdd = 2;
                // The bonus reported equals the gold this pack will add, since OffsetGold is 0
                // here.
                Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(Aux_UnityAndroid.BonusID_Gold_GoldPack, count * goldAdd - OffsetGold);
                break;
            case GoldFlyType.Ads_Gold:
                count = 25;
                goldAdd = 2;
                isStandPos = true;
                break;
            case GoldFlyType.Redeem_Gold88:
                count = 22;
                goldAdd = 4;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Gold100:
                count = 20;
                goldAdd = 5;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Gold550:
                count = 22;
                goldAdd = 25;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Gold1200:
                count = 24;
                goldAdd = 50;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Pack100:
                count = 20;
                goldAdd = 5;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Pack150:
                count = 25;
                goldAdd = 6;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Pack650:
                count = 26;
                goldAdd = 25;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_SpecialOffer:
                count = 20;
                goldAdd = 30;
                isOffset = true;
                OffsetGold = -1;
                isStandPos = true;
                break;
        }
        Vector3 finalPos = _goldImgTrans_shop.position;
        for (int i = 0; i < count; ++i)
        {
            // Flight time is 0.6 to 1.2 s, or 0.48 to 0.96 s after the 0.8 factor.
            float time = 0.8f + UnityEngine.Random.Range(-0.2f, 0.4f);
            if (isStandPos)
            {
                time *= 0.8f;
            }
            GameObject flyGold = Instantiate(_FlyGold, startPos, Quaternion.identity) as GameObject;
            // Catmull-Rom path of four points: start, a random bend 100 to 600 units away (64 to
            // 384 without isStandPos), a point halfway from the bend to the target turned by up to
            // 15 degrees, and the gold icon.
            Vector3[] flyPath = new Vector3[4];
            flyPath[0] = flyGold.transform.position;
            flyPath[3] = finalPos;
            Vector3 randDir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            randDir.Normalize();
            if (isStandPos)
            {
                flyPath[1] = flyPath[0] + randDir * UnityEngine.Random.Range(100f, 600f);
            }
            else
            {
                flyPath[1] = flyPath[0] + randDir * UnityEngine.Random.Range(64f, 384f);
            }
            flyPath[2] = flyPath[1] + Common_Expand.rotateZ((flyPath[3] - flyPath[1]) * 0.5f, UnityEngine.Random.Range(-15f, 15f));
            Tweener tween = flyGold.transform.DOPath(flyPath, time, PathType.CatmullRom, PathMode.Full3D)
            .SetEase(_FlyGoldCurve);
            // Scale grows for two thirds of the flight, then returns to the original scale in the
            // last third, so both tweens end with the path.
            flyGold.transform.DOScale(1.6f * UnityEngine.Random.Range(.8f, 1.5f), time * 0.6666f).SetEase(Ease.OutCirc);
            flyGold.transform.DOScale(oriScale, time * 0.3333f)
            .SetDelay(time * 0.6666f)
            .SetEase(Ease.InCirc);
            if (isStandPos)
            {
                flyGold.GetComponent<SpriteRenderer>().DOFade(0, time * 0.8f).SetEase(Ease.InExpo).From<Tweener>();
            }
            flyGold.transform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(-45f, 45f));
            // Spin is 0 to 90 degrees, left or right at random, added to a random starting tilt
            // within ±45 degrees.
            float lr = UnityEngine.Random.Range(0, 2) == 1 ? 1 : -1f;
            Vector3 randRot = Vector3.zero;
            randRot.z = UnityEngine.Random.Range(0f, 90) * lr;
            flyGold.transform.DORotate(randRot, time, RotateMode.LocalAxisAdd);
            // Landing order varies because times are random; every coin's delegate shares the
            // captured isOffset, so the first coin to land takes the offset and clears it for the
            // rest.
            tween.OnComplete(delegate
            {
                Destroy(flyGold.gameObject);
                if (isOffset)
                {
                    M_GameData.AddPlayerGold(goldAdd + OffsetGold);
                    isOffset = false;
                }
                else
                {
                    M_GameData.AddPlayerGold(goldAdd);
                }
                refreshGold();
                if (callBackFun != null)
                {
                    // callBackFun runs once per coin, not once per flight.
                    callBackFun();
                }
                Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndFlyGold.loaded,-1f,1f);
            });
            // Waits under 5 ms between spawns, so the coins leave nearly together.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, .005f));
        }
        // Runs once the last coin is spawned, before most have landed.
        refreshGold();
	}
	
	/// <summary>
	/// Skips the write while the label is inactive or disabled.
	/// </summary>
	public void refreshGold()
	{
		if (this._gold.isActiveAndEnabled)
		{
			this._gold.text = M_GameData.GetPlayerGold().ToString();
		}
    }
	
	/// <summary>
	/// Ignored during the lock window shared with ui_btnBuy and after the first accepted close.
	/// </summary>
	public void ui_btnCancel()
	{
		Common_Expand.logConsole("btnCancel click", default(Color), false);
		if (Common_Expand.isTimeLock("lockCloseButton", 1f))
		{
			return;
		}
		if (this.isEnd)
		{
			return;
		}
		this.isEnd = true;
		Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded,-1f,1f);
		RectTransform rectTransform = this._gold.transform.parent as RectTransform;
		HeadInMap headInMap = HeadInMap.Instance;
		if (headInMap != null)
		{
			// Restores the header heart that Start hid.
			headInMap._heartTrans.gameObject.SetActive(true);
		}
		
		// Both this 0.4 s move back to the header position and the grpOut callback call Destroy,
		// so whichever completes first removes the shop.
		rectTransform.DOMove(HeadInMap._goldPos / this.UIScale, 0.4f, false).OnComplete(delegate
		{
			if (base.gameObject != null)
				UnityEngine.Object.Destroy(base.gameObject);
		});
		
		if (SceneManager.GetSceneByName("MapScene").isLoaded)
		{
			HeadInMap.Instance.GoldMove(false);
		}
		// Cleared at once, so purchases completing during the exit use MapsManager or a direct add
		// instead of shop coins.
		M_Functions.isShopOpen = false;
		
		Aux_BtnAni.grpOut("shop", delegate{
			Common_Expand.logConsole("shop close", default(Color), false);
			if(base.gameObject != null)
				UnityEngine.Object.Destroy(base.gameObject);
		});

		// The exit mirrors Start: title bar back to y 500, buttons sliding 2048 left with the same
		// 0.1 s stagger, curtain fading to 0.
		this._top.DOAnchorPosY(500f,.5f,false);
		GameObject[] buyButtons = this.BuyButtons;
		for (int i = 0; i < buyButtons.Length; i++)
		{
			RectTransform rect = buyButtons[i].GetComponent<RectTransform>();
			Common_Expand.delayCall(this, delegate
			{
				rect.DOAnchorPosX(-2048f, 0.5f, false).SetEase(Ease.InOutBack);
			}, (float)i*0.1f);
		}
		Image_Curtain.DOFade (0, 0.6f);
		
	}
}
