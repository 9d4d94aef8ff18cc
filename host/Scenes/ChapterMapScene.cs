using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // Build index 1, "MapScene": the chapter map (MapSceneManager + MapSystem), its header, the task canvas and the popups it opens.
    public static partial class Scenes
    {
        /// <summary>
        /// BuildChapterMap wires this scene's references as it creates them. A reference is set
        /// only once its target exists, so the popups come last.
        /// </summary>
        static void BuildChapterMap()
        {
            MainCamera();
            Make.Root("EventSystem", typeof(EventSystem));
            Sounds();
            // This one icon asset is handed to the level points, the task canvas and every popup
            // below. A second instance would split the sprites they read.
            SpriteScriptableObject icons = new SpriteScriptableObject();
            Make.Root("MapSource", typeof(MapSource)).GetComponent<MapSource>().m_LoadingCanvas = LoadingCanvas;

            // 1080 by 1920 is the layout size, and the scroll view below copies it.
            GameObject canvas = Make.Root("MapCanvas", typeof(RectTransform), typeof(Canvas));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
            // Both components sit on the canvas object, so they are created and destroyed
            // together.
            MapSceneManager manager = canvas.AddComponent<MapSceneManager>();
            MapSystem map = canvas.AddComponent<MapSystem>();
            Make.Set(manager, "mapCanvas", canvas.transform);
            // The view and the map both measured from their bottom edge (the level points' heights, MapSceneManager's content y 0).
            ScrollRect scroll = Make.Add<ScrollRect>(canvas, "ScrollView");
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(1080, 1920);
            ((RectTransform)scroll.transform).pivot = new Vector2(0.5f, 0f);
            // Content is a child of the scroll view. At 7800 tall against a 1920 view, it leaves
            // 5880 of vertical travel.
            GameObject content = Make.Child(canvas, "ScrollView/Content");
            ((RectTransform)content.transform).sizeDelta = new Vector2(1080, 7800);
            ((RectTransform)content.transform).pivot = new Vector2(0.5f, 0f);
            // ScrollRect moves only this RectTransform, so it must be the content object made just
            // above.
            scroll.content = (RectTransform)content.transform;
            // Clamped stops the content at its edges with no elastic overshoot.
            Make.Set(scroll, "m_MovementType", ScrollRect.MovementType.Clamped);
            // The manager gets three handles into one tree: the view's transform, the ScrollRect
            // itself and the content.
            Make.Set(manager, "scrollView", scroll.transform);
            Make.Set(manager, "scrollRect", scroll);
            Make.Set(manager, "content", content.transform);

            // The map's layers, back to front: far art, clouds, near art, task points, characters, then level points and doors.
            Make.Set(map, "longShot", new[] { Make.Add<Image>(content, "LongShot") });
            // Creation order under Content sets sibling order, and UI draws later siblings on top.
            // This layer must stay after LongShot and before CloseShot.
            Make.Set(map, "mediumShot", Make.Child(content, "MediumShot").transform);
            Make.Set(map, "closeShot", new[] { Make.Add<Image>(content, "CloseShot") });
            // The cloud prefab carries its own CloudControl. It is a UI element, so it needs a
            // canvas above it once placed.
            Make.Set(map, "cloudPrefab", Engine.BuildPrefab(() => Make.Root("Cloud", typeof(RectTransform), typeof(Image), typeof(CloudControl))));
            Make.Set(map, "taskPointAnimationParent", Make.Child(content, "TaskPoints").transform);
            Make.Set(map, "taskPointAnimationPrefab", TaskPoint());
            Make.Set(map, "characterAnimationParent", Make.Child(content, "Characters").transform);
            // The character's skeleton sits on the prefab root, and each of its three entries
            // lasts 1 second.
            Make.Set(map, "characterAnimationPrefab", Engine.BuildPrefab(() => SpineOn(Make.Root("Character", typeof(RectTransform)), ("RC", 1f), ("XH", 1f), ("TC", 1f)).gameObject));
            // LevelPoints is the last layer made, so level points, doors and the mascot draw above
            // the task points and characters.
            GameObject points = Make.Child(content, "LevelPoints");
            Make.Set(map, "levelPointsParent", points.transform);
            // LevelPoint builds the start popup prefab once, and every level point shares it.
            Make.Set(map, "levelPointPrefab", LevelPoint(icons));
            Make.Set(map, "doorPrefab", Door());
            // ComingSoon sits under Content, so it scrolls with the map.
            Make.Set(map, "comingSoon", Assets.Text(content, "ComingSoon", UITextIndex.ComingSoon).gameObject);

            // The mascot: entry "RC" lasts as long as MapSystem waits for it; its "yuanjian_RC" event plays the get-up sound.
            SkeletonAnimation mascot = Assets.Spine(points, "AFeng", ("xh", 1f), ("zs", 1f), ("tiao", 0.7f), ("sikao", 1f), ("CSM_RC", 1f), ("CSM_TC", 1f));
            // RC is added on its own because it is the only entry here that carries an event; its
            // 4.833 second length sets the wait.
            mascot.skeletonDataAsset.AddAnimation("RC", 4.833f, ("yuanjian_RC", 1f));
            // The control, and the talk bubble under it, hang off the mascot's path, so they move
            // with the skeleton.
            AFengControl aFeng = Make.Add<AFengControl>(points, "AFeng");
            Make.Set(aFeng, "talk", Make.Child(points, "AFeng/Talk", typeof(Image)));
            Make.Set(aFeng, "content", Make.Add<Text>(points, "AFeng/Talk/Text"));
            // MapSystem gets the skeleton's GameObject, not AFengControl.
            Make.Set(map, "aFengObject", mascot.gameObject);

            // Header: coins (child 1 the count), hearts (child 0 the icons, child 1 the next-heart countdown, child 2 "full").
            GameObject coin = Assets.Button(canvas, "Header/Coin", manager.ClickCoinButton).gameObject;
            // Icon is made before Text so the count lands at child 1.
            Make.Child(coin, "Icon", typeof(Image));
            Make.Add<Text>(coin, "Text");
            Make.Set(manager, "purchaseCoinButton", coin);
            GameObject heart = Assets.Button(canvas, "Header/Heart", manager.ClickHealthButton).gameObject;
            // Creation order fixes the indices named above: Icon (holding Unlimited and
            // Limited/Text) is 0, CountDown is 1 and Full is 2.
            Make.Child(heart, "Icon/Unlimited", typeof(Image));
            Make.Add<Text>(heart, "Icon/Limited/Text");
            Make.Add<Text>(heart, "CountDown");
            Assets.Text(heart, "Full", UITextIndex.Full);
            Make.Set(manager, "purchaseHealthButton", heart);
            // The skeleton is made first and the button after, on the same "Header/TaskList" path,
            // so both share one object.
            Assets.Spine(canvas, "Header/TaskList", ("loop", 1f), ("after", 1f));
            Make.Set(manager, "taskListButton", Assets.Button(canvas, "Header/TaskList", manager.ClickTaskList).gameObject);
            // The plate and setting buttons are wired only to the manager's click handlers; no
            // field keeps them.
            Assets.Button(canvas, "Header/Plate", manager.ClickPlateButton);
            Assets.Button(canvas, "Header/Setting", manager.ClickSetting);
            Make.Set(manager, "adsButton", Assets.Button(canvas, "Header/Ads", manager.ClickAdsButton).gameObject);
            SettingGroup(canvas);

            // TaskCanvas is built as a scene object; the next four are prefabs.
            Make.Set(manager, "taskCanvas", TaskCanvas(icons));
            Make.Set(manager, "dailyCheckCanvas", DailyCheckCanvas(icons));
            Make.Set(manager, "purchaseHealthCanvas", PurchaseHealthCanvas());
            Make.Set(manager, "plateCanvas", PlateCanvas(icons));
            Make.Set(manager, "settingCanvas", SettingCanvas());
        }

        // The setting button turns its group of music, sound and exit buttons; a switch's child 0 holds the picture it swaps in.
        static void SettingGroup(GameObject canvas)
        {
            // The control and its button share the "SettingControl/Setting" object.
            SettingControl control = Make.Add<SettingControl>(canvas, "SettingControl/Setting");
            Assets.Button(canvas, "SettingControl/Setting", control.ClickSettingButton);
            // Group is made after Setting, so it draws over it.
            GameObject group = Make.Child(canvas, "SettingControl/Group");
            Make.Set(control, "buttonGroup", group.transform);
            Make.Set(control, "musicButton", Switch(group, "Music", control.ClickMusicButton));
            Make.Set(control, "audioButton", Switch(group, "Audio", control.ClikcAudioButton));
            // Exit is a plain button with no on picture.
            Make.Set(control, "exitButton", Assets.Button(group, "Exit", control.ClickExitButton));
        }

        /// <summary>
        /// The button's own Image shows the off sprite, and child "Image" shows the on sprite over
        /// it. For "Music" these are "Music_off" and "Music_on".
        /// </summary>
        static Button Switch(GameObject group, string name, UnityAction onClick)
        {
            Button b = Assets.Button(group, name, onClick);
            b.GetComponent<Image>().sprite = Make.Sprite(name + "_off");
            Make.Add<Image>(b.gameObject, "Image").sprite = Make.Sprite(name + "_on");
            return b;
        }

        // A level point: its button opens the level's start popup; grey, yellow or green background, up to three stars.
        static GameObject LevelPoint(SpriteScriptableObject icons)
        {
            // The popup prefab is built outside the lambda, so every point built from this prefab
            // refers to the same one.
            GameObject startCanvas = LevelStartCanvas(icons);
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("LevelPoint", typeof(RectTransform));
                LevelPointControl point = go.AddComponent<LevelPointControl>();
                // RootButton's Image doubles as the background that backgroundType swaps.
                Make.Set(point, "background", RootButton(go, point.ClickSelf).GetComponent<Image>());
                Make.Set(point, "LevelStartCanvas", startCanvas);
                // CustomOutline goes on "Title" before its Text.
                Make.Add<CustomOutline>(go, "Title");
                Make.Set(point, "title", Make.Add<Text>(go, "Title"));
                Make.Set(point, "stars", new[] { Make.Add<Image>(go, "Stars/Star1"), Make.Add<Image>(go, "Stars/Star2"), Make.Add<Image>(go, "Stars/Star3") });
                // Index 0 is an empty star and index 1 a full one.
                Make.Set(point, "starType", new[] { Make.Sprite("star_empty"), Make.Sprite("star_full") });
                // Index 0 is locked, 1 current and 2 done, matching grey, yellow and green above.
                Make.Set(point, "backgroundType", new[] { Make.Sprite("point_locked"), Make.Sprite("point_current"), Make.Sprite("point_done") });
                Make.Set(point, "TaskLight", Assets.Spine(go, "TaskLight", ("loop", 1f)).gameObject);
                return go;
            });
        }

        // A chapter door; a tap walks to the next or previous chapter through the loading screen.
        static GameObject Door()
        {
            // The loading canvas is read once here and captured by every door.
            GameObject loading = LoadingCanvas;
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Door", typeof(RectTransform));
                // The door's skeleton sits on the root next to its control and button.
                SpineOn(go, ("animation", 1f));
                DoorControl door = go.AddComponent<DoorControl>();
                Make.Set(door, "loadingCanvas", loading);
                // The button is on the root, so the whole door takes the tap.
                RootButton(go, door.ClickButton);
                return go;
            });
        }

        // A task point on the map: child 0 the item base, child 1 the cloud over it.
        static GameObject TaskPoint()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("TaskPoint", typeof(RectTransform));
                // SpineOn adds components, not children, so ItemBase stays child 0 and Cloud child
                // 1.
                SpineOn(go, ("loop", 1f), ("after", 1f), ("start", 1f));
                Make.Child(go, "ItemBase", typeof(Image));
                Make.Child(go, "Cloud", typeof(Image));
                return go;
            });
        }

        // The level's start popup: its goals, the three boosters, Start and Close.
        static GameObject LevelStartCanvas(SpriteScriptableObject icons)
        {
            // The goal and booster prefabs are built once and shared by every start popup.
            GameObject target = Target();
            GameObject tool = Tool(icons);
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Popup("LevelStartCanvas");
                LevelStartCanvasManager start = go.AddComponent<LevelStartCanvasManager>();
                Make.Set(start, "shade", Make.Add<Image>(go, "Shade"));
                Make.Set(start, "window", Make.Child(go, "Window"));
                Make.Set(start, "title", Make.Add<Text>(go, "Window/Title"));
                Make.Set(start, "TargetParent", Make.Child(go, "Window/Targets").transform);
                Make.Set(start, "TargetPrefab", target);
                Make.Set(start, "ToolParent", Make.Child(go, "Window/Tools").transform);
                Make.Set(start, "ToolPrefab", tool);
                Make.Set(start, "SpriteAsset", icons);
                // Start's label is its child "Text".
                Assets.Text(Assets.Button(go, "Window/Start", start.ClickStartButton).gameObject, "Text", UITextIndex.Start);
                Assets.Button(go, "Window/Close", start.ClickCloseButton);
                return go;
            });
        }

        // A goal: its icon (which scales in) and its count.
        static GameObject Target()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Target", typeof(RectTransform));
                // The NewTween goes on "Icon" before its Image; it scales the icon in.
                Tweened(go, "Icon").AddComponent<Image>();
                Make.Add<Text>(go, "Count");
                return go;
            });
        }

        // A booster slot of the start popup: locked ("XH") until its level, then a count or a plus that opens the purchase popup.
        static GameObject Tool(SpriteScriptableObject icons)
        {
            // Each Tool prefab carries one purchase popup prefab, and every slot built from it
            // shares that prefab.
            GameObject purchase = PurchaseToolCanvas(icons);
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Tool", typeof(RectTransform));
                ToolControl tool = go.AddComponent<ToolControl>();
                // RootButton puts the Image and Button on the slot root, so the whole slot is
                // clickable.
                RootButton(go, tool.ClickSelf);
                Make.Set(tool, "icon", Make.Add<Image>(go, "Icon"));
                Make.Set(tool, "frame", Make.Child(go, "Frame", typeof(Image)));
                Make.Set(tool, "check", Make.Child(go, "Check", typeof(Image)));
                Make.Set(tool, "point", Make.Child(go, "Point", typeof(Image)));
                Make.Set(tool, "number", Make.Add<Text>(go, "Point/Number").gameObject);
                Make.Set(tool, "plus", Assets.Button(go, "Point/Plus", tool.ClickPlus).gameObject);
                // TC runs 2.5 seconds; XH runs 1 second.
                Make.Set(tool, "lockAnimation", Assets.Spine(go, "Lock", ("XH", 1f), ("TC", 2.5f)).gameObject);
                // The shade hangs under Lock, so it goes with the lock object.
                Make.Child(go, "Lock/Shade", typeof(Image));
                Make.Set(tool, "PurchaseToolCanvasPrefab", purchase);
                Make.Set(tool, "SpriteAsset", icons);
                return go;
            });
        }

        static GameObject PurchaseToolCanvas(SpriteScriptableObject icons)
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Popup("PurchaseToolCanvas");
                PurchaseToolCanvasManager buy = go.AddComponent<PurchaseToolCanvasManager>();
                Make.Set(buy, "shade", Make.Add<Image>(go, "Shade"));
                Make.Set(buy, "window", Make.Child(go, "Window"));
                Make.Set(buy, "toolName", Make.Add<Text>(go, "Window/Name"));
                Make.Set(buy, "icon", Make.Add<Image>(go, "Window/Icon"));
                Make.Set(buy, "number", Make.Add<Text>(go, "Window/Number"));
                Make.Set(buy, "description", Make.Add<Text>(go, "Window/Description"));
                Make.Set(buy, "showPrice", Make.Add<Text>(Assets.Button(go, "Window/Purchase", buy.ClickPurchaseButton).gameObject, "Text"));
                Assets.Button(go, "Window/Close", buy.ClickCloseButton);
                Make.Set(buy, "SpriteAsset", icons);
                return go;
            });
        }

        // The first map entry of a day: the week's seven days, today's gift(s) to claim, then Close.
        static GameObject DailyCheckCanvas(SpriteScriptableObject icons)
        {
            GameObject gift = Gift();
            return Engine.BuildPrefab(() =>
            {
                // No Popup here: the root has a Canvas but no AnimationPlayOrder. The staged
                // animations sit only on Confirm.
                GameObject go = Make.Root("DailyCheckCanvas", typeof(RectTransform), typeof(Canvas));
                DailyCheckCanvasManager daily = go.AddComponent<DailyCheckCanvasManager>();
                Make.Set(daily, "shade", Make.Add<Image>(go, "Shade"));
                Make.Set(daily, "DailyCheckCanvas", Make.Child(go, "Window"));
                // There are seven days, and each has a label and a gift at the same index.
                GameObject[] days = new GameObject[7], gifts = new GameObject[7];
                for (int i = 0; i < 7; i++)
                {
                    // UITextIndex.Day1 + i needs Day1 to Day7 as consecutive values. For i = 6 it
                    // gives Day1 + 6 for "Window/Day7".
                    days[i] = Assets.Text(go, "Window/Day" + (i + 1), UITextIndex.Day1 + i).gameObject;
                    // Each gift's child 0, "Checked", marks a claimed day.
                    gifts[i] = Make.Child(go, "Window/Gift" + (i + 1), typeof(Image));
                    Make.Child(gifts[i], "Checked", typeof(Image));
                }
                Make.Set(daily, "dateList", days);
                Make.Set(daily, "giftList", gifts);
                Make.Set(daily, "bigCheck", Make.Child(go, "Window/BigCheck", typeof(Image)));
                // The empty path puts the NewTween on the Close button itself.
                Make.Set(daily, "closeBtn", Tweened(Assets.Button(go, "Window/Close", daily.ClickCloseBtn).gameObject, ""));
                // Confirm is made after Window, so it draws on top.
                GameObject confirm = Make.Child(go, "Confirm", typeof(Image));
                Order(confirm);
                Make.Set(daily, "ConfirmCanvas", confirm);
                Make.Set(daily, "toolParent", Make.Child(confirm, "Gifts").transform);
                Make.Set(daily, "toolPrefab", gift);
                Assets.Text(Assets.Button(confirm, "Claim", daily.ClickClaimPrize).gameObject, "Text", UITextIndex.Claim);
                Make.Set(daily, "SpriteAsset", icons);
                // Confirm is hidden only after all its children are built, so the popup opens
                // without it.
                confirm.SetActive(false);
                return go;
            });
        }

        // A prize shown on a confirm panel: child 0 the effect, 1 the count, 2 the icon.
        static GameObject Gift()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Gift", typeof(RectTransform));
                // Creation order gives Effect child 0, Count child 1 and Icon child 2.
                Assets.Spine(go, "Effect", ("RC", 1f), ("XH", 1f));
                Make.Add<Text>(go, "Count");
                Make.Add<Image>(go, "Icon");
                return go;
            });
        }

        // Refill hearts for coins (the button's child 0 is its coin icon) or for a rewarded video.
        static GameObject PurchaseHealthCanvas()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Popup("PurchaseHealthCanvas");
                PurchaseHealthCanvasManager health = go.AddComponent<PurchaseHealthCanvasManager>();
                Make.Set(health, "shade", Make.Add<Image>(go, "Shade"));
                Make.Set(health, "window", Make.Child(go, "Window"));
                Make.Set(health, "description", Make.Add<Text>(go, "Window/Description"));
                // Coin is made before Text, so it is the button's child 0.
                GameObject buy = Assets.Button(go, "Window/Purchase", health.ClickPurchaseButton).gameObject;
                Make.Child(buy, "Coin", typeof(Image));
                Outlined(buy, "Text");
                Make.Set(health, "purchaseButton", buy);
                GameObject ads = Assets.Button(go, "Window/Ads", health.ClickAdsButton).gameObject;
                Outlined(ads, "Text");
                Make.Set(health, "adsButton", ads);
                Assets.Button(go, "Window/Close", health.ClickCloseButton);
                // The three arrays share one index: 0 is the enabled look and 1 the grey, disabled
                // look (0.5 grey).
                Make.Set(health, "buttonBackground", new[] { Make.Sprite("button_on"), Make.Sprite("button_off") });
                Make.Set(health, "buttonCoinIcon", new[] { Make.Sprite("coin_on"), Make.Sprite("coin_off") });
                Make.Set(health, "buttonTextColor", new[] { Color.white, new Color(0.5f, 0.5f, 0.5f, 1f) });
                return go;
            });
        }

        // The lucky wheel: one free spin a day, or a spin after a rewarded video; the prize shows on a confirm panel.
        static GameObject PlateCanvas(SpriteScriptableObject icons)
        {
            // This Gift prefab is separate from the one the daily check builds.
            GameObject gift = Gift();
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Popup("PlateCanvas");
                PlateCanvasManager plate = go.AddComponent<PlateCanvasManager>();
                Make.Set(plate, "shade1", Make.Add<Image>(go, "Shade"));
                Make.Set(plate, "window", Make.Child(go, "Window"));
                Make.Set(plate, "plate", Make.Child(go, "Window/Plate", typeof(Image)));
                Button start = Assets.Button(go, "Window/Start", plate.ClickStartButton);
                Button ads = Assets.Button(go, "Window/Ads", plate.ClikcAdsButton);
                // Both buttons get a NewTween on themselves and an outlined "Text" child.
                foreach (Button b in new[] { start, ads })
                {
                    Tweened(b.gameObject, "");
                    Outlined(b.gameObject, "Text");
                }
                // Only Start gets a UITextIndex string; Ads keeps its Text blank.
                Assets.Text(start.gameObject, "Text", UITextIndex.Start);
                Make.Set(plate, "startBtn", start);
                Make.Set(plate, "adsBtn", ads);
                Make.Set(plate, "closeBtn", Assets.Button(go, "Window/Close", plate.ClickCloseButton));
                // Confirm is the last sibling, so it draws over Window.
                GameObject confirm = Make.Child(go, "Confirm", typeof(Image));
                Order(confirm);
                Make.Set(plate, "ConfirmCanvas", confirm);
                Make.Set(plate, "toolParent", Make.Child(confirm, "Gifts").transform);
                Make.Set(plate, "toolPrefab", gift);
                Assets.Text(Assets.Button(confirm, "Claim", plate.ClickClaimPrize).gameObject, "Text", UITextIndex.Claim);
                Make.Set(plate, "SpriteAsset", icons);
                // Index 0 is the enabled sprite and colour; index 1 the grey, disabled pair.
                Make.Set(plate, "startButtonColor", new[] { Make.Sprite("button_on"), Make.Sprite("button_off") });
                Make.Set(plate, "startTextColor", new[] { Color.white, new Color(0.5f, 0.5f, 0.5f, 1f) });
                // Confirm starts hidden.
                confirm.SetActive(false);
                return go;
            });
        }

        // Music and sound volumes and the language.
        static GameObject SettingCanvas()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Popup("SettingCanvas");
                SettingCanvasManager setting = go.AddComponent<SettingCanvasManager>();
                Make.Set(setting, "shade", Make.Add<Image>(go, "Shade"));
                Make.Set(setting, "appearPoint", Make.Child(go, "AppearPoint"));
                Make.Set(setting, "window", Make.Child(go, "Window"));
                Slider music = Make.Add<Slider>(go, "Window/Music");
                ((RectTransform)music.transform).sizeDelta = new Vector2(500, 60);
                // A persistent listener is stored with the object, as inspector wiring is; a
                // runtime AddListener would not be saved.
                music.onValueChanged.AddPersistentListener(setting.SlideMusicButton);
                Make.Set(setting, "musicSlider", music);
                Slider audio = Make.Add<Slider>(go, "Window/Audio");
                ((RectTransform)audio.transform).sizeDelta = new Vector2(500, 60);
                audio.onValueChanged.AddPersistentListener(setting.SlideAudioButton);
                Make.Set(setting, "audioSlider", audio);
                // The language list opens from its template, whose DropDonwControl shows the open picture while it is up.
                Dropdown language = Make.Add<Dropdown>(go, "Window/Language");
                // The Image shares the Dropdown's object, and it starts on the closed sprite.
                Make.Add<Image>(go, "Window/Language").sprite = Make.Sprite("dropdown_closed");
                language.captionText = Make.Add<Text>(go, "Window/Language/Label");
                // The template gets its DropDonwControl before the Dropdown points at it.
                DropDonwControl list = Make.Add<DropDonwControl>(go, "Window/Language/Template");
                Make.Set(list, "dropDown", language);
                Make.Set(list, "dropDownState", new[] { Make.Sprite("dropdown_closed"), Make.Sprite("dropdown_open") });
                Make.Add<Text>(list.gameObject, "Item/Label");
                // m_Template is private on Dropdown, so it is set by name.
                Make.Set(language, "m_Template", list.transform);
                // The template stays inactive; Dropdown copies it when the list opens.
                list.gameObject.SetActive(false);
                // Option order matters: "中文" is index 0 and "English" index 1, and ChangeValue
                // receives that index.
                foreach (string name in new[] { "中文", "English" })
                    language.options.Add(new Dropdown.OptionData { text = name });
                language.onValueChanged.AddPersistentListener(setting.ChangeValue);
                Make.Set(setting, "dropDown", language);
                Assets.Button(go, "Window/Close", setting.ClickCloseButton);
                return go;
            });
        }

        // The task canvas (a scene object): under its shade the task list, the progress column, a task's introduction and the conversation.
        static GameObject TaskCanvas(SpriteScriptableObject icons)
        {
            // This root is not wrapped in BuildPrefab, so it exists once in the scene.
            GameObject go = Make.Root("TaskCanvas", typeof(RectTransform), typeof(Canvas));
            TaskCanvasManager task = go.AddComponent<TaskCanvasManager>();
            // Shade parents all four panels, so they are hidden or shown with it.
            GameObject shade = Make.Child(go, "Shade", typeof(Image));
            Make.Set(task, "shade", shade.GetComponent<Image>());
            Make.Set(task, "SpriteAsset", icons);
            Make.Set(task, "confirm", Make.Sprite("confirm"));

            // Only the list and the introduction get an AnimationPlayOrder; the progress column
            // and the conversation do not.
            GameObject list = Make.Child(shade, "TaskList");
            Order(list);
            Make.Set(task, "taskList", list);
            Assets.Text(list, "Title", UITextIndex.TaskList);
            Make.Set(task, "scrollView", Make.Child(list, "ScrollView").transform);
            Make.Set(task, "taskListParent", Make.Child(list, "ScrollView/Items").transform);
            Make.Set(task, "taskListItemPrefab", TaskListItem(icons));
            Make.Set(task, "noTask", Assets.Text(list, "NoTask", UITextIndex.NoTask).gameObject);
            Assets.Button(list, "Close", task.ClickTaskListCloseButton);

            GameObject progress = Make.Child(shade, "TaskProgress");
            Make.Set(task, "taskProgress", progress);
            Make.Set(task, "taskProgressParent", Make.Child(progress, "Items").transform);
            Make.Set(task, "taskProgressAppearPoint", Make.Child(progress, "AppearPoint"));
            Make.Set(task, "taskProgressFirstPoint", Make.Child(progress, "FirstPoint"));
            Make.Set(task, "taskProgressPrefab", TaskProgressItem(icons));

            GameObject intro = Make.Child(shade, "TaskIntroduction");
            Order(intro);
            Make.Set(task, "taskIntroduction", intro);
            Make.Set(task, "targetParent", Make.Child(intro, "Targets").transform);
            // This Target prefab is a second one, separate from the start popup's.
            Make.Set(task, "targetPrefab", Target());
            Assets.Text(Assets.Button(intro, "Start", task.ClickTaskIntroductionStartButton).gameObject, "Text", UITextIndex.StartTask);

            // Conversation: child 1 the dialog that scales in; Next holds its text (child 0) and arrow (child 1).
            GameObject talk = Make.Child(shade, "Conversation");
            Make.Set(task, "conversation", talk);
            // Background is made first, so Dialog is child 1.
            Make.Child(talk, "Background", typeof(Image));
            GameObject dialog = Tweened(talk, "Dialog");
            Make.Set(task, "profile", Make.Child(dialog, "Profile", typeof(Image)));
            // "Name/Text" is created before "Name" is fetched, so characterName gets the parent
            // that holds the Text.
            Make.Add<Text>(dialog, "Name/Text");
            Make.Set(task, "characterName", Make.Child(dialog, "Name"));
            Make.Set(task, "content", Make.Add<Text>(dialog, "Content"));
            GameObject next = Assets.Button(dialog, "Next", task.ClickNextPageButton).gameObject;
            // Text is made before Arrow, so Next's children are 0 and 1 as stated above.
            Assets.Text(next, "Text", UITextIndex.Next);
            Make.Child(next, "Arrow", typeof(Image));
            Make.Set(task, "conversationNextPage", next);
            GameObject skip = Assets.Button(dialog, "Skip", task.ClickSkipButton).gameObject;
            Assets.Text(skip, "Text", UITextIndex.Skip);
            Make.Set(task, "conversationSkip", skip);
            return go;
        }

        // A task of the list: child 0 its background with one progress row per goal, its awards and its Claim button.
        static GameObject TaskListItem(SpriteScriptableObject icons)
        {
            // The row and award prefabs are built once and shared by every list item.
            GameObject row = Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("ElementProgress", typeof(RectTransform));
                ElementProgressControl e = go.AddComponent<ElementProgressControl>();
                Make.Set(e, "elementImage", Make.Add<Image>(go, "Icon"));
                Make.Set(e, "elementProgressBar", Make.Add<Image>(go, "Bar"));
                Make.Set(e, "elementProgressPrecent", Make.Add<Text>(go, "Progress"));
                Make.Set(e, "elementDescription", Make.Add<Text>(go, "Description"));
                Make.Set(e, "SpriteAsset", icons);
                return go;
            });
            // An award: child 0 its amount, child 1 a timed award's minutes, then its icon.
            GameObject award = Engine.BuildPrefab(() =>
            {
                // Creation order gives Amount child 0, Timed child 1 and Icon child 2.
                GameObject go = Make.Root("Award", typeof(RectTransform));
                Make.Add<Text>(go, "Amount");
                Make.Add<Text>(go, "Timed/Minutes/Text");
                Make.Add<Image>(go, "Icon");
                return go;
            });
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("TaskListItem", typeof(RectTransform));
                TaskListItemControl item = go.AddComponent<TaskListItemControl>();
                // Background is child 0; its NewTween is added before its Image.
                GameObject background = Tweened(go, "Background");
                background.AddComponent<Image>();
                Make.Set(item, "background", background);
                Make.Set(item, "elementProgressPrefab", row);
                // The HorizontalLayoutGroup lines the awards up in a row as they are added.
                Make.Set(item, "awardArea", Make.Child(background, "Awards", typeof(HorizontalLayoutGroup)).transform);
                Make.Set(item, "awardPrefab", award);
                Button claim = Assets.Button(background, "Claim", item.ClickClaimButton);
                // The outline is added before Assets.Text writes the Claim string into the same
                // "Text".
                Outlined(claim.gameObject, "Text");
                Assets.Text(claim.gameObject, "Text", UITextIndex.Claim);
                Make.Set(item, "claimButton", claim);
                // Index 0 is the enabled sprite and colour; index 1 the grey, disabled pair.
                Make.Set(item, "claimButtonColor", new[] { Make.Sprite("button_on"), Make.Sprite("button_off") });
                Make.Set(item, "claimTextColor", new[] { Color.white, new Color(0.5f, 0.5f, 0.5f, 1f) });
                Make.Set(item, "SpriteAsset", icons);
                return go;
            });
        }

        // A goal's progress bar in the column shown after a level.
        static GameObject TaskProgressItem(SpriteScriptableObject icons)
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("TaskProgressItem", typeof(RectTransform));
                TaskProgressItemControl p = go.AddComponent<TaskProgressItemControl>();
                Make.Set(p, "elementImage", Make.Add<Image>(go, "Icon"));
                Make.Set(p, "elementProgressBar", Make.Add<Image>(go, "Bar"));
                Make.Set(p, "elementProgressPrecent", Make.Add<Text>(go, "Progress"));
                Make.Set(p, "SpriteAsset", icons);
                return go;
            });
        }

        // A popup root: a Canvas and the staged animations of its window.
        static GameObject Popup(string name)
        {
            GameObject go = Make.Root(name, typeof(RectTransform), typeof(Canvas));
            Order(go);
            return go;
        }

        // AnimationPlayOrder with the empty lists the inspector saves.
        static void Order(GameObject go)
        {
            AnimationPlayOrder order = go.AddComponent<AnimationPlayOrder>();
            Make.Set(order, "startAnimationObjectList", new List<AnimationObject>());
            Make.Set(order, "endAnimationObjectList", new List<AnimationObject>());
        }

        // NewTween at path ("" for parent itself) with the inspector's flat turn curve.
        static GameObject Tweened(GameObject parent, string path)
        {
            GameObject go = path == "" ? parent : Make.Child(parent, path);
            // An AnimationCurve with no keys evaluates to 0 at every time, so the turn stays flat.
            Make.Set(go.AddComponent<NewTween>(), "inRotCurve", new AnimationCurve());
            return go;
        }

        // A Button (with its Image) on the object itself, wired as the inspector did.
        static GameObject RootButton(GameObject go, UnityAction onClick)
        {
            // The Image gives the Button a raycast target, so taps reach it.
            go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddPersistentListener(onClick);
            return go;
        }

        static Text Outlined(GameObject parent, string path)
        {
            // The outline goes on the path before its Text.
            Make.Add<CustomOutline>(parent, path);
            return Make.Add<Text>(parent, path);
        }

        // Spine placeholder data on the object itself (Assets.Spine puts it on a child path).
        static SkeletonAnimation SpineOn(GameObject go, params (string name, float seconds)[] animations)
        {
            // SkeletonAnimation draws through a MeshRenderer on the same object.
            go.AddComponent<MeshRenderer>();
            SkeletonAnimation anim = go.AddComponent<SkeletonAnimation>();
            // Each call makes its own data asset, so entries added here stay on this object alone.
            anim.skeletonDataAsset = new SkeletonDataAsset();
            foreach (var a in animations)
                anim.skeletonDataAsset.AddAnimation(a.name, a.seconds);
            return anim;
        }
    }
}
