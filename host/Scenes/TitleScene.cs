/*
 * Builds the title scene in code: a camera, an event system, a sound registry and a canvas whose
 * TilteManager receives each widget and prefab by field name through Make.Set. The loading screen,
 * exit prompt, toast and privacy canvas are not placed in the scene. TilteManager gets whatever
 * Engine.BuildPrefab returns for each of their builders. Sounds fills LevelSounds by reflection
 * with one entry per effect name, so a name added to M_Functions.M_AudioName also gets a clip path
 * here.
 */
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // Build index 0: the title with its cover animation, the Play and login buttons, and the prefabs it opens.
    public static partial class Scenes
    {
        static void BuildTitle()
        {
            MainCamera();
            // Without the EventSystem, the title's UI buttons would receive no clicks.
            Make.Root("EventSystem", typeof(EventSystem));
            Sounds();

            GameObject canvas = Make.Root("TitleCanvas", typeof(RectTransform), typeof(Canvas));
            // Every Make.Set below names a TilteManager field as a string, so that string must
            // keep matching the field's name; the compiler does not check it.
            TilteManager title = canvas.AddComponent<TilteManager>();
            Make.Set(title, "LoadingCanvas", LoadingCanvas);
            SkeletonAnimation cover = Assets.Spine(canvas, "Scaler/Cover", ("RC", 2f), ("XH", 2f));
            Make.Set(cover, "_animationName", "RC");
            Make.Set(title, "m_coverAnim", cover);
            Make.Set(title, "Text_Infos", Make.Add<Text>(canvas, "Scaler/Text_Infos"));
            Make.Set(title, "Text_Connect", Make.Add<Text>(canvas, "Scaler/Text_Connect"));
            Make.Set(title, "Text_Guest", Make.Add<Text>(canvas, "Scaler/Text_Guest"));
            Make.Set(title, "Text_Logout", Make.Add<Text>(canvas, "Scaler/Text_Logout"));
            // The Play button calls title.OnButtonClick; its label text and the Play object itself
            // are handed to TilteManager in the next two steps.
            Assets.Button(canvas, "Scaler/Play", title.OnButtonClick);
            Make.Set(title, "Text_Play", Assets.Text(canvas, "Scaler/Play/Text", UITextIndex.Play));
            Make.Set(title, "m_PlayButton", Make.Child(canvas, "Scaler/Play"));
            Make.Set(title, "LoginButton", Assets.Button(canvas, "Scaler/Login", title.ClickLogin).gameObject);
            Make.Set(title, "LogOutButton", Assets.Button(canvas, "Scaler/Logout", title.ClickChangeAccount).gameObject);
            Make.Set(title, "m_FbLoginButton", Make.Child(canvas, "Scaler/FbLogin"));
            Make.Set(title, "m_FbLogoutButton", Make.Child(canvas, "Scaler/FbLogout"));
            Make.Set(title, "m_GuestButton", Make.Child(canvas, "Scaler/Guest"));
            Make.Set(title, "newPosition", Make.Child(canvas, "Scaler/NewPosition"));
            Make.Set(title, "ExitApp", ExitApp);
            Make.Set(title, "m_toast", Toast);
            Make.Set(title, "privacyCanvas", Engine.BuildPrefab(() => Make.Root("PrivacyCanvas", typeof(RectTransform), typeof(Canvas))));
            // The Facebook login, Facebook logout and guest objects start hidden, but TilteManager
            // still holds them as m_FbLoginButton, m_FbLogoutButton and m_GuestButton.
            foreach (string name in new[] { "Scaler/FbLogin", "Scaler/FbLogout", "Scaler/Guest" })
                Make.Child(canvas, name).SetActive(false);
        }

        // The scene's LevelSounds with a blank clip for every effect name of M_Functions.M_AudioName.
        static void Sounds()
        {
            GameObject go = Make.Root("LevelSounds", typeof(LevelSounds));
            // GetFields returns the public fields of M_AudioName, all of them static string
            // constants, so GetValue(null) can read them; the cast below needs every such field to
            // stay a string.
            var names = typeof(M_Functions.M_AudioName).GetFields();
            KeyRefAudio[] sounds = new KeyRefAudio[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                sounds[i] = new KeyRefAudio();
                sounds[i]._key = (string)names[i].GetValue(null);
                // The clip path is built from the key; for example, Hint5 gives "Sounds/Hint5".
                sounds[i]._val = Assets.Audio("Sounds/" + sounds[i]._key);
            }
            Make.Set(go.GetComponent<LevelSounds>(), "m_sounds", sounds);
        }

        // The loading screen every scene change runs through ("RC" in, "XH" while loading, "TC" out).
        static GameObject LoadingCanvas
        {
            get
            {
                // Each read of this property calls Engine.BuildPrefab with a new builder;
                // BuildTitle reads it once, for TilteManager.
                return Engine.BuildPrefab(() =>
                {
                    GameObject go = Make.Root("LoadingCanvas", typeof(RectTransform), typeof(Canvas));
                    LoadingManager lm = go.AddComponent<LoadingManager>();
                    Assets.Spine(go, "Scaler/Loading", ("RC", 1f), ("XH", 1f), ("TC", 1f));
                    Make.Set(lm, "m_LoadText", Make.Add<Text>(go, "Scaler/Text_Loading"));
                    Make.Add<Text>(go, "Scaler/Text_Guide");
                    Make.Set(lm, "_imgLoading", Make.Add<Image>(go, "Scaler/ImgLoading"));
                    Make.Set(lm, "_imgLoadingShadow", Make.Add<Image>(go, "Scaler/ImgLoadingShadow"));
                    return go;
                });
            }
        }

        static GameObject ExitApp
        {
            get
            {
                return Engine.BuildPrefab(() =>
                {
                    GameObject go = Make.Root("ExitApp", typeof(RectTransform), typeof(Canvas));
                    ExitAppManager exit = go.AddComponent<ExitAppManager>();
                    // With an empty _out array, ExitAppManager has no out tweens to play.
                    Make.Set(exit, "_out", new Tween[0]);
                    // Resume's label is the child named "Text" under the button that Assets.Button
                    // returns; Quit below follows the same pattern.
                    Make.Set(exit, "Text_Resume", Make.Add<Text>(Assets.Button(go, "Scaler/Resume", exit.ui_btnClose).gameObject, "Text"));
                    Make.Set(exit, "Text_Describe", Make.Add<Text>(go, "Scaler/Describe"));
                    Make.Set(exit, "Text_Quit", Make.Add<Text>(Assets.Button(go, "Scaler/Quit", exit.ui_btnExit).gameObject, "Text"));
                    return go;
                });
            }
        }

        static GameObject Toast
        {
            get
            {
                return Engine.BuildPrefab(() =>
                {
                    GameObject go = Make.Root("Toast", typeof(RectTransform), typeof(Canvas));
                    GameToast toast = go.AddComponent<GameToast>();
                    Make.Set(toast, "m_text", Make.Add<Text>(go, "Scaler/Text"));
                    Make.Set(toast, "Title", Make.Add<Text>(go, "Scaler/Title"));
                    Make.Set(toast, "_chaseAlpha", Make.Add<CanvasGroup>(go, "Scaler"));
                    // The Hero object carries both the MeshRenderer and the Spine animation, which
                    // GameToast receives as _heroRender and _HeroAnim.
                    Make.Set(toast, "_heroRender", Make.Add<MeshRenderer>(go, "Scaler/Hero"));
                    Make.Set(toast, "_HeroAnim", Assets.Spine(go, "Scaler/Hero"));
                    return go;
                });
            }
        }
    }
}
