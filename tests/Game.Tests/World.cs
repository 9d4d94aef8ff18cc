using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// One engine per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Boots the game in-process through the host, as `dotnet run --project host` does, with its own save folder.
    static class World
    {
        public static string NewSave()
        {
            return Path.Combine(Path.GetTempPath(), "match3-tests", Guid.NewGuid().ToString("N"));
        }

        public static string Boot(string scene = null, string save = null, bool cloudMap = false)
        {
            save = save ?? NewSave();
            // A new run of the game starts without the task system's in-memory state (pending progress popups, task states, the chapter map's task list).
            typeof(SG_TaskManager).GetField("m_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            ((System.Collections.IDictionary)typeof(M_GameData).GetField("m_SingletonMap", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            GameHost.Boot(save, scene, cloudMap);
            return save;
        }

        public static void Run(string commands)
        {
            foreach (string line in commands.Split('\n'))
                GameHost.Execute(line);
        }
    }
}
