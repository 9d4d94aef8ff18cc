/*
 * Builds the map scene in which levels are picked from a vertically scrolling cloud map: a camera,
 * an event system, sounds and a MapSource holding the loading canvas, then the map canvas and the
 * header canvas. The shop and the get-more objects are made once here and the same two objects are
 * handed to both canvases, so the map's level popup and the header open the same instances. Each
 * canvas gets a newly made child for every field of its manager (MapsManager or HeadInMap) that it
 * fills.
 */
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // "MapScene" with the cloud map (MapsManager + HeadInMap), the host's option --map cloud.
    public static partial class Scenes
    {
        static void BuildCloudMap()
        {
            MainCamera();
            Make.Root("EventSystem", typeof(EventSystem));
            Sounds();
            Make.Root("MapSource", typeof(MapSource)).GetComponent<MapSource>().m_LoadingCanvas = LoadingCanvas;
            GameObject shop = Assets.Shop();
            // GetMore takes the shop object, so the shop has to be built first.
            GameObject getMore = Assets.GetMore(shop);
            CloudMapCanvas(getMore);
            CloudMapHead(shop, getMore);
        }

        // The scrolling map: clouds with level buttons built by MapsManager, the marker, the joker and the gift box.
        static void CloudMapCanvas(GameObject getMore)
        {
            // Everything visible goes under the "Scaler" child, and that child's transform is also
            // what MapsManager receives as _glbScaleTrans.
            GameObject canvas = Make.Root("MapCanvas", typeof(RectTransform), typeof(Canvas));
            MapsManager mm = canvas.AddComponent<MapsManager>();
            Make.Set(mm, "_glbScaleTrans", Make.Child(canvas, "Scaler").transform);
            Make.Set(mm, "_bgList", new Graphic[] { Make.Add<Image>(canvas, "Scaler/Bg") });
            Make.Set(mm, "_curtainList", new Graphic[] { Make.Add<Image>(canvas, "Scaler/Curtain") });
            // The screen's view; the map measured from its bottom edge (MapsManager puts content y at minus the height seen at the view's centre).
            ScrollRect scroll = Make.Add<ScrollRect>(canvas, "Scaler/View");
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(1080, 1920);
            GameObject content = Make.Child(canvas, "Scaler/View/Content");
            ((RectTransform)content.transform).pivot = new Vector2(0.5f, 0f);
            // Setting the content is what lets the ScrollRect drag it, and its bottom pivot makes
            // its position its bottom edge.
            scroll.content = (RectTransform)content.transform;
            // The map scrolls only up and down, because levels are laid out along the height of
            // the content.
            scroll.horizontal = false;
            // Clamped stops the content at its bounds, with no elastic overshoot past the first or
            // last cloud.
            Make.Set(scroll, "m_MovementType", ScrollRect.MovementType.Clamped);
            Make.Set(mm, "_scrollRect", scroll);
            Make.Set(mm, "_viewRootTrans", content.transform);
            // The clouds root and the cloud end sit inside the content, so they move with the
            // scroll.
            Make.Set(mm, "_cloudsRootTrans", Make.Child(content, "Clouds").transform);
            Make.Set(mm, "_cloudEnd", Make.Child(content, "CloudEnd", typeof(Image)).transform);
            Make.Set(mm, "CloudEnd_CN", Make.Sprite("cloud_end_cn"));
            Make.Child(canvas, "Scaler/ScreenShot");
            Make.Set(mm, "m_HeadImg", Make.Add<Image>(canvas, "Scaler/HeadImg"));
            // The step marker and the task icon are also inside the content, so they follow the
            // map as it scrolls; the task icon starts hidden.
            mm.Step = Make.Child(content, "Step", typeof(Image));
            mm.Task_Icon = Make.Child(content, "Task_Icon", typeof(Image));
            mm.Task_Icon.SetActive(false);

            // The joker that walks to the gift levels: RC in, SL_XH idle, T a jump, SL_CF throws the gift box at its event.
            SkeletonAnimation joker = Assets.Spine(content, "Joker", ("RC", 1f), ("SL_XH", 1f), ("T", 0.5f), ("TC", 1f));
            joker.skeletonDataAsset.AddAnimation("SL_CF", 1.5f, ("gift", 1f));
            Make.Set(mm, "_giftJoker", joker.gameObject.AddComponent<Map_GiftJoker>());
            // The gift box: its "TC" event opens the pack.
            SkeletonAnimation box = Assets.Spine(canvas, "Scaler/GiftBox", ("XH", 1f));
            box.skeletonDataAsset.AddAnimation("TC", 1f, ("open", 0.5f));
            // The button is made at the same path as the box's spine, so the gift box starts
            // inactive and a click on it calls MapsManager.ClickToOpenGift.
            Assets.Button(canvas, "Scaler/GiftBox", mm.ClickToOpenGift).gameObject.SetActive(false);
            Make.Set(mm, "_giftBoxAnim", box);
            // FlyGold is built once as a prefab from this factory, to act as a template for the
            // flying coins.
            Make.Set(mm, "_giftFlyGold", Engine.BuildPrefab(() => Make.Root("FlyGold", typeof(SpriteRenderer))));
            Make.Set(mm, "_TaskIconIn", Assets.Curve());
            Make.Set(mm, "_giftFlyGoldCurve", Assets.Curve());

            // Level buttons come from one prefab, and a single map style supplies two background
            // cloud prefabs, so the style array has exactly one entry.
            Make.Set(mm, "_btnLevelPfb", Assets.CloudLevelButton());
            MapStyle style = new MapStyle();
            style._bgCloudPfbs = new[] { Assets.BgCloud("CloudA"), Assets.BgCloud("CloudB") };
            Make.Set(mm, "_mapStyles", new[] { style });

            // The level popup gets the shared get-more object, the same one the header receives.
            mm.m_PopupCanvas = Assets.LevelPopup(getMore);
            mm.m_Popup_Fabulous = Assets.Fabulous();
            Make.Set(mm, "DailyBonus", Assets.DailyBonus());
            Make.Set(mm, "Go_Task", Assets.TaskPanel());
            mm._packInMap = Assets.PackInMap();
        }

        // The header: coins (the shop), hearts with the next-heart timer (more lives), the special-offer button.
        static void CloudMapHead(GameObject shop, GameObject getMore)
        {
            // The header is its own root canvas, separate from the scrolling map, so it stays in
            // place while the map moves.
            GameObject go = Make.Root("UIHead", typeof(RectTransform), typeof(Canvas));
            HeadInMap head = go.AddComponent<HeadInMap>();
            Make.Set(head, "m_Gold", Make.Add<Text>(go, "Scaler/Head/Golds/Text"));
            Make.Set(head, "m_heart", Make.Add<Text>(go, "Scaler/Head/Heart/Text"));
            Make.Set(head, "m_Timer", Make.Add<Text>(go, "Scaler/Head/Heart/Timer"));
            // The heart image and the add button are made without being assigned to any HeadInMap
            // field.
            Make.Child(go, "Scaler/Head/Heart/Heart_Image/Image", typeof(Image));
            Make.Child(go, "Scaler/Head/Heart/Add_button", typeof(Image));
            head._heartTrans = (RectTransform)Make.Child(go, "Scaler/Head/Heart").transform;
            head._goldTrans = (RectTransform)Make.Child(go, "Scaler/Head/Golds").transform;
            // The gold icon also carries a Tween component.
            head._goldImgTrans = (RectTransform)Make.Child(go, "Scaler/Head/Golds/Icon", typeof(Image), typeof(Tween)).transform;
            head._adIconFrame = Make.Child(go, "Scaler/AdIconFrame");
            Make.Set(head, "Button_ClearData", Assets.Button(go, "Scaler/Button_ClearData", head.ClearData).gameObject);
            Make.Set(head, "Text_SpecialOffer", Make.Add<Text>(go, "Scaler/SpecialOfferButton/Text"));
            // These are the same shop and get-more objects that BuildCloudMap gave to the map
            // canvas.
            head.GetMore = getMore;
            head.Shop = shop;
            head.m_SpecialOffer = Assets.SpecialOffer();
        }
    }
}
