using System.Collections;
using CommonCode;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The helpers the game's jobs rest on (sound, pools, tweens, XML, pointer listeners), through their callers.
    public class GameHelpersTests
    {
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
        public void TheMusicSwitchKeepsTheMapMusicSilentUntilSwitchedOn()
        {
            World.Boot(Host.Scenes.Map);
            AudioSource music = Glb<SndMgr>.Inst.gameObject.GetComponents<AudioSource>()[0];
            // The menu's music button, then the map's start.
            M_GameData.setIsMusicOpen(false, true);
            Glb<SndMgr>.Inst.changeBgm("map", true, true, false);
            Assert.False(music.isPlaying);
            M_GameData.setIsMusicOpen(true, true);
            Glb<SndMgr>.Inst.changeBgm("map", true, true, false);
            Assert.True(music.isPlaying);
            Engine.Run(0.25f);
            Assert.InRange(music.volume, 0.3f, 0.7f);
            Engine.Run(0.5f);
            Assert.Equal(1f, music.volume);
            Glb<SndMgr>.Inst.stopBgm(true);
            Engine.Run(0.6f);
            Assert.False(music.isPlaying);
        }

        [Fact]
        public void TheTitlesCoverSoundPlaysSilentWhileSoundIsSwitchedOff()
        {
            string save = World.Boot();
            World.Run("wait 0.1");
            AudioSource effects = Glb<SndMgr>.Inst.gameObject.GetComponents<AudioSource>()[1];
            Assert.Equal("Sounds/Cover", effects.clip.name);
            Assert.Equal(1f, effects.volume);
            M_GameData.setIsAudioOpen(false, true);
            Engine.Quit();
            World.Boot(null, save);
            World.Run("wait 0.1");
            effects = Glb<SndMgr>.Inst.gameObject.GetComponents<AudioSource>()[1];
            Assert.Equal("Sounds/Cover", effects.clip.name);
            Assert.Equal(0f, effects.volume);
        }
    }
}
