using System;
using System.Reflection;
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The prefab assets the game loads by path (Resources.Load), built as placeholders and handed to the Resources stand-in.
    public static partial class Assets
    {
        public static void Register()
        {
            Resources.Register("LevelRes/Vals", Engine.BuildPrefab(BuildVals));
            Resources.Register("LevelRes/DebugConsole", Engine.BuildPrefab(() => Make.Root("DebugConsole", typeof(DebugConsole))));
            RegisterLevelAssets();
            RegisterMapAssets();
            RegisterCloudMapAssets();
        }

        // The prefab assets of each scene's part, in that scene's file.
        static partial void RegisterLevelAssets();
        static partial void RegisterMapAssets();
        static partial void RegisterCloudMapAssets();

        // A blank sound at its path: the game's RefAudioClip points at it.
        public static RefAudioClip Audio(string path)
        {
            AudioClip clip = new AudioClip();
            clip.name = path;
            Resources.Register(path, clip);
            RefAudioClip r = new RefAudioClip();
            Make.Set(r, "_assetPath", path);
            return r;
        }

        // The game's tuning values; every sound of the list is a blank clip.
        static GameObject BuildVals()
        {
            GameObject go = Make.Root("Vals", typeof(Vals));
            Vals v = go.GetComponent<Vals>();
            v._totalLevelCount = 150;
            v._sndList = new SndCfg();
            foreach (FieldInfo f in typeof(SndCfg).GetFields())
                f.SetValue(v._sndList, Audio("Sounds/" + f.Name));
            v._floatScoreColors = new[] { Color.white };
            v._changeSceneAniScale = 1.2f;
            v._giftStartLevel = 5;
            v._giftGoldLevel = 10;
            v._spOfferLevel = 15;
            Make.Set(v._lockClouds = new RefGameObject(), "_assetPath", LockCloudPath);
            v._bookSpr = new[] { Make.Sprite("book1"), Make.Sprite("book2"), Make.Sprite("book3") };
            v._adsGiftPacks = new AdsGiftPack[0];
            v._defCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            BatSprCfg[] cfgs = new BatSprCfg[7];
            for (int i = 0; i < cfgs.Length; i++)
            {
                cfgs[i] = new BatSprCfg();
                cfgs[i]._color = (M_ItemColor)(i + 1);
                cfgs[i]._sprBase = Make.Sprite("bat_" + cfgs[i]._color);
                cfgs[i]._sprList = new[] { Make.Sprite("bat_" + cfgs[i]._color + "_0") };
            }
            Make.Set(v, "_batSprCfg", cfgs);
            return go;
        }

        // A Spine animation with placeholder data: animation name -> seconds (others last 1 s).
        public static SkeletonAnimation Spine(GameObject parent, string path, params (string name, float seconds)[] animations)
        {
            SkeletonAnimation anim = Make.Add<SkeletonAnimation>(parent, path);
            Make.Child(parent, path, typeof(MeshRenderer));
            SkeletonDataAsset data = new SkeletonDataAsset();
            foreach (var a in animations)
                data.AddAnimation(a.name, a.seconds);
            anim.skeletonDataAsset = data;
            return anim;
        }

        // A UI text that takes its words from LanguageData through the game's AutoTranslate.
        public static Text Text(GameObject parent, string path, UITextIndex index)
        {
            Text text = Make.Add<Text>(parent, path);
            Make.Set(Make.Add<AutoTranslate>(parent, path), "index", index);
            return text;
        }

        public static Button Button(GameObject parent, string path, UnityEngine.Events.UnityAction onClick)
        {
            Button b = Make.Add<Button>(parent, path);
            Make.Add<Image>(parent, path);
            b.onClick.AddPersistentListener(onClick);
            return b;
        }
    }
}
