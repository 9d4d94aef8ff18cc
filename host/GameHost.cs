using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    // Plays the engine's part: sets the world up, loads the first scene and runs the player's commands frame by frame.
    public static class GameHost
    {
        public const float Fps = 60f;

        // A new world with the game's scenes and prefab assets; the first scene (build index 0 unless named) is loaded.
        public static void Boot(string dataPath, string firstScene = null, bool cloudMap = false)
        {
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            Screen.width = 1080;
            Screen.height = 1920;
            Engine.Reset();
            Scenes.Register(cloudMap);
            if (firstScene == null)
                Application.LoadLevel(0);
            else
                SceneManager.LoadScene(firstScene);
            Engine.Step();
        }

        // One input line; returns what it prints (show), or an error line.
        public static string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            switch (words[0])
            {
                case "wait":
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                case "tap":
                    return Tap(line.Trim().Substring(4).Trim());
                case "drag":
                    return Drag(PathBefore(line, words), 0f, Number(words[words.Length - 1]));
                case "slide":
                    return Slide(PathBefore(line, words), Number(words[words.Length - 1]));
                case "swipe":
                    return Board.Swipe(int.Parse(words[1]), int.Parse(words[2]), words[3]);
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    Engine.Step();
                    return "";
                case "show":
                    return Show();
                case "quit":
                    Engine.Quit();
                    return "";
                default:
                    return "unknown command: " + words[0] + "\n";
            }
        }

        // A click on the active object at that path or with that name: through its collider as the mouse, else as a UI tap.
        public static string Tap(string path)
        {
            GameObject go = Find(path);
            if (go == null)
                return "no active object: " + path + "\n";
            if (go.GetComponent<BoxCollider2D>() != null && Camera.main != null)
            {
                Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
                Input.SetMouseButton(true);
                Engine.Step();
                Input.SetMouseButton(false);
            }
            else
            {
                EventSystem.Tap(go);
            }
            Engine.Step();
            return "";
        }

        // The finger pressed on the object at the screen's centre, moved by (dx, dy) screen pixels over ten frames (the drag
        // begins where it pressed), lifted: the UI's drag events.
        public static string Drag(string path, float dx, float dy)
        {
            GameObject go = Find(path);
            if (go == null)
                return "no active object: " + path + "\n";
            Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
            EventSystem.Press(go, from);
            Engine.Step();
            for (int i = 0; i <= 10; i++)
            {
                EventSystem.Move(from + new Vector2(dx, dy) * (i / 10f));
                Engine.Step();
            }
            EventSystem.Release();
            Engine.Step();
            return "";
        }

        // A drag of the slider's handle sideways to where the value lies (the slider's width is its whole range).
        public static string Slide(string path, float value)
        {
            GameObject go = Find(path);
            Slider slider = go == null ? null : go.GetComponent<Slider>();
            if (slider == null)
                return "no active slider: " + path + "\n";
            return Drag(path, (value - slider.value) * ((RectTransform)go.transform).rect.width, 0f);
        }

        // The path between the command and its last word.
        static string PathBefore(string line, string[] words)
        {
            string rest = line.Trim().Substring(words[0].Length);
            return rest.Substring(0, rest.LastIndexOf(' ') + 1).Trim();
        }

        static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        // GameObject.Find, or with "PATH#N" the N-th active object (1-based, in hierarchy order) whose path ends with PATH.
        public static GameObject Find(string path)
        {
            int hash = path.LastIndexOf('#');
            if (hash < 0)
                return GameObject.Find(path);
            int n = int.Parse(path.Substring(hash + 1));
            string tail = path.Substring(0, hash);
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    string full = "/" + PathOf(t);
                    if (full.EndsWith("/" + tail) && --n == 0)
                        return t.gameObject;
                }
            }
            return null;
        }

        // The renderer's part: the scene, its active root objects, every active text, and the board in the level scene.
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            Scene scene = SceneManager.GetActiveScene();
            sb.Append("scene: ").Append(scene.name).Append('\n');
            GameObject[] roots = scene.GetRootGameObjects();
            sb.Append("objects:");
            foreach (GameObject go in roots)
                sb.Append(' ').Append(go.name);
            sb.Append('\n');
            foreach (GameObject go in roots)
            {
                foreach (Text text in go.GetComponentsInChildren<Text>())
                    sb.Append(PathOf(text.transform)).Append(": ").Append(text.text.Replace("\n", " ")).Append('\n');
                foreach (TextMesh text in go.GetComponentsInChildren<TextMesh>())
                    sb.Append(PathOf(text.transform)).Append(": ").Append((text.text ?? "").Replace("\n", " ")).Append('\n');
            }
            sb.Append(Board.Show());
            sb.Append(ChapterMapView.Show());
            sb.Append(CloudMapView.Show());
            return sb.ToString();
        }

        // The text at path under root, or "" where there is none.
        public static string TextAt(GameObject root, string path)
        {
            Transform t = root.transform.Find(path);
            return t == null ? "" : t.GetComponent<Text>().text;
        }

        public static string PathOf(Transform t)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null; p = p.parent)
                path = p.name + "/" + path;
            return path;
        }
    }
}
