/*
 * Builds the level scene from scratch. It seeds the random state from the saved map level, sets up
 * the camera and the managers, then builds the HUD, the menu, the UI handler and the game board,
 * and finally adds LevelManager to the board. The hero panel (SkillManManager) is made first and
 * then shared: the HUD, the UI handler, M_GamePlay and LevelManager each receive it or its
 * transform. M_GamePlay also gets the handler, the menu and the loading canvas, and LevelPrefabs
 * fills the remaining prefabs of M_GamePlay and LevelManager.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // Build index 2, "LevelScene": the level played is PlayerPrefs MapLevel. Objects are made in the order their scripts must
    // wake and start: CameraAdjust before M_GamePlay, the singletons and the HUD (UIHeadManager.Start) before LevelManager.
    public static partial class Scenes
    {
        static void BuildLevel()
        {
            // The host's runs replay: a level starts from the same random state each time.
            Random.InitState(M_GameData.getMapLevel());
            // An orthographic size is half the visible height. At 960 the camera shows 1920 units,
            // which is twelve 160-unit cells from top to bottom.
            Camera cam = MainCamera();
            // The level's world unit is one board pixel (a cell is 160).
            cam.orthographicSize = 960f;
            // CameraAdjust is added after the size is set, so it starts from the 960 value.
            cam.gameObject.AddComponent<CameraAdjust>();
            Make.Root("EventSystem", typeof(EventSystem));
            Sounds();
            Make.Root("MarchManager", typeof(MarchManager));
            // MoveEffectManager gets its Corner prefab here, before any move effect can need it.
            Make.Root("MoveEffectManager", typeof(MoveEffectManager)).GetComponent<MoveEffectManager>().m_Corner = LevelPrefabs.Corner();
            ScoreManager score = Make.Root("ScoreManager", typeof(ScoreManager)).GetComponent<ScoreManager>();
            // Both star prefabs carry EvaluateAnim. UIStar is a world sprite and VictoryStar is a
            // UI image.
            score.m_UIStar = Engine.BuildPrefab(() => Make.Root("UIStar", typeof(SpriteRenderer), typeof(EvaluateAnim)));
            score.m_VictoryStar = Engine.BuildPrefab(() => Make.Root("VictoryStar", typeof(RectTransform), typeof(Image), typeof(EvaluateAnim)));
            Make.Root("MapManager", typeof(MapManager));

            GameObject hud = Make.Root("UIHead", typeof(RectTransform), typeof(Canvas));
            UIHeadManager head = hud.AddComponent<UIHeadManager>();
            // The hero panel is made before LevelHud because LevelHud stores it in the head's
            // m_skillManager.
            SkillManManager skill = LevelSkillMan(hud);
            LevelHud(hud, head, skill);
            // The menu is built before the board because M_GamePlay receives it as _meunManager.
            MeunManager menu = LevelMenu();

            GameObject ui = Make.Root("UIHandler", typeof(UIHandler_Level));
            UIHandler_Level handler = ui.GetComponent<UIHandler_Level>();
            Make.Set(handler, "_ui_Bottoms", new[] { Make.Child(hud, "Scaler/Bottom").transform });
            Make.Set(handler, "_ui_Tops", new[] { Make.Child(hud, "Scaler/bgFrame").transform });
            Make.Set(handler, "_ui_Hero", skill);
            Make.Set(handler, "_anim_Victory", LevelPrefabs.AnimVictory());
            // An empty array is passed rather than null, so the handler receives no extra buttons.
            Make.Set(handler, "_Buttons", new GameObject[0]);
            Make.Set(handler, "bar", Make.Child(hud, "Scaler/Bar").transform);

            GameObject board = Make.Root("GamePlay", typeof(RectTransform));
            M_GamePlay game = board.AddComponent<M_GamePlay>();
            Make.Set(game, "background", Make.Child(board, "Background").transform);
            Make.Set(game, "_uiHandler", handler);
            Make.Set(game, "_meunManager", menu);
            Make.Set(game, "SkillManege", skill);
            game.LoadingCanvas = LoadingCanvas;
            // This has to run before the fail popup is read two statements later, because this
            // method never assigns m_PopupCanvas_Fail itself.
            LevelPrefabs.FillGamePlay(game);
            // The start canvas is built from a new, unfilled SpriteScriptableObject.
            game.m_PopupCanvas_Start = LevelStartCanvas(new SpriteScriptableObject());
            // The heart purchase canvas goes on the fail popup's PopupManager_Fail component.
            Make.Set(game.m_PopupCanvas_Fail.GetComponent<PopupManager_Fail>(), "purchaseHeartCanvasPrefab", PurchaseHealthCanvas());

            // LevelManager on the board's object: what it makes for cells (keys, clouds, gifts) shares the board's frame.
            LevelManager level = board.AddComponent<LevelManager>();
            LevelPrefabs.FillLevel(level);
            // LevelManager gets the hero's transform as the position for the skill light.
            Make.Set(level, "skillLightPos", skill.transform);
        }

        // The HUD: steps, score bar with its stars, the three goals and the hero's skill panel, as UIHeadManager.Start finds them.
        static void LevelHud(GameObject hud, UIHeadManager head, SkillManManager skill)
        {
            Make.Set(head, "m_ScoreText", Make.Add<Text>(hud, "Scaler/bgFrame/Text_Scores"));
            Make.Add<Text>(hud, "Scaler/bgFrame/Step_Text");
            Make.Add<Image>(hud, "Scaler/bgFrame/ProgressBar/Bar_Gray");
            Make.Child(hud, "Scaler/bgFrame/ProgressBar/Bubble");
            Make.Add<Text>(hud, "Scaler/bgFrame/ProgressBar/Text_Score");
            GameObject[] stars = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // The stars are named Star1 to Star3 from i + 1, and each has a Light child under
                // it.
                stars[i] = Make.Child(hud, "Scaler/bgFrame/ProgressBar/Star" + (i + 1), typeof(Image));
                Make.Child(stars[i], "Light");
            }
            head.m_StarGos = stars;
            // Make.Sprites is given a base name and a count: four star sprites and thirteen skill
            // icons.
            head.m_Stars = Make.Sprites("star", 4);
            head.m_SkillIcons = Make.Sprites("skill", 13);
            Make.Add<Image>(hud, "Scaler/bgFrame/CollegeSkill/HeadImg");
            Make.Add<Text>(hud, "Scaler/bgFrame/CollegeSkill/Collections");
            Make.Add<Image>(hud, "Scaler/bgFrame/CollegeSkill/Image_Collection");
            Make.Add<Image>(hud, "Scaler/bgFrame/CollegeSkill/SkillType/SkillType_Image");
            Make.Add<Image>(hud, "Scaler/bgFrame/CollegeSkill_N/Image_Collection");
            Make.Add<Image>(hud, "Scaler/bgFrame/CollegeSkill_N/SkillType/SkillType_Image");
            Make.Set(head, "_bgFrame", Make.Child(hud, "Scaler/bgFrame").GetComponent<RectTransform>());
            Make.Set(head, "_bar", Make.Child(hud, "Scaler/Bar", typeof(Image)).GetComponent<RectTransform>());
            Make.Set(head, "_jokerAni", Assets.Spine(hud, "Scaler/Joker", ("5moves", 1.5f)));
            // The horizontal layout group lines up the goal slots side by side.
            GameObject goals = Make.Child(hud, "Scaler/Conditions", typeof(HorizontalLayoutGroup));
            for (int i = 1; i <= 3; i++)
            {
                // Each goal slot, Condition1 to Condition3, gets the same four children.
                string c = "Condition" + i + "/";
                Make.Add<Image>(goals, c + "Full");
                Make.Add<Text>(goals, c + "NeedCount");
                // The second need-count text starts hidden.
                Make.Add<Text>(goals, c + "NeedCount2").gameObject.SetActive(false);
                Make.Child(goals, c + "NeedItem", typeof(Image), typeof(Animation));
            }
            Make.Set(head, "_conditionFrame", goals.GetComponent<RectTransform>());
            Make.Set(head, "m_collectionGroup", goals.GetComponent<HorizontalLayoutGroup>());
            Make.Set(head, "m_skillManager", skill);
            // The skill shadow starts hidden.
            Image shadow = Make.Add<Image>(hud, "Scaler/SkillShadow");
            shadow.gameObject.SetActive(false);
            Make.Set(head, "skillShadowImage", shadow);
            Make.Set(head, "Text_Rate", Make.Add<Text>(hud, "Scaler/Text_Rate"));
            // Empty pair arrays are passed rather than null, so the head gets no image or text
            // pairs to swap.
            Make.Set(head, "_imagePairs", new UIImg_Spr_Pairs[0]);
            Make.Set(head, "_textPairs", new UIText_Color_Pairs[0]);
        }

        // The hero at the bottom of the HUD whose summon ("zhaohuan") launches the skill.
        static SkillManManager LevelSkillMan(GameObject hud)
        {
            GameObject go = Make.Child(hud, "Scaler/Bottom/SkillMan");
            SkillManManager skill = go.AddComponent<SkillManManager>();
            Make.Set(skill, "Text_CollectCount", Make.Add<Text>(go, "Text_CollectCount"));
            Make.Set(skill, "Image_CollectBar", Make.Add<Image>(go, "Bar"));
            Make.Set(skill, "Image_CollectOrig", Make.Add<Image>(go, "Orig"));
            Make.Set(skill, "Image_CollectFinal", Make.Add<Image>(go, "Final"));
            Make.Set(skill, "Image_CollectFill", Make.Add<Image>(go, "Fill"));
            Make.Set(skill, "m_iconList", Make.Sprites("skillIcon", 6));
            Make.Set(skill, "m_barList", Make.Sprites("skillBar", 3));
            // The hero's spine is given six animations, and the ZHAOHUAN animation added next
            // carries the "zhaohuan" event at 0.8.
            SkeletonAnimation man = Assets.Spine(go, "Man", ("RC", 1f), ("XH", 2f), ("XH_SJ", 1f), ("5bu", 1f), ("win_RC", 1f), ("lose_RC", 1f));
            man.skeletonDataAsset.AddAnimation("ZHAOHUAN", 1.5f, ("zhaohuan", 0.8f));
            Make.Set(skill, "m_Anim_SkillMan", man);
            // The scaler is the panel's own transform, which is also the transform that
            // LevelManager receives.
            Make.Set(skill, "m_scaler", go.transform);
            Make.Set(skill, "talk", Make.Child(go, "Talk"));
            Make.Set(skill, "talkPoint", Make.Child(go, "TalkPoint").transform);
            return skill;
        }

        // The menu: the menu button with music, sound and quit, and the tool buttons Tool1..5.
        static MeunManager LevelMenu()
        {
            GameObject canvas = Make.Root("MeunCanvas", typeof(RectTransform), typeof(Canvas));
            MeunManager menu = canvas.AddComponent<MeunManager>();
            Make.Set(menu, "mainMenu", Make.Child(canvas, "Menu", typeof(Image)));
            Make.Add<Image>(canvas, "Buttons/Music/Image");
            Make.Add<Image>(canvas, "Buttons/Music");
            Make.Add<Image>(canvas, "Buttons/Audio/Image");
            Make.Add<Image>(canvas, "Buttons/Audio");
            Make.Add<Image>(canvas, "Buttons/Quit");
            menu.ExitLevelCanvas = LevelPrefabs.ExitLevel();
            // One get-more tool canvas is made here and shared by all five tool buttons.
            GameObject more = LevelPrefabs.GetMoreTool();
            for (int i = 1; i <= 5; i++)
            {
                GameObject tool = Make.Child(canvas, "Tools/Tool" + i, typeof(Image));
                // Unity throws if a tag is assigned that is not defined in the project's tag list,
                // so "ToolButton" has to exist there.
                tool.tag = "ToolButton";
                // Each tool's ToolManager gets its own Count text but the same get-more canvas.
                ToolManager t = tool.AddComponent<ToolManager>();
                Make.Set(t, "m_countText", Make.Add<Text>(tool, "Count"));
                Make.Set(t, "m_GetMoreToolCanvas", more);
            }
            return menu;
        }
    }
}
