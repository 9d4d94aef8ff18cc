/*
 * Builds placeholder prefabs for the level scene and registers the pooled effects under their
 * resource paths. Assets.RegisterLevelAssets sends each effect name through Effect, which wraps a
 * builder in Engine.BuildPrefab, registers the result under "LevelRes/Effects/<name>" and returns
 * it so the caller can add animations or set fields on it afterwards. LevelPrefabs.FillGamePlay
 * and FillLevel fill an M_GamePlay and a LevelManager with prefabs made the same way. Each builder
 * creates a root with Make.Root, adds children by path with Make.Child or Make.Add, and sets
 * fields by name with Make.Set. SpineOn gives objects placeholder SkeletonDataAssets whose
 * animation lengths and timed events the game's scripts wait for. The obstacles share one lazily
 * built data asset held in s_obstacleArt.
 */
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    // The effects PoolMaster loads from LevelRes/Effects/<PoolType>.
    public static partial class Assets
    {
        /// <summary>
        /// Registers every level effect, each under its own path. Most effects need nothing after
        /// Effect; the few that hold references to their own components have those fields set here
        /// on the returned prefab.
        /// </summary>
        static partial void RegisterLevelAssets()
        {
            // The game despawns these itself; the break effects go when their animation ends.
            foreach (string name in new[] { "ItemDeadEffect", "FlyCookie", "FlyDonut", "FlyPearl", "ItemCollectEffect", "ItemMoveEffect", "Task_EffectFly" })
                Effect(name, null);
            // Aux_SpineFx is added to the root next to the placeholder SkeletonAnimation, which is
            // the animation whose end removes the break effect.
            foreach (string name in new[] { "StoneBreak", "StoneBreak_Color", "BookBreak_Normal", "IceBoxBreak" })
                Effect(name, typeof(Aux_SpineFx));
            // The helpers who fly over the board for a hero skill: "QQ" in their landing ("CF") makes the pieces.
            foreach (string name in new[] { "ALe_Effect", "HawkMother_Effect", "Pig_Effect" })
                Effect(name, null).GetComponent<SkeletonAnimation>().skeletonDataAsset.AddAnimation("CF", 1f, ("QQ", 0.3f));
            // For MultyExPlosionEffect, Effect builds the root through LevelPrefabs.Explosion,
            // which already carries the script and its Spine data, so Effect adds neither again.
            Effect("MultyExplosionEffect", typeof(MultyExPlosionEffect));
            Effect("Task_Effect", typeof(TaskEffect));
            // The three skill balls differ only in name; all use the SkillBall script.
            foreach (string ball in new[] { "SkillBall_Y", "SkillBall_G", "SkillBall_R" })
                Effect(ball, typeof(SkillBall));
            // Effect has already added FlyMacaroonEffect with its own sprite renderer in
            // m_macaroonSprite; here its "_sprites" field gets the two sprites from
            // Make.Sprites("macaroon", 2).
            Make.Set(Effect("FlyMacaroon", typeof(FlyMacaroonEffect)).GetComponent<FlyMacaroonEffect>(), "_sprites", Make.Sprites("macaroon", 2));
            // The bear manager and the ice cream blast below both need m_animation to point at the
            // SkeletonAnimation that Effect put on the same root, so it is looked up on the prefab
            // and set by name.
            DragonBearManager bear = Effect("EggBorn", typeof(DragonBearManager)).GetComponent<DragonBearManager>();
            Make.Set(bear, "m_animation", bear.GetComponent<SkeletonAnimation>());
            IceCreamBlastEffect ice = Effect("IceCreamBlast", typeof(IceCreamBlastEffect)).GetComponent<IceCreamBlastEffect>();
            Make.Set(ice, "m_animation", ice.GetComponent<SkeletonAnimation>());
            // The spray lands within the 1.3 s the board waits after an ice cream goes off.
            ice.GetComponent<SkeletonAnimation>().skeletonDataAsset.AddAnimation("penshe", 0.4f);
            // Score_Show is registered directly rather than through Effect. It gets no
            // SkeletonAnimation, only a Canvas, a Text child and a legacy Animation, which are the
            // references ScoreShowManager is given.
            Resources.Register("LevelRes/Effects/Score_Show", Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Score_Show", typeof(RectTransform), typeof(Canvas), typeof(ScoreShowManager));
                Make.Set(go.GetComponent<ScoreShowManager>(), "Text_Score", Make.Add<Text>(go, "Text_Score"));
                Make.Set(go.GetComponent<ScoreShowManager>(), "m_animation", go.AddComponent<Animation>());
                return go;
            }));
        }

        // A pooled effect: Spine placeholder art (the explosion with the lightning and skill events), and its script if any.
        static GameObject Effect(string name, System.Type script)
        {
            // The builder lambda captures name and script. Everything inside it is part of the
            // prefab the engine builds.
            GameObject prefab = Engine.BuildPrefab(() =>
            {
                GameObject go = script == typeof(MultyExPlosionEffect) ? LevelPrefabs.Explosion(name) : Make.Root(name);
                // Explosion already added a SkeletonAnimation. Without this check that root would
                // get a second one and a second MeshRenderer.
                if (go.GetComponent<SkeletonAnimation>() == null)
                    LevelPrefabs.SpineOn(go);
                // FlyMacaroonEffect needs its sprite renderer set at the moment it is added, so it
                // takes this branch and skips the generic one.
                if (script == typeof(FlyMacaroonEffect))
                    Make.Set(go.AddComponent<FlyMacaroonEffect>(), "m_macaroonSprite", go.AddComponent<SpriteRenderer>());
                else if (script != null && go.GetComponent(script) == null)
                    go.AddComponent(script);
                return go;
            });
            // The prefab is registered before it is returned, so later changes a caller makes to
            // it, such as added animations or set fields, apply to what PoolMaster loads.
            Resources.Register("LevelRes/Effects/" + name, prefab);
            return prefab;
        }
    }

    // The level scene's prefabs, as its scripts' fields hold them: floors, pieces, obstacles, effects and popups.
    public static class LevelPrefabs
    {
        // Spine placeholder data on the object itself: animation name -> seconds (others last 1 s).
        public static SkeletonAnimation SpineOn(GameObject go, params (string name, float seconds)[] animations)
        {
            // Each call creates a fresh SkeletonDataAsset. Animations added to one object's art
            // therefore show up on no other object unless the asset itself is shared, as Obstacle
            // does.
            SkeletonAnimation anim = go.AddComponent<SkeletonAnimation>();
            go.AddComponent<MeshRenderer>();
            anim.skeletonDataAsset = new SkeletonDataAsset();
            // Each tuple becomes an animation with no events. Callers that need timed events add
            // them afterwards with the longer AddAnimation form.
            foreach (var a in animations)
                anim.skeletonDataAsset.AddAnimation(a.name, a.seconds);
            return anim;
        }

        // A popup's out tween: disabled until the game replays it, then the inspector's end call (ui_destroy).
        static Tween Out(GameObject go, string path, UnityAction onEnd)
        {
            // Make.Add creates the Tween on the child at path, here always "Scaler". It runs from
            // Vector3.one to Vector3.zero.
            Tween t = Make.Add<Tween>(go, path);
            t._from = Vector3.one;
            t._to = Vector3.zero;
            t._onEnd.AddPersistentListener(onEnd);
            // LevelTarget is the one caller that turns this tween back on at build time, with a
            // delay, so that popup closes itself.
            t.enabled = false;
            return t;
        }

        // A lightning or skill effect: "launch" when the bolt lands, "tihuan" when the helper's shot does.
        public static GameObject Explosion(string name)
        {
            GameObject go = Make.Root(name, typeof(MultyExPlosionEffect));
            // Explosion's root gets one SpineOn data asset; the loop below adds the three 1 s
            // animations that fire "launch" at 0.5 s.
            SkeletonAnimation anim = SpineOn(go);
            foreach (string a in new[] { M_Functions.AniamtionAction.lighting_5, M_Functions.AniamtionAction.harvestLightning, M_Functions.AniamtionAction.Boss_AddBlood })
                anim.skeletonDataAsset.AddAnimation(a, 1f, ("launch", 0.5f));
            // The shoot animation is also 1 s long, but its event "tihuan" fires at 0.5 s instead
            // of "launch".
            anim.skeletonDataAsset.AddAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, 1f, ("tihuan", 0.5f));
            return go;
        }

        // ---- the board (M_GamePlay) ----

        public static void FillGamePlay(M_GamePlay game)
        {
            // Two floor prefabs, each built by the same Floor builder and differing only in name.
            game.m_Floors = new[] { Floor("Floor0"), Floor("Floor1") };
            // Four slots: a Spine-only FourMarch, the five piece, a slot holding no prefab, and a
            // CrossMarch piece. The slot order is kept as listed.
            game.m_MultyItems = new[]
            {
                Engine.BuildPrefab(() => { GameObject go = Make.Root("FourMarch"); SpineOn(go); return go; }),
                FivePiece(),
                null,
                Piece("CrossMarch", M_ItemColor.Color_Null, M_ItemType.CrossMarch)
            };
            // Ten special items, whose array index is the position listed. Only Specail, CookieDog
            // and CookieClown are built with stone false, so their collider sits on "Item" rather
            // than the root.
            game.m_SpecialItems = new[]
            {
                Obstacle("Specail", M_ItemType.Specail, M_ItemColor.Color_specail_Pos1, false),
                Dragon(M_ItemColor.Color_Dragon1),
                ColorBomb(),
                Obstacle("DeriveBox", M_ItemType.DeriveBox, M_ItemColor.Color_DeriveBox, true),
                Obstacle("CookieDog", M_ItemType.CookieDog, M_ItemColor.Color_specail_Pos1, false),
                Obstacle("PearlShell", M_ItemType.PearlShell, M_ItemColor.Color_PearlShell, true),
                Macaroon(),
                Obstacle("CookieClown", M_ItemType.CookieClown, M_ItemColor.Color_specail_Pos1, false),
                Obstacle("Hen", M_ItemType.Item_Hen, M_ItemColor.Color_Item_Hen, true),
                Obstacle("IceCream", M_ItemType.IceCream, M_ItemColor.Color_IceCream, true)
            };
            // Seventeen slots: 0 to 4 are set one by one, and the loop fills 5 to 10 with books
            // and 11 to 16 with stones. For example, i = 0 gives slot 5 "Book_0" and slot 11
            // "Stone_0", and i = 5 gives slot 10 "Book_5" and slot 16 "Stone_5".
            game.m_Blocks = new GameObject[17];
            game.m_Blocks[0] = Obstacle("Stone", M_ItemType.Stone, M_ItemColor.Color_Null, true);
            game.m_Blocks[1] = Lock();
            game.m_Blocks[2] = Obstacle("Book", M_ItemType.Book, M_ItemColor.Color_Book, true);
            game.m_Blocks[3] = Obstacle("SantaGift", M_ItemType.SantaGift, M_ItemColor.Color_Null, true);
            game.m_Blocks[4] = Obstacle("BombBox", M_ItemType.BombBox, M_ItemColor.Color_Null, true);
            for (int i = 0; i < 6; i++)
            {
                // Enum arithmetic: M_ItemType.Book_G + i is the i-th value after Book_G, and the
                // same applies to the colour and to Stone_G.
                game.m_Blocks[5 + i] = Obstacle("Book_" + i, M_ItemType.Book_G + i, M_ItemColor.Color_Book_G + i, true);
                game.m_Blocks[11 + i] = Obstacle("Stone_" + i, M_ItemType.Stone_G + i, M_ItemColor.Color_Null, true);
            }
            // Lightning, LightningHarvest and HarvestFx are three separate prefabs with identical
            // Explosion art, differing only in root name.
            game.m_lightning = Engine.BuildPrefab(() => Explosion("Lightning"));
            game.m_LightningHarvest = Engine.BuildPrefab(() => Explosion("LightningHarvest"));
            // m_harvestFx and the other fields set through Make.Set are assigned by name rather
            // than by direct member access.
            Make.Set(game, "m_harvestFx", Engine.BuildPrefab(() => Explosion("HarvestFx")));
            game.m_Tool = Tool();
            game.m_Flag = Engine.BuildPrefab(() => { GameObject go = Make.Root("Flag"); SpineOn(go); return go; });
            Make.Set(game, "Prefab_ItemMachine", ItemMachine());
            game.BuyMoves = BuyMoves();
            game.m_PopupCanvas_Victory = Victory();
            game.m_PopupCanvas_Fail = Fail();
            // All six swap curves become the same straight line from (0, 0) to (1, 1).
            foreach (string curve in new[] { "Curve_Shine_ItemSwap", "Curve_SwapItem_Advance_Move_Down", "Curve_SwapItem_Advance_Scale_Down",
                "Curve_SwapItem_Advance_Rotate_Down", "Curve_SwapItem_Advance_Scale_Up", "Curve_SwapItem_Scale_Up" })
                Make.Set(game, curve, new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        }

        // A board cell: its floor picture, the lower layer (ice, cookies) and the scorched layer.
        static GameObject Floor(string name)
        {
            // The floor is a RectTransform root with a SquareManager. Its three sprite renderers
            // are children named Lower, Lower2 and Floor.
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root(name, typeof(RectTransform), typeof(SquareManager));
                SquareManager sq = go.GetComponent<SquareManager>();
                // Eight lower-layer sprites from the "lower" prefix.
                sq.m_lowerSprites = Make.Sprites("lower", 8);
                sq.m_lowerSpriteRender = Make.Add<SpriteRenderer>(go, "Lower");
                sq.m_lowerSpriteRender2 = Make.Add<SpriteRenderer>(go, "Lower2");
                Make.Set(sq, "m_floorSprite", Make.Add<SpriteRenderer>(go, "Floor"));
                // Nine floor colours, all white.
                Color[] colors = new Color[9];
                for (int i = 0; i < colors.Length; i++)
                    colors[i] = Color.white;
                Make.Set(sq, "FloorColors", colors);
                return go;
            });
        }

        // The piece's root: ItemManager with its kind and colour, and the "Item" child (picture, legacy animation).
        static ItemManager PieceRoot(string name, M_ItemColor color, M_ItemType type)
        {
            // PieceRoot is not wrapped in BuildPrefab itself; it runs inside the builders of
            // Piece, FivePiece, Dragon and Obstacle.
            GameObject go = Make.Root(name, typeof(ItemManager));
            ItemManager item = go.GetComponent<ItemManager>();
            item.m_Color = color;
            item.ItemType = type;
            // The sprite renderer and the legacy Animation below are both added at the "Item"
            // path. The callers then add more components to "Item" through Make.Child.
            item.m_spriteRenderer = Make.Add<SpriteRenderer>(go, "Item");
            Make.Add<Animation>(go, "Item");
            // Seven sprites from the prefix name + "_". The row and column sprites, the scorched
            // sprite and the icing sprite follow the same name + suffix pattern.
            item.m_sprites = Make.Sprites(name + "_", 7);
            item.m_newSprChange = new[] { Make.Sprite(name + "_row"), Make.Sprite(name + "_column") };
            item.m_ScorechedSprite = Make.Sprite(name + "_scorched");
            Make.Set(item, "m_sprite_Icing", Make.Sprite(name + "_icing"));
            Make.Set(item, "m_tag_four_sprite", Make.Sprite("tag_four"));
            return item;
        }

        // A piece a press reaches: AnimationPlay and a cell-sized collider on its "Item".
        public static GameObject Piece(string name, M_ItemColor color, M_ItemType type)
        {
            return Engine.BuildPrefab(() =>
            {
                ItemManager item = PieceRoot(name, color, type);
                // The 160 x 160 collider on "Item" is what the mouse press in GameHost.Tap reaches
                // through BoxCollider2D.
                Make.Child(item.gameObject, "Item", typeof(AnimationPlay), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(160, 160);
                return item.gameObject;
            });
        }

        // The five piece: its "Item" is the Spine bomb whose "yuanjian_tiao" event sends out the shine.
        static GameObject FivePiece()
        {
            return Engine.BuildPrefab(() =>
            {
                // The five piece uses Color_Multy, and its "Item" gets MultyExPlosionEffect_5 in
                // place of AnimationPlay.
                ItemManager item = PieceRoot("FiveMarch", M_ItemColor.Color_Multy, M_ItemType.FiveMarch);
                GameObject pic = Make.Child(item.gameObject, "Item", typeof(MultyExPlosionEffect_5), typeof(BoxCollider2D));
                pic.GetComponent<BoxCollider2D>().size = new Vector2(160, 160);
                // The idle loop and the hint each last 1 s and have no events.
                SkeletonAnimation anim = SpineOn(pic, (M_Functions.AniamtionAction.xunhuan_5, 1f), (M_Functions.AniamtionAction.hint_5, 1f));
                // Seven explosion variants: baozha_5 followed by each suffix, the last being
                // baozha_5 itself. Each lasts 1.2 s and fires "yuanjian_tiao" at 0.4 s.
                foreach (string colour in new[] { "_lan", "_hong", "_lv", "_cheng", "_zi", "_huang", "" })
                    anim.skeletonDataAsset.AddAnimation(M_Functions.AniamtionAction.baozha_5 + colour, 1.2f, ("yuanjian_tiao", 0.4f));
                // The starting animation is the idle loop, and loop stays on so the bomb keeps
                // playing it until another animation is set.
                Make.Set(anim, "_animationName", M_Functions.AniamtionAction.xunhuan_5);
                anim.loop = true;
                return item.gameObject;
            });
        }

        // A dragon: egg in its nest, then the baby (Item/Dragon) that flies off when grown.
        static GameObject Dragon(M_ItemColor stage)
        {
            // The egg break prefab is built once for each Dragon call, outside the inner builder,
            // so every dragon from one call refers to the same prefab. FillGamePlay and FillLevel
            // each call Dragon and so get separate ones.
            GameObject eggBreak = Engine.BuildPrefab(() => { GameObject go = Make.Root("DragonEggBreak", typeof(DragonEggEffect)); SpineOn(go); return go; });
            return Engine.BuildPrefab(() =>
            {
                ItemManager item = PieceRoot("Dragon", stage, M_ItemType.Dragon);
                Make.Child(item.gameObject, "Item", typeof(AnimationPlay), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(160, 160);
                // The baby sits at Item/Dragon under the piece's "Item". Its three animations,
                // LD_XH, baoza_2 and LD_fei, last 1 s each.
                GameObject baby = Make.Child(item.gameObject, "Item/Dragon");
                SpineOn(baby, ("LD_XH", 1f), ("baoza_2", 1f), ("LD_fei", 1f));
                baby.AddComponent<DragonManager>().DragonEggBreakEffect = eggBreak;
                Make.Child(item.gameObject, "Item/DragonNest", typeof(SpriteRenderer));
                Make.Child(item.gameObject, "Item/DragonEgg", typeof(SpriteRenderer));
                return item.gameObject;
            });
        }

        // The Spine art the obstacles share, with the events their scripts wait for.
        static SkeletonDataAsset s_obstacleArt;

        /// <summary>
        /// Six animations, each with one event. It is built only once, the first time Obstacle
        /// needs it.
        /// </summary>
        static SkeletonDataAsset ObstacleArt()
        {
            SkeletonDataAsset art = new SkeletonDataAsset();
            art.AddAnimation("hezi_1_TC", 1f, ("CX_yuanjian", 0.5f));
            art.AddAnimation("exit", 1f, ("titu", 0.4f));
            art.AddAnimation("chufa", 1f, ("tuxue", 0.5f));
            art.AddAnimation("3_jiangluo", 1f, ("YJxiaoshi", 0.5f));
            art.AddAnimation("xiangzi_1_TZ", 0.6f, ("shuzi", 0.3f));
            art.AddAnimation("xiangzi_BZ_RC", 1f, ("UI", 0.6f));
            return art;
        }

        // An obstacle or collectable on the board: ItemManager and StoneManager on the root (a tool's tap reaches the root's
        // collider), its Spine "Item" and the "Image" a plain block shows, the bomb box's "Power/Text".
        static GameObject Obstacle(string name, M_ItemType type, M_ItemColor color, bool stone)
        {
            return Engine.BuildPrefab(() =>
            {
                ItemManager item = PieceRoot(name, color, type);
                GameObject go = item.gameObject;
                GameObject pic = Make.Child(go, "Item");
                SkeletonAnimation anim = SpineOn(pic);
                // The first obstacle built creates the shared asset, and every later one reuses
                // that same instance, replacing the empty data asset SpineOn just made. An
                // animation added to any obstacle's art would therefore appear on all of them.
                anim.skeletonDataAsset = s_obstacleArt ?? (s_obstacleArt = ObstacleArt());
                if (stone)
                {
                    // Stone-type obstacles get StoneManager linked to the root's ItemManager,
                    // three block sprites from name + "_block", and the collider on the root.
                    StoneManager s = go.AddComponent<StoneManager>();
                    s.m_itemManager = item;
                    s.m_sprites = Make.Sprites(name + "_block", 3);
                    go.AddComponent<BoxCollider2D>().size = new Vector2(160, 160);
                }
                else
                {
                    // Other obstacles get AnimationPlay and the collider on "Item", the same as a
                    // plain piece.
                    pic.AddComponent<AnimationPlay>();
                    pic.AddComponent<BoxCollider2D>().size = new Vector2(160, 160);
                }
                // The plain-block "Image" starts inactive.
                Make.Child(go, "Image", typeof(SpriteRenderer)).SetActive(false);
                // Power/Text is added to every obstacle, not only the bomb box.
                Make.Child(go, "Power/Text", typeof(TextMesh), typeof(MeshRenderer));
                return go;
            });
        }

        // The rope lock laid over a cell (SquareManager puts it under the floor).
        static GameObject Lock()
        {
            return Engine.BuildPrefab(() =>
            {
                // The lock has no ItemManager, only a LockManager with a Spine "Item" and a sprite
                // "Image".
                GameObject go = Make.Root("Lock", typeof(LockManager));
                SpineOn(Make.Child(go, "Item"));
                Make.Child(go, "Image", typeof(SpriteRenderer));
                return go;
            });
        }

        // The colour-bomb cake over 2x2 cells.
        static GameObject ColorBomb()
        {
            return Engine.BuildPrefab(() =>
            {
                // No ItemManager: the cake is no board piece (CheckTags would take an "Items" object no cell holds).
                GameObject go = Make.Root("ColorBomb", typeof(ColorBombManager));
                // The cake's Spine data is on its "Item" child, not on the root that holds
                // ColorBombManager.
                SpineOn(Make.Child(go, "Item"));
                return go;
            });
        }

        // The macaroon plates with the cakes the player collects (each cake's bone "mkl" is where it flies from).
        static GameObject Macaroon()
        {
            // The cake prefab is built before the plates so that MacaroonManager's macaroonCake
            // field can refer to it.
            GameObject cake = Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("MacaroonCake", typeof(MacaroonCake));
                // cakeAnim is the SkeletonAnimation SpineOn returns. "3_boom" lasts 1 s and
                // "2_jump" 0.5 s.
                Make.Set(go.GetComponent<MacaroonCake>(), "cakeAnim", SpineOn(go, ("3_boom", 1f), ("2_jump", 0.5f)));
                // "4_collect" lasts 1 s and fires "collect" at 0.5 s.
                go.GetComponent<SkeletonAnimation>().skeletonDataAsset.AddAnimation("4_collect", 1f, ("collect", 0.5f));
                return go;
            });
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Macaroon");
                MacaroonManager m = go.AddComponent<MacaroonManager>();
                // Both plates get identical animations: "2_pia" 1 s, "2_jump" 0.5 s and "1_wait" 1
                // s.
                Make.Set(m, "m_MacaroonPlateAnim1", SpineOn(Make.Child(go, "Plate1"), ("2_pia", 1f), ("2_jump", 0.5f), ("1_wait", 1f)));
                Make.Set(m, "m_MacaroonPlateAnim2", SpineOn(Make.Child(go, "Plate2"), ("2_pia", 1f), ("2_jump", 0.5f), ("1_wait", 1f)));
                Make.Set(m, "macaroonCake", cake);
                // cakesTrans holds the transform of the empty "Cakes" child.
                Make.Set(m, "cakesTrans", Make.Child(go, "Cakes").transform);
                return go;
            });
        }

        // A machine over a column that drops a piece every few moves.
        static GameObject ItemMachine()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("ItemMachine", typeof(ItemMachineManager));
                ItemMachineManager m = go.GetComponent<ItemMachineManager>();
                // The machine's Spine sits on the "Machine" child: "diaoluo" and "shuzitiao", 0.5
                // s each.
                Make.Set(m, "m_animation", SpineOn(Make.Child(go, "Machine"), ("diaoluo", 0.5f), ("shuzitiao", 0.5f)));
                Make.Set(m, "m_ItemAnimation", Make.Add<Animation>(go, "ItemFlag"));
                Make.Set(m, "Text_Step", Make.Child(go, "Step", typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>());
                Make.Set(m, "Text_ItemFlag", Make.Child(go, "ItemFlag/Text", typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>());
                Make.Set(m, "Image_Item", Make.Add<SpriteRenderer>(go, "ItemFlag/Image"));
                // Each of the five sprite fields gets nine sprites, using its own field name as
                // the prefix.
                foreach (string f in new[] { "Sprite_CrossMarchItems", "Sprite_FourMarch_ColumnItems", "Sprite_FourMarch_RowItems", "Sprite_SpecialItems", "Sprite_NormalItems" })
                    Make.Set(m, f, Make.Sprites(f, 9));
                return go;
            });
        }

        // The tool over the board: hammer, broom, cap, swap hand, mirror; "launch" when it hits.
        static GameObject Tool()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Tool", typeof(ToolAnimation));
                // The tool's four plain animations have no events; only the three launch
                // animations below fire "launch", at 0.6 s.
                SkeletonAnimation anim = SpineOn(go, ("MagicCap_End", 0.6f), ("Hand_Idle", 1f), ("Hand_Move", 0.5f), ("Mirror_Launch_Top", 1f));
                foreach (string a in new[] { "Hammer_Launch", "FlyBroom_Launch", "MagicCap_Launch" })
                    anim.skeletonDataAsset.AddAnimation(a, 1f, ("launch", 0.6f));
                return go;
            });
        }

        // ---- popups of the board ----

        // Out of moves: buy five more (PlayOn), by ad, or close.
        static GameObject BuyMoves()
        {
            return Engine.BuildPrefab(() =>
            {
                // Every part of the popup sits under the "Scaler/Scaler/Background_Level/" prefix
                // held in bg.
                GameObject go = Make.Root("BuyMoves", typeof(RectTransform), typeof(Canvas), typeof(BuyMovesManager));
                BuyMovesManager buy = go.GetComponent<BuyMovesManager>();
                string bg = "Scaler/Scaler/Background_Level/";
                Make.Child(go, bg + "Button_Close", typeof(Image));
                Make.Add<Text>(go, bg + "PlayOn/GoldBar/Text_Count");
                // Assets.Button ties the Ads button to buy.ClickAdsButton, and adsButton holds
                // that button's GameObject.
                Make.Set(buy, "adsButton", Assets.Button(go, bg + "Ads", buy.ClickAdsButton).gameObject);
                Make.Set(buy, "buttonBackground", Make.Sprites("ads", 2));
                // Three goal slots, Goal1 to Goal3, each with Target, Text_Count, Image,
                // Image_Leak and Image_Full.
                for (int i = 1; i <= 3; i++)
                {
                    string g = bg + "Goals/Goal" + i + "/";
                    Make.Add<Image>(go, g + "Target");
                    Make.Add<Text>(go, g + "Text_Count");
                    Make.Add<Image>(go, g + "Image");
                    Make.Add<Image>(go, g + "Image_Leak");
                    Make.Add<Image>(go, g + "Image_Full");
                }
                Make.Child(go, bg + "GoalBoss");
                // _out holds a single tween on "Scaler" that calls buy.ui_destroy when it ends.
                Make.Set(buy, "_out", new[] { Out(go, "Scaler", buy.ui_destroy) });
                Make.Set(buy, "Text_Desribe", Assets.Text(go, bg + "Describe", UITextIndex.Buy5Move));
                Make.Set(buy, "Text_ReviveAds", Assets.Text(go, bg + "Ads/Text", UITextIndex.Continue));
                Make.Set(buy, "Text_ReviveGolds", Assets.Text(go, bg + "PlayOn/Text", UITextIndex.Continue));
                // The VideoNotReady prefab is built inside the BuyMoves builder, and
                // BuyMovesManager holds it in a field.
                Make.Set(buy, "VideoNotReady", Engine.BuildPrefab(() =>
                {
                    GameObject v = Make.Root("VideoNotReady", typeof(RectTransform), typeof(Canvas), typeof(VideoNotReady));
                    Make.Child(v, "Scaler/Scaler/Background_Level/Exit", typeof(Image));
                    return v;
                }));
                return go;
            });
        }

        // The win: stars lit one by one, then Next.
        static GameObject Victory()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("PopupCanvas_Victory", typeof(RectTransform), typeof(Canvas), typeof(PopupManager_Victory));
                PopupManager_Victory v = go.GetComponent<PopupManager_Victory>();
                string bg = "Scaler/Scaler/Background_Level/";
                // Stars Star1 to Star3 are created under Stars_lighting.
                for (int i = 1; i <= 3; i++)
                    Make.Add<Image>(go, bg + "Stars_lighting/Star" + i);
                Make.Set(v, "_btnNext", Make.Child(go, bg + "Next", typeof(Image)));
                Make.Set(v, "Text_Level", Make.Add<Text>(go, bg + "Text_Level"));
                // _starScale is set to Vector3.one.
                Make.Set(v, "_starScale", Vector3.one);
                return go;
            });
        }

        // The loss: a life is lost once the defeat animation ends, then Try again or Close.
        static GameObject Fail()
        {
            // One LightBg particle prefab, built outside the inner builder and held by the fail
            // popup in LightBgPrefab.
            GameObject lightBg = Engine.BuildPrefab(() => Make.Root("LightBg", typeof(ParticleSystem)));
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("PopupCanvas_Fail", typeof(RectTransform), typeof(Canvas), typeof(PopupManager_Fail));
                PopupManager_Fail f = go.GetComponent<PopupManager_Fail>();
                string bg = "Scaler/Scaler/Background_Level/";
                // Try again starts hidden, with a CanvasGroup. Its persistent click listener
                // passes "TryAgain" to f.OnButtonClick.
                GameObject again = Make.Child(go, bg + "TryAgain", typeof(Image), typeof(Button), typeof(CanvasGroup));
                again.GetComponent<Button>().onClick.AddPersistentListener<string>(f.OnButtonClick, "TryAgain");
                again.SetActive(false);
                // Close is wired the same way with the argument "Button_Close", and also starts
                // hidden.
                GameObject close = Make.Child(go, bg + "Button_Close", typeof(Image), typeof(Button));
                close.GetComponent<Button>().onClick.AddPersistentListener<string>(f.OnButtonClick, "Button_Close");
                close.SetActive(false);
                Make.Set(f, "Button_Close", close);
                Make.Set(f, "Text_TryAgain", Assets.Text(again, "Text", UITextIndex.TryAgain));
                Make.Set(f, "Text_Level", Make.Add<Text>(go, bg + "LevelInfo/Text_Level"));
                Make.Set(f, "LevelInfo", Make.Child(go, bg + "LevelInfo").transform);
                // FailLight has "rc" 0.5 s, "xh" 1 s and "tc" 0.5 s, and starts inactive.
                SkeletonAnimation light = SpineOn(Make.Child(go, bg + "FailLight"), ("rc", 0.5f), ("xh", 1f), ("tc", 0.5f));
                light.gameObject.SetActive(false);
                Make.Set(f, "FailLight", light);
                Make.Set(f, "LightBgPrefab", lightBg);
                Make.Set(f, "LightBgPos", Make.Child(go, bg + "LightBgPos").transform);
                // LoseMan's entry "lose_RC2" lasts 1.5 s, the longest of its four animations. It
                // starts inactive.
                SkeletonAnimation man = SpineOn(Make.Child(go, bg + "LoseMan"), ("lose_RC2", 1.5f), ("lose_XH", 1f), ("lose_TC", 0.5f), ("lose_FH", 0.5f));
                man.gameObject.SetActive(false);
                Make.Set(f, "LoseMan", man);
                Make.Set(f, "Curtain", Make.Add<Image>(go, "Curtain"));
                // The Hearts group starts inactive. Heart, its Text and BrokeHeart are created
                // beneath it on the paths below.
                Make.Child(go, bg + "Hearts", typeof(CanvasGroup)).SetActive(false);
                Make.Set(f, "Go_Heart", Make.Child(go, bg + "Hearts/Heart", typeof(Image)));
                Make.Set(f, "Go_Text", Assets.Text(go, bg + "Hearts/Text", UITextIndex.Hearts).gameObject);
                // BrokeHeart holds a LeftHeart image child and is handed to the manager as
                // Go_BrokeHeart.
                GameObject broke = Make.Child(go, bg + "Hearts/BrokeHeart");
                Make.Child(broke, "LeftHeart", typeof(Image));
                Make.Set(f, "Go_BrokeHeart", broke);
                Make.Set(f, "m_moveCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
                return go;
            });
        }

        // The power label put on a piece's "Item" (MoveEffectManager.m_Corner).
        public static GameObject Corner()
        {
            return Engine.BuildPrefab(() =>
            {
                // The corner is a sprite with a CornerManager and a TextMesh child, CornerText.
                GameObject go = Make.Root("Corner", typeof(SpriteRenderer), typeof(CornerManager));
                Make.Child(go, "CornerText", typeof(TextMesh), typeof(MeshRenderer));
                return go;
            });
        }

        // The hero's victory dance after the win ("win_RC2"; the item pool's "RC" drops the particles).
        public static GameObject AnimVictory()
        {
            // The DropItems particle prefab is built once here and set on Anim_Victory as
            // partical_dropItems.
            GameObject drops = Engine.BuildPrefab(() => Make.Root("DropItems", typeof(ParticleSystem)));
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Anim_Victory", typeof(Anim_Victory));
                Anim_Victory v = go.GetComponent<Anim_Victory>();
                Make.Set(v, "m_scaler", Make.Child(go, "Scaler").transform);
                // The hero has five animations. Only "win_TZ" has an event, "fang" at 0.5 s, and
                // play starts at "win_RC2".
                SkeletonAnimation hero = SpineOn(Make.Child(go, "Scaler/Hero"), ("win_RC2", 1f), ("win_XH", 1f), ("win_XH2", 1f), ("win_TC", 0.5f));
                hero.skeletonDataAsset.AddAnimation("win_TZ", 1f, ("fang", 0.5f));
                Make.Set(hero, "_animationName", "win_RC2");
                Make.Set(v, "_anim_hero", hero);
                // The item pool mirrors the hero's set under shorter names and starts at "RC".
                SkeletonAnimation pool = SpineOn(Make.Child(go, "Scaler/ItemPool"), ("RC", 1f), ("XH", 1f), ("XH2", 1f), ("TC", 0.5f));
                Make.Set(pool, "_animationName", "RC");
                Make.Set(v, "_anim_itemPool", pool);
                Make.Set(v, "partical_dropItems", drops);
                Make.Set(v, "_partical", Make.Child(go, "Scaler/Partical", typeof(ParticleSystem)));
                Make.Child(go, "Scaler/Partical").SetActive(false);
                return go;
            });
        }

        // Quit the level? Exit costs the life a started level holds.
        public static GameObject ExitLevel()
        {
            return Engine.BuildPrefab(() =>
            {
                // Exit popup: the tween on "Scaler" calls exit.ui_destroy at its end. The Exit and
                // Close buttons call ui_btnExit and ui_btnClose.
                GameObject go = Make.Root("ExitLevelCanvas", typeof(RectTransform), typeof(Canvas), typeof(ExitLevelManager));
                ExitLevelManager exit = go.GetComponent<ExitLevelManager>();
                Make.Set(exit, "_out", new[] { Out(go, "Scaler", exit.ui_destroy) });
                Make.Set(exit, "Text_Title", Assets.Text(go, "Scaler/Title", UITextIndex.Quit));
                Make.Set(exit, "Text_Describe", Make.Add<Text>(go, "Scaler/Describe"));
                // Text_OK is the "Text" child of the Exit button, filled with the Exit string.
                Make.Set(exit, "Text_OK", Assets.Text(Assets.Button(go, "Scaler/Exit", exit.ui_btnExit).gameObject, "Text", UITextIndex.Exit));
                Assets.Button(go, "Scaler/Close", exit.ui_btnClose);
                return go;
            });
        }

        // Buy three of a tool for coins (the tool button opens it when none are left).
        public static GameObject GetMoreTool()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("GetMoreToolCanvas", typeof(RectTransform), typeof(Canvas), typeof(GetMoreToolCanvas));
                GetMoreToolCanvas more = go.GetComponent<GetMoreToolCanvas>();
                // AnimationPlayOrder gets empty start and end lists rather than null ones.
                AnimationPlayOrder order = go.AddComponent<AnimationPlayOrder>();
                Make.Set(order, "startAnimationObjectList", new System.Collections.Generic.List<AnimationObject>());
                Make.Set(order, "endAnimationObjectList", new System.Collections.Generic.List<AnimationObject>());
                Make.Set(more, "shade", Make.Add<Image>(go, "Shade"));
                Make.Set(more, "window", Make.Child(go, "Window"));
                Make.Set(more, "toolName", Make.Add<Text>(go, "Window/Name"));
                Make.Set(more, "number", Make.Add<Text>(go, "Window/Number"));
                Make.Set(more, "description", Make.Add<Text>(go, "Window/Description"));
                Make.Set(more, "icon", Make.Add<Image>(go, "Window/Icon"));
                // showPrice is the "Price" text under the Buy button, which calls
                // more.ClickPurchaseButton.
                Make.Set(more, "showPrice", Make.Add<Text>(Assets.Button(go, "Window/Buy", more.ClickPurchaseButton).gameObject, "Price"));
                // SpriteAsset is a fresh, empty SpriteScriptableObject.
                Make.Set(more, "SpriteAsset", new SpriteScriptableObject());
                Assets.Button(go, "Window/Close", more.ClickCloseButton);
                return go;
            });
        }

        // ---- the level's own prefabs (LevelManager) ----

        public static void FillLevel(LevelManager level)
        {
            // Nine slots: 0 to 6 are normal pieces with colours 1 to 7, and 7 and 8 are dragons.
            level.m_Items = new GameObject[9];
            for (int i = 0; i < 7; i++)
                level.m_Items[i] = Piece("Item_" + (M_ItemColor)(i + 1), (M_ItemColor)(i + 1), M_ItemType.Normal);
            level.m_Items[7] = Dragon(M_ItemColor.Color_Dragon1);
            // Slot 8 holds the same prefab reference as slot 7, not a second dragon.
            level.m_Items[8] = level.m_Items[7];
            // Seventy goal sprites from the "need" prefix.
            level.m_Needs = Make.Sprites("need", 70);
            level.m_LevelTarget = LevelTarget();
            level.m_Hero_Harvest = HeroHarvest();
            level.m_GoldKey = GoldKey();
            level.m_PendingItem_Sun = Pending("PendItem_Sun");
            level.m_PendingItem_Cloud = Pending("PendItem_Cloud");
            level.m_GuideCanvas = Guide();
        }

        // The goals shown at the start; its tween closes it after a while (ui_destroy at the tween's end).
        static GameObject LevelTarget()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("LevelTarget", typeof(RectTransform), typeof(Canvas));
                LevelTargetManager target = go.AddComponent<LevelTargetManager>();
                // Unlike the popup tweens, this one is enabled at build time with a 2.5 s delay,
                // so the goals panel closes itself through ui_destroy.
                Tween close = Out(go, "Scaler", target.ui_destroy);
                close._delay = 2.5f;
                close.enabled = true;
                Make.Set(target, "Title", Make.Add<Text>(go, "Scaler/Title"));
                Make.Set(target, "m_TextGoals", Make.Add<Text>(go, "Scaler/Goals"));
                Make.Set(target, "_chaseAlpha", Make.Add<CanvasGroup>(go, "Scaler"));
                // Three goal images, each with a Count text child, all inactive at the start.
                Image[] targets = new Image[3];
                for (int i = 0; i < 3; i++)
                {
                    targets[i] = Make.Add<Image>(go, "Scaler/Target" + (i + 1));
                    Make.Add<Text>(go, "Scaler/Target" + (i + 1) + "/Count");
                    targets[i].gameObject.SetActive(false);
                }
                Make.Set(target, "_collectTarget", targets);
                SkeletonAnimation hero = Assets.Spine(go, "Scaler/Hero");
                Make.Set(target, "_HeroAnim", hero);
                // _heroRender is the MeshRenderer on the same object as the hero's
                // SkeletonAnimation.
                Make.Set(target, "_heroRender", hero.GetComponent<MeshRenderer>());
                return go;
            });
        }

        // The hero who comes in at the win: its "yuanjian" starts the harvest, its light's "tuichang" opens the victory popup.
        static GameObject HeroHarvest()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("Hero_Harvest", typeof(Hero_HarvestManager));
                Hero_HarvestManager hero = go.GetComponent<Hero_HarvestManager>();
                SkeletonAnimation anim = SpineOn(Make.Child(go, "Hero"));
                // "ruchang" lasts 1.5 s, fires "yuanjian" at 1 s, and is the animation play starts
                // with.
                anim.skeletonDataAsset.AddAnimation("ruchang", 1.5f, ("yuanjian", 1f));
                Make.Set(anim, "_animationName", "ruchang");
                Make.Set(hero, "m_animation", anim);
                // The light's "xunhuan" and "tuichang" last 1 s each and carry no events of their
                // own.
                Make.Set(hero, "_lightAni", SpineOn(Make.Child(go, "Light"), ("xunhuan", 1f), ("tuichang", 1f)));
                Make.Child(go, "Curtain", typeof(SpriteRenderer));
                return go;
            });
        }

        // A golden key under a bear that carries it to its goal.
        static GameObject GoldKey()
        {
            return Engine.BuildPrefab(() =>
            {
                GameObject go = Make.Root("GoldKey", typeof(GoldKeyManager));
                // The root is tagged "GoldKey", on top of carrying GoldKeyManager.
                go.tag = "GoldKey";
                // The bear has six animations: two entries at 0.8 s, and the loops and flights at
                // 1 s.
                SpineOn(Make.Child(go, "Bear"), ("D_RC", 0.8f), ("X_RC", 0.8f), ("D_XH", 1f), ("X_XH", 1f), ("D_FEI", 1f), ("X_FEI", 1f));
                GoldKeyManager key = go.GetComponent<GoldKeyManager>();
                // The scale curve stays flat at 1, while the move curve rises from 0 to 1.
                Make.Set(key, "m_Curve_Scale", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)));
                Make.Set(key, "m_Curve_Move", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
                return go;
            });
        }

        // The sun over hidden cells, or a cloud; the freed sun's exit clears the clouds ("yun"), opens the cells
        // ("diban_ruchang") and drops what it held ("DL_yuanjian").
        static GameObject Pending(string name)
        {
            return Engine.BuildPrefab(() =>
            {
                // The sun and the cloud are built by this same code and differ only in the root's
                // name.
                GameObject go = Make.Root(name, typeof(PendItemManager));
                SkeletonAnimation anim = SpineOn(go, ("taiyang_xunhuan", 1f), ("yun_xunhuan", 1f), ("yun_tuichang", 0.5f));
                // "taiyang_tuichang" lasts 2 s, with its three events at 0.4 s, 0.8 s and 1.2 s in
                // that order.
                anim.skeletonDataAsset.AddAnimation("taiyang_tuichang", 2f, ("yun", 0.4f), ("diban_ruchang", 0.8f), ("DL_yuanjian", 1.2f));
                // Play starts on the looping "taiyang_xunhuan".
                Make.Set(anim, "_animationName", "taiyang_xunhuan");
                anim.loop = true;
                PendItemManager pend = go.GetComponent<PendItemManager>();
                GameObject face = Make.Child(go, "Face");
                // The Face child has its own SkeletonAnimation holding only "yun_tuichang" at 0.5
                // s, separate from the root's data.
                Make.Set(pend, "m_faceAnimation", SpineOn(face, ("yun_tuichang", 0.5f)));
                Make.Set(pend, "m_face", face.transform);
                return go;
            });
        }

        // The tutorial overlay: lit window, finger, the hero with the step's text.
        static GameObject Guide()
        {
            return Engine.BuildPrefab(() =>
            {
                // The root carries an Image together with the Canvas and GuideCanvasManager.
                GameObject go = Make.Root("GuideCanvas", typeof(RectTransform), typeof(Canvas), typeof(Image), typeof(GuideCanvasManager));
                GuideCanvasManager guide = go.GetComponent<GuideCanvasManager>();
                Make.Set(guide, "m_window", Make.Child(go, "Window", typeof(Image)).transform);
                Make.Set(guide, "m_finger", Make.Child(go, "Finger", typeof(Image)).transform);
                Make.Set(guide, "m_dialog", Make.Child(go, "Dialog").transform);
                Make.Set(guide, "m_text", Make.Add<Text>(go, "Dialog/Text"));
                Make.Set(guide, "m_hero", Make.Add<Image>(go, "Dialog/Hero"));
                // Dialog poses and hero sprites are empty arrays rather than null.
                Make.Set(guide, "m_dialogPoses", new Vector2[0]);
                Make.Set(guide, "m_heroSprites", new Sprite[0]);
                return go;
            });
        }
    }
}
