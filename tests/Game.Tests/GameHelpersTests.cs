using System.Collections;
using System.Collections.Generic;
using CommonCode;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // The helpers the game's jobs rest on (pool, XML, sound, popup moves, tweens, fades), through their callers.
    public class GameHelpersTests
    {
        static AudioSource Channel(int i)
        {
            // SndMgr's music source, then its effects source.
            return Glb<SndMgr>.Inst.gameObject.GetComponents<AudioSource>()[i];
        }

        [Fact]
        public void APooledEffectGoesBackToItsPoolAndTheNextSpawnReusesIt()
        {
            World.Boot(Host.Scenes.Map);
            // The task claim's effect: preloaded, it despawns itself 1.8 s after each spawn.
            Transform effect = PoolMaster.GetInstance().SpawnItem(PoolType.Task_Effect, new Vector3(1, 2, 0), Quaternion.identity);
            Assert.Equal(new Vector3(1, 2, 0), effect.position);
            World.Run("wait 1.5");
            Assert.True(effect.gameObject.activeInHierarchy);
            World.Run("wait 0.5");
            Assert.False(effect.gameObject.activeSelf);
            Assert.Same(effect, PoolMaster.GetInstance().SpawnItem(PoolType.Task_Effect, Vector3.zero, Quaternion.identity));
            Assert.True(effect.gameObject.activeInHierarchy);
            // A stone's break puff: not preloaded, its pool is made on the first spawn.
            Transform puff = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, Vector3.zero, Quaternion.identity);
            Assert.NotSame(puff, PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, Vector3.zero, Quaternion.identity));
            PoolMaster.GetInstance().DespawnItem(puff);
            Assert.Same(puff, PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, Vector3.zero, Quaternion.identity));
        }

        [Fact]
        public void ReadMapLevelsGivesAMapsThirtyLevelsFromMapLevelInfo()
        {
            World.Boot(Host.Scenes.Map);
            ArrayList levels = M_GameData.ReadMapLevels(M_FightMaps.SchoolCeremony);
            Assert.Equal(30, levels.Count);
            M_Functions.MapLevelData first = (M_Functions.MapLevelData)levels[0];
            Assert.Equal(31, first.LevelIndex);
            Assert.Equal("SchoolCeremony", first.MapName);
            Assert.Equal(60, ((M_Functions.MapLevelData)levels[29]).LevelIndex);
        }

        [Fact]
        public void TheLevelMenusMusicButtonSilencesTheMusicAndTheSwitchIsKept()
        {
            string save = World.Boot(Host.Scenes.Level);
            World.Run("wait 5");
            Assert.True(Channel(0).isPlaying);
            World.Run("tap MeunCanvas/Buttons/Music\nwait 1");
            Assert.False(Channel(0).isPlaying);
            Engine.Quit();
            World.Boot(Host.Scenes.Level, save);
            World.Run("wait 5");
            Assert.False(Channel(0).isPlaying);
            World.Run("tap MeunCanvas/Buttons/Music\nwait 0.25");
            Assert.InRange(Channel(0).volume, 0.2f, 0.8f);
            World.Run("wait 0.5");
            Assert.True(Channel(0).isPlaying);
            Assert.Equal(1f, Channel(0).volume);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheTitlesCoverSoundPlaysSilentWhileSoundIsSwitchedOff()
        {
            string save = World.Boot();
            World.Run("wait 0.1");
            Assert.Equal("Sounds/Cover", Channel(1).clip.name);
            Assert.Equal(1f, Channel(1).volume);
            M_GameData.setIsAudioOpen(false, true);
            Engine.Quit();
            World.Boot(null, save);
            World.Run("wait 0.1");
            Assert.Equal("Sounds/Cover", Channel(1).clip.name);
            Assert.Equal(0f, Channel(1).volume);
        }

        [Fact]
        public void TheLevelPopupDropsInAndItsCloseLiftsItAwayAndRemovesIt()
        {
            World.Boot(Host.Scenes.Map, null, true);
            World.Run("wait 3\ntap Claim\nwait 3");
            List<Map_BtnLevel> buttons = new List<Map_BtnLevel>(GameObject.Find("MapCanvas").GetComponentsInChildren<Map_BtnLevel>());
            EventSystem.Tap(buttons.Find(b => b.rwIndex == 0).gameObject);
            Transform panel = GameObject.Find("PopupCanvas(Clone)/Scaler").transform;
            Assert.True(panel.localPosition.y > 1000);
            World.Run("wait 0.5");
            Assert.Equal(Vector3.zero, panel.localPosition);
            World.Run("tap PopupCanvas(Clone)/Scaler/Scaler/Background_Level/Button_Close\nwait 0.2");
            Assert.True(panel.localPosition.y > 0);
            World.Run("wait 0.2");
            Assert.Null(GameObject.Find("PopupCanvas(Clone)"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheLevelsQuitPopupShrinksAwayOnCloseAndPlayGoesOn()
        {
            World.Boot(Host.Scenes.Level);
            World.Run("wait 5\nkey Escape\ntap ExitLevelCanvas(Clone)/Scaler/Close\nwait 0.15");
            float scale = GameObject.Find("ExitLevelCanvas(Clone)/Scaler").transform.localScale.x;
            Assert.InRange(scale, 0.2f, 0.8f);
            World.Run("wait 0.3");
            Assert.Null(GameObject.Find("ExitLevelCanvas(Clone)"));
            Assert.Equal(M_GameState.playing, M_GamePlay.Instance.m_gameState);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ANewPieceFadesInAsItDropsIntoACellAMatchCleared()
        {
            MatchEngineTests.Start(1);
            MatchEngineTests.Paint(M_ItemColor.Color_G, "08 18 27");
            World.Run("swipe 2 7 U");
            M_GamePlay game = M_GamePlay.Instance;
            for (int i = 0; i < 300 && game.ItemPool[0, 8] != null; i++)
                Engine.Step();
            for (int i = 0; i < 300 && game.ItemPool[0, 8] == null; i++)
                Engine.Step();
            SpriteRenderer sprite = game.ItemPool[0, 8].GetComponentInChildren<SpriteRenderer>();
            Assert.True(sprite.color.a < 1f);
            World.Run("wait 1");
            Assert.Equal(1f, sprite.color.a);
        }
    }
}
