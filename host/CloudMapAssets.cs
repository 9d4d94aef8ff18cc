/*
 * Builds placeholder prefabs for the cloud map. RegisterCloudMapAssets, called from
 * Assets.Register, registers the lock cloud prefab and one task icon sprite for each
 * SG_TaskDataType value with Resources. Each public builder returns a prefab made by
 * Engine.BuildPrefab and fills the game component's fields by name with Make.Set, pointing them at
 * children created by path. Some builders hold other prefabs in fields: LevelPopup gets its
 * GetMore from the caller, GetMore gets a shop and builds its own VideoNotReady, DailyBonus builds
 * its PopupBonus, and TaskPanel builds its card and progress prefabs. Rect, Curve and Many are
 * helpers shared by the builders.
 */
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The cloud map's prefabs: clouds, level buttons, the lock cloud, the level popup, the daily bonus, the gift pack,
    // the lives popup, the shop, the special offer and the task panel.
    public static partial class Assets
    {
        /// <summary>
        /// BuildVals writes this same path into Vals._lockClouds, so the prefab registered here and
        /// that reference stay matched only while both use this one constant.
        /// </summary>
        public const string LockCloudPath = "MapRes/LockCloud";

        // The lock cloud over the next 30 levels (Vals._lockClouds); its child plays "TC" when it opens.
        static partial void RegisterCloudMapAssets()
        {
            // The lock cloud's root needs a RectTransform and a Map_LockCloud. Its "Anim" child is
            // a Spine placeholder whose "TC" lasts 1.5 seconds.
            Resources.Register(LockCloudPath, Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("LockCloud", typeof(RectTransform), typeof(Map_LockCloud));
                Spine(go, "Anim", ("TC", 1.5f));
                return go;
            }));
            // The icon of each task goal.
            foreach (SG_TaskDataType type in System.Enum.GetValues(typeof(SG_TaskDataType)))
                Resources.Register("TaskIcons/" + type, Make.Sprite("task_" + type));
        }

        /// <summary>
        /// The cast throws InvalidCastException if go carries a plain Transform, so go must carry a
        /// RectTransform.
        /// </summary>
        static RectTransform Rect(GameObject go)
        {
            return (RectTransform)go.transform;
        }

        /// <summary>
        /// A linear curve from (0,0) to (1,1). Each call returns a new AnimationCurve, so no two
        /// fields set from it share one curve object.
        /// </summary>
        public static AnimationCurve Curve()
        {
            return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        }

        // Components T at path0, path1, ... under parent.
        static T[] Many<T>(GameObject parent, string path, int count) where T : Component
        {
            // Children are named path plus the index: Many<Text>(bg, "Text_Level", 2) makes
            // Text_Level0 and Text_Level1, and a count of 0 gives an empty array.
            T[] list = new T[count];
            for (int i = 0; i < count; i++)
                list[i] = Make.Add<T>(parent, path + i);
            return list;
        }

        // A background cloud 400 high with five level slots across it.
        public static GameObject BgCloud(string name)
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root(name, typeof(RectTransform), typeof(Map_BgCloud));
                ((RectTransform)go.transform).sizeDelta = new Vector2(1080, 400);
                Map_BgCloud cloud = go.GetComponent<Map_BgCloud>();
                RectTransform[] slots = Many<RectTransform>(go, "Slot", 5);
                // Slots sit 200 apart around the centre and alternate in height. For i from 0 to
                // 4, x is -400, -200, 0, 200 and 400, and y is 0, 60, 0, 60 and 0, all inside the
                // 1080 by 400 cloud.
                for (int i = 0; i < slots.Length; i++)
                    slots[i].anchoredPosition = new Vector2(-400 + 200 * i, (i % 2) * 60);
                Make.Set(cloud, "_attachPts", slots);
                Make.Set(cloud, "_imgs", new[] { Make.Add<Image>(go, "Img") });
                // Two random sprites, whose prefix is the cloud's name plus an underscore.
                Make.Set(cloud, "_randSprs", Make.Sprites(name + "_", 2));
                return go;
            });
        }

        // A level button: its number and a passed/current/locked picture.
        public static GameObject CloudLevelButton()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("BtnLevel", typeof(RectTransform), typeof(Map_BtnLevel), typeof(Image));
                Map_BtnLevel btn = go.GetComponent<Map_BtnLevel>();
                Make.Set(btn, "_levelText", Make.Add<Text>(go, "Text"));
                Make.Set(btn, "_stateImg", go.GetComponent<Image>());
                // The state picture is the root's own Image, and its three sprites are stored in
                // the order passed, current, locked.
                Make.Set(btn, "_stateSprs", new[] { Make.Sprite("passed"), Make.Sprite("current"), Make.Sprite("locked") });
                return go;
            });
        }

        // The level's start popup (PopupManager): title, stars, the free-booster gift, Close and Play.
        public static GameObject LevelPopup(GameObject getMore)
        {
            return Engine.BuildPrefab(() =>
            {
                // The popup's root is a Canvas. Everything else hangs under
                // Scaler/Scaler/Background_Level, which bg holds so the paths below stay short.
                GameObject go = Make.Root("PopupCanvas", typeof(RectTransform), typeof(Canvas));
                PopupManager pm = go.AddComponent<PopupManager>();
                GameObject bg = Make.Child(go, "Scaler/Scaler/Background_Level");
                Make.Child(bg, "Button_Close", typeof(Image));
                Make.Set(pm, "Text_Play", Make.Add<Text>(bg, "Play/Text"));
                Make.Child(bg, "Play/Text", typeof(Outline));
                Make.Child(bg, "Play", typeof(Image));
                // Star1 to Star3 are created under Stars_lighting but are stored in no field.
                for (int i = 1; i <= 3; i++)
                    Make.Child(bg, "Stars_lighting/Star" + i, typeof(Image));
                Make.Set(pm, "Text_Describe", Make.Add<Text>(bg, "Describe"));
                Make.Set(pm, "_textLevel", Many<Text>(bg, "Text_Level", 2));
                Make.Set(pm, "_titleBg_B", Make.Add<Image>(bg, "TitleBg_B"));
                Make.Set(pm, "_titleBgs", Many<Image>(bg, "TitleBg", 2));
                Make.Set(pm, "_titleBg_BSprs", Make.Sprites("title_b_", 2));
                Make.Set(pm, "_buttonPlaySprs", Make.Sprites("play_", 2));
                Make.Set(pm, "Light", Make.Add<Image>(bg, "Light"));
                Make.Set(pm, "xvLight", Make.Add<Image>(bg, "XvLight"));
                Make.Set(pm, "HardImages", Make.Child(bg, "HardImages"));
                Make.Child(bg, "HardImages").SetActive(false);
                Make.Set(pm, "_preitems", Many<Image>(bg, "PreItem", 3));
                Make.Set(pm, "_preItemSprs", Make.Sprites("preitem_", 4));
                // GetMore is not built here: the popup stores whichever lives-popup prefab the
                // caller passes in.
                Make.Set(pm, "GetMore", getMore);
                // The free-booster gift from level _giftStartLevel on, with its ad cool-down bar; it comes in with "RC2" unless the code sets another.
                SkeletonAnimation gift = Spine(bg, "Gift/Anim", ("RC2", 1f), ("RC3", 1f), ("XH", 1f), ("XH3", 1f), ("TC", 0.5f), ("TC2", 0.5f));
                Make.Set(gift, "_animationName", "RC2");
                Make.Set(pm, "_aniGift", gift);
                // The Gift button's click goes to pm.ui_btnGift, added as a persistent listener.
                Button(bg, "Gift", pm.ui_btnGift);
                Make.Set(pm, "_imgNoGift", Make.Child(bg, "NoGift", typeof(Image)));
                Make.Set(pm, "Text_GiftCount", Make.Add<Text>(bg, "GiftCount"));
                Make.Set(pm, "Timer", Make.Child(bg, "Timer"));
                Make.Child(bg, "Timer").SetActive(false);
                // CDBar stores the RectTransform of the Timer/CDBar image, not the Image itself.
                Make.Set(pm, "CDBar", Rect(Make.Child(bg, "Timer/CDBar", typeof(Image))));
                Make.Set(pm, "Text_CDTime", Make.Add<Text>(bg, "Timer/Text"));
                Make.Set(pm, "NoNetwork", Make.Child(bg, "NoNetwork"));
                Make.Set(pm, "noNetCutain", Make.Add<Image>(bg, "NoNetwork/Curtain"));
                // The no-network overlay has its own Spine placeholder, whose single "animation"
                // lasts 2 seconds.
                Make.Set(pm, "m_NoNetAnimation", Spine(bg, "NoNetwork/Anim", ("animation", 2f)));
                Make.Child(bg, "NoNetwork").SetActive(false);
                return go;
            });
        }

        // The "rate us" popup shown on some map starts from level 20.
        public static GameObject Fabulous()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Popup_Fabulous", typeof(RectTransform), typeof(Canvas), typeof(PopupManager_Fabulous));
                // The Light child's Spine placeholder lists no animations, so any name it plays
                // lasts the default 1 second.
                Make.Child(go, "Scaler/Scaler/Button_Close", typeof(Image)).SetActive(false);
                Make.Child(go, "Scaler/Scaler/Background/Fabulous", typeof(Image));
                Spine(go, "Scaler/Scaler/Background/Light");
                return go;
            });
        }

        // The seven-day track of the daily bonus; it opens PopupBonus with today's reward.
        public static GameObject DailyBonus()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("DailyBonus", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
                global::DailyBonus db = go.AddComponent<global::DailyBonus>();
                // Today's reward popup is built as a separate prefab and kept in the DailyBonus's
                // field, not registered by path.
                Make.Set(db, "PopupBonus", PopupBonus());
                Make.Set(db, "m_DownBg", Make.Add<Image>(go, "Scaler/DownBg"));
                Make.Set(db, "m_Curtain", Make.Add<Image>(go, "Curtain"));
                Make.Set(db, "m_upBg", Make.Add<Image>(go, "Scaler/UpBg"));
                Make.Set(db, "Lines", Make.Add<CanvasGroup>(go, "Scaler/Lines"));
                // Seven day labels, Day0 to Day6, under Scaler.
                Make.Set(db, "Days", Many<Text>(go, "Scaler/Day", 7));
                GameObject[] days = new GameObject[7];
                // One icon for each bonus box. Mathf.Min(i, 6) puts every index from 6 up under
                // Nomus6, so if BonusBoxCount is 9, Icon6, Icon7 and Icon8 all sit on the seventh
                // day.
                Image[] icons = new Image[M_Functions.BonusBoxCount];
                for (int i = 0; i < icons.Length; i++)
                {
                    // Day 7 holds three boxes.
                    string day = "Scaler/Nomus" + Mathf.Min(i, 6);
                    icons[i] = Make.Add<Image>(go, day + "/Icon" + i);
                    // Every bonus icon starts hidden.
                    icons[i].gameObject.SetActive(false);
                    // Only indices below 7 create a day object with its Box/Text and OK children,
                    // so days gets at most one entry per day. With fewer than seven boxes, the
                    // tail of days stays null.
                    if (i < 7)
                    {
                        days[i] = Make.Child(go, day);
                        Make.Child(days[i], "Box/Text", typeof(Text));
                        Make.Child(days[i], "OK", typeof(Image));
                    }
                }
                Make.Set(db, "Nomus", days);
                Make.Set(db, "BonusIcons", icons);
                Make.Set(db, "BoxIcons", Make.Sprites("box_", 7));
                Make.Set(db, "m_Curves", Curve());
                Make.Set(db, "m_todayCurves", Curve());
                return go;
            });
        }

        // Today's reward(s) and the Claim button.
        static GameObject PopupBonus()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("PopupBonus", typeof(RectTransform), typeof(Canvas));
                PopupBonus pb = go.AddComponent<PopupBonus>();
                // m_Scaler is the Scaler object itself, and m_light is the Image object under it.
                Make.Set(pb, "m_Scaler", Make.Child(go, "Scaler"));
                Make.Set(pb, "m_light", Make.Child(go, "Scaler/Light", typeof(Image)));
                Make.Child(go, "Scaler/Light").SetActive(false);
                GameObject[] slots = new GameObject[3];
                Text[] counts = new Text[3];
                Image[] icons = new Image[3];
                // Three reward slots. Each is named Bonus plus its index and has a Count text and
                // an Icon image, and each slot object is set inactive.
                for (int i = 0; i < 3; i++)
                {
                    counts[i] = Make.Add<Text>(go, "Scaler/Bonus" + i + "/Count");
                    icons[i] = Make.Add<Image>(go, "Scaler/Bonus" + i + "/Icon");
                    slots[i] = Make.Child(go, "Scaler/Bonus" + i);
                    slots[i].SetActive(false);
                }
                Make.Set(pb, "Go_Bonus", slots);
                Make.Set(pb, "Bonus_Numbers", counts);
                Make.Set(pb, "Bonus_Icons", icons);
                Make.Set(pb, "Sprite_Icons", Make.Sprites("bonus_", 6));
                Make.Set(pb, "Describe", Make.Add<Text>(go, "Scaler/Describe"));
                // The Claim button's click calls pb.ClaimPrize. GetBonus holds the Text child made
                // under the button's own object.
                Make.Set(pb, "GetBonus", Make.Add<Text>(Button(go, "Scaler/Claim", pb.ClaimPrize).gameObject, "Text"));
                return go;
            });
        }

        // The gift pack the joker's box opens at the gift levels: the "RC" events show three rewards, Close takes them.
        public static GameObject PackInMap()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("PopupPackInMap", typeof(RectTransform), typeof(Canvas));
                PopupPackInMap pack = go.AddComponent<PopupPackInMap>();
                GameObject bg = Make.Child(go, "Scaler/Scaler/Background_Level");
                Make.Add<Text>(bg, "Button_Close/Text");
                Make.Child(bg, "Button_Close", typeof(Image)).SetActive(false);
                Make.Child(bg, "Open", typeof(Image)).SetActive(false);
                GameObject[] slots = new GameObject[3];
                for (int i = 0; i < slots.Length; i++)
                {
                    slots[i] = Make.Child(bg, "Treasure" + i, typeof(CanvasGroup));
                    Make.Child(slots[i], "Image", typeof(Image));
                    foreach (string label in new[] { "Text", "Text_Name", "Text_Count" })
                        Make.Child(slots[i], label, typeof(Text));
                }
                Make.Set(pack, "_treasureList", slots);
                // m_tools is assigned directly because it is reachable from here; the other fields
                // go through Make.Set by name.
                pack.m_tools = Make.Sprites("gift_", 7);
                Make.Set(pack, "m_ButtonSpr", Make.Sprite("pack_close_wide"));
                SkeletonAnimation anim = Spine(bg, "Anim", ("XH", 1f), ("TC", 0.8f));
                // "RC" lasts 1.5 seconds and carries three events, DJRC1 at 0.6, DJRC2 at 0.9 and
                // DJRC3 at 1.2, one for each of the three treasure slots. "XH" and "TC" come from
                // the Spine call above.
                anim.skeletonDataAsset.AddAnimation("RC", 1.5f, ("DJRC1", 0.6f), ("DJRC2", 0.9f), ("DJRC3", 1.2f));
                // Setting _animationName to "RC" makes the pack start on the animation that
                // carries the reward events.
                Make.Set(anim, "_animationName", "RC");
                Make.Set(pack, "m_Anim", anim);
                return go;
            });
        }

        // The lives popup (GetMoreManager): refill with coins (the shop when short), +1 for a video.
        public static GameObject GetMore(GameObject shop)
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("GetMore", typeof(RectTransform), typeof(Canvas));
                GetMoreManager more = go.AddComponent<GetMoreManager>();
                // Each GetMore build makes its own VideoNotReady prefab, while the shop is the
                // caller's.
                more.VideoNotReady = VideoNotReady();
                more.Shop = shop;
                Make.Child(go, "Scaler/Curtain", typeof(Image));
                GameObject window = Make.Child(go, "Scaler/Scaler");
                Make.Child(window, "Button_Close", typeof(Image));
                Make.Set(more, "Text_Golds", Make.Add<Text>(window, "Background_Level/RefillLives/GoldBar/Text_Count"));
                // The video button's Aux_BtnAni (told to play its click when the cool-down ends): it scales in with its _in tween, no other tweens.
                Aux_BtnAni ads = Make.Add<Aux_BtnAni>(window, "Background_Level/AdsButton");
                // _in holds a single Tween added at the AdsButton path, the same object that
                // carries the Aux_BtnAni.
                Make.Set(ads, "_in", new[] { Make.Add<Tween>(window, "Background_Level/AdsButton") });
                // The other three tween lists are set to empty arrays rather than left unset.
                foreach (string list in new[] { "_out", "_default", "_click" })
                    Make.Set(ads, list, new Tween[0]);
                Make.Child(window, "Background_Level/AdsButton", typeof(Image));
                Make.Set(more, "CD_Mask", Make.Child(window, "Background_Level/AdsButton/CD_Mask", typeof(Image)));
                Make.Set(more, "CD_Ads", Make.Child(window, "Background_Level/AdsButton/CD_Ads"));
                Make.Set(more, "CDTimer", Make.Add<Text>(window, "Background_Level/AdsButton/CD_Ads/Text"));
                Make.Set(more, "Ads_Img", Make.Child(window, "Background_Level/AdsButton/Ads_Img", typeof(Image)));
                Make.Set(more, "Title", Make.Add<Text>(window, "Title"));
                Make.Set(more, "MSG", Make.Add<Text>(window, "Background_Level/MSG"));
                return go;
            });
        }

        // "No video ready" with its Exit button.
        static GameObject VideoNotReady()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("VideoNotReady", typeof(RectTransform), typeof(Canvas), typeof(VideoNotReady));
                Make.Child(go, "Scaler/Scaler/Background_Level/Exit", typeof(Image));
                return go;
            });
        }

        // The coin shop (ShopManager): three coin packs to buy, the shop's own coin counter, Close.
        public static GameObject Shop()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Shop", typeof(RectTransform), typeof(Canvas));
                ShopManager shop = go.AddComponent<ShopManager>();
                GameObject window = Make.Child(go, "Scaler/Scaler");
                Make.Child(window, "Background_Level");
                Make.Child(window, "Panel_Gold");
                // One buy button for each entry of Aux_UnityAndroid.productList; an empty list
                // gives no buttons.
                shop.BuyButtons = new GameObject[Aux_UnityAndroid.productList.Length];
                for (int i = 0; i < shop.BuyButtons.Length; i++)
                {
                    shop.BuyButtons[i] = Make.Child(window, "Panel_Gold/Buy" + i, typeof(Image), typeof(Button));
                    // The index i is passed as the listener's int argument when the listener is
                    // added, so Buy0 calls ui_btnBuy(0), Buy1 calls ui_btnBuy(1), and so on, with
                    // no closure over the loop variable.
                    shop.BuyButtons[i].GetComponent<Button>().onClick.AddPersistentListener<int>(shop.ui_btnBuy, i);
                }
                // ButtonClose stores the close button's object, which Button has already wired to
                // ui_btnCancel. _btnClose asks for the same path as a RectTransform.
                Make.Set(shop, "ButtonClose", Button(go, "Scaler/Top/Close", shop.ui_btnCancel).gameObject);
                Make.Set(shop, "_btnClose", Rect(Make.Child(go, "Scaler/Top/Close")));
                Make.Set(shop, "_top", Rect(Make.Child(go, "Scaler/Top")));
                Make.Set(shop, "Title", Make.Add<Text>(go, "Scaler/Top/Title"));
                Make.Set(shop, "_gold", Make.Add<Text>(go, "Scaler/Gold/Text"));
                Make.Set(shop, "_goldImgTrans_shop", Rect(Make.Child(go, "Scaler/Gold/Icon", typeof(Image))));
                Make.Set(shop, "Image_Curtain", Make.Add<Image>(go, "Curtain"));
                // The flying coin is its own prefab, carrying only a SpriteRenderer, and is kept
                // in the shop's _FlyGold.
                Make.Set(shop, "_FlyGold", Engine.BuildPrefab(() => Make.Root("FlyGold", typeof(SpriteRenderer))));
                Make.Set(shop, "_FlyGoldCurve", Curve());
                return go;
            });
        }

        // The special offer (SpecialOfferManager): 599 coins and an hour of free lives, its countdown, BUY and Close.
        public static GameObject SpecialOffer()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("SpecialOffer", typeof(RectTransform), typeof(Canvas));
                SpecialOfferManager offer = go.AddComponent<SpecialOfferManager>();
                GameObject window = Make.Child(go, "Scaler/Scaler");
                Make.Child(window, "Button_Close", typeof(Image));
                Make.Set(offer, "Cost", Make.Add<Text>(window, "BUY/Text"));
                Make.Child(window, "BUY", typeof(Image));
                // The Hero placeholder starts on "huodong_RC", and its "huodong_TC" is half as
                // long as the other two.
                Make.Set(Spine(window, "Hero", ("huodong_RC", 1f), ("huodong_XH", 1f), ("huodong_TC", 0.5f)), "_animationName", "huodong_RC");
                // The countdown text carries SpecialOfferTimeLeft on the same object and is stored
                // in no field.
                Make.Child(window, "Text", typeof(Text), typeof(SpecialOfferTimeLeft));
                // Each of these four names is both the child's name under the window and the name
                // of the field that stores it.
                foreach (string text in new[] { "Title", "OneHour", "UnlimitedLife", "TextDescribe" })
                    Make.Set(offer, text, Make.Add<Text>(window, text));
                return go;
            });
        }

        // The cloud map's task button and panel (TaskManager): a card per task and the progress popups.
        public static GameObject TaskPanel()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Go_Task", typeof(RectTransform), typeof(Canvas));
                TaskManager tm = go.AddComponent<TaskManager>();
                // Curtain and ButtonTask are buttons whose clicks go to tm.CurtainButtonClick and
                // tm.TaskButtonClick. Image_Curtain keeps the curtain's Image, and
                // Trans_ButtonTask keeps the button's RectTransform.
                Make.Set(tm, "Image_Curtain", Button(go, "Curtain", tm.CurtainButtonClick).GetComponent<Image>());
                Make.Set(tm, "Trans_ButtonTask", Rect(Button(go, "Scaler/ButtonTask", tm.TaskButtonClick).gameObject));
                Make.Set(tm, "Trans_CountTag", Rect(Make.Child(go, "Scaler/ButtonTask/CountTag", typeof(Image))));
                Make.Set(tm, "Text_Count", Make.Add<Text>(go, "Scaler/ButtonTask/CountTag/Text"));
                Make.Set(tm, "Trans_UITask", Rect(Make.Child(go, "Scaler/UITask")));
                Make.Set(tm, "Trans_Details", Rect(Make.Child(go, "Scaler/UITask/Details")));
                Make.Set(tm, "Trans_Tasks", Rect(Make.Child(go, "Scaler/UITask/Details/Tasks")));
                Make.Set(tm, "Text_Next", Make.Add<Text>(go, "Scaler/UITask/Details/Text_Next"));
                // Task_Prefab holds the card prefab's transform and TaskProcess holds the progress
                // popup prefab; both are built fresh on each TaskPanel build.
                Make.Set(tm, "Task_Prefab", TaskCard().transform);
                Make.Set(tm, "TaskProcess", TaskProgress());
                return go;
            });
        }

        // One task: its goals with their progress, its rewards, the Claim button, a timer on daily tasks.
        static GameObject TaskCard()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Task", typeof(RectTransform), typeof(Image));
                SingleTaskManager card = go.AddComponent<SingleTaskManager>();
                // The card stores its own RectTransform and Image as Trans_Task and Bg_Task.
                Make.Set(card, "Trans_Task", Rect(go));
                Make.Set(card, "Bg_Task", go.GetComponent<Image>());
                Make.Set(card, "Daily_Title", Make.Child(go, "Daily_Title", typeof(Image)));
                Make.Set(card, "Daily_Timer", Make.Child(go, "Daily_Timer"));
                Make.Set(card, "Text_Timer", Make.Add<Text>(go, "Daily_Timer/Text"));
                Make.Set(card, "Bg_Request", Make.Add<Image>(go, "Requests"));
                Make.Set(card, "Trans_Requests", Rect(Make.Child(go, "Requests")));
                Make.Set(card, "Bg_Reward", Make.Add<Image>(go, "Rewards"));
                Make.Set(card, "Trans_Rewards", Rect(Make.Child(go, "Rewards")));
                Make.Set(card, "Button_Claim", Button(go, "Claim", card.ClaimButtonClick).GetComponent<Image>());
                Make.Set(card, "Trans_Claim", Rect(Make.Child(go, "Claim")));
                // The Claim label goes through Assets.Text, so its words come from
                // UITextIndex.Claim via AutoTranslate instead of being set here.
                Make.Set(card, "Text_Claim", Assets.Text(go, "Claim/Text", UITextIndex.Claim));
                Make.Set(card, "sprite_ClaimButton", Make.Sprites("claim_", 2));
                Make.Set(card, "sprite_Task", Make.Sprites("task_bg_", 2));
                Make.Set(card, "sprite_Board", Make.Sprites("task_board_", 2));
                // Five fields, each given its own new linear curve from Curve.
                foreach (string curve in new[] { "MoveUpCurve", "MoveDownCurve", "MoveUpCurve_S", "MoveDownCurve_S", "RemoveCurve" })
                    Make.Set(card, curve, Curve());
                // Goal rows and reward cells come from the same TaskItem builder and differ only
                // in the component type they carry.
                Make.Set(card, "RequestItem_Prefab", TaskItem<SingleRequestManager>("Request").transform);
                Make.Set(card, "RewardItem_Prefab", TaskItem<SingleRewardManager>("Reward").transform);
                return go;
            });
        }

        // A goal row (icon, "n/Count", bar) or a reward cell (icon, amount).
        static GameObject TaskItem<T>(string name) where T : MonoBehaviour
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root(name, typeof(RectTransform), typeof(T));
                T item = go.GetComponent<T>();
                Make.Set(item, "_icon", Make.Add<Image>(go, "Icon"));
                Make.Set(item, "_text_count", Make.Add<Text>(go, "Count"));
                // A SingleRequestManager also gets a progress bar. Any other T gets one reward_
                // sprite for each value of SG_Task_ReqwardType, so adding a value to that enum
                // adds a sprite.
                if (item is SingleRequestManager)
                    Make.Set(item, "_bar", Make.Add<Image>(go, "Bar"));
                else
                    Make.Set(item, "_sprites", Make.Sprites("reward_", System.Enum.GetValues(typeof(SG_Task_ReqwardType)).Length));
                return go;
            });
        }

        // The popup that counts a goal's progress up after a level.
        static GameObject TaskProgress()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("TaskProcess", typeof(RectTransform), typeof(SingleTaskProcess));
                SingleTaskProcess p = go.GetComponent<SingleTaskProcess>();
                // Three fields, each given its own new linear curve for the move-in and move-out
                // motions.
                foreach (string curve in new[] { "_curve_MoveIn", "_curve_MoveOut", "_curve_MoveIn_Icon" })
                    Make.Set(p, curve, Curve());
                // _target_icon is the transform of a bare Target child that has no components
                // added.
                Make.Set(p, "_target_icon", Make.Child(go, "Target").transform);
                Make.Set(p, "_bar", Rect(Make.Child(go, "Bar", typeof(Image))));
                Make.Set(p, "_icon", Make.Add<Image>(go, "Icon"));
                Make.Set(p, "_text_count", Make.Add<Text>(go, "Count"));
                // The icon background pairs one Image with two sprites in a UIImg_Spr_Pairs, which
                // is stored as a single field.
                UIImg_Spr_Pairs bg = new UIImg_Spr_Pairs();
                bg._img = Make.Add<Image>(go, "IconBg");
                bg._sprs = Make.Sprites("progress_bg_", 2);
                Make.Set(p, "_icon_bg_pair", bg);
                return go;
            });
        }
    }
}
