/*
 * Checks two helpers through the code that calls them: M_GameData.ReadMapLevels reading one map's
 * list of levels, and the level menu's music button, whose setting has to outlast a restart. The
 * music test boots the level scene, taps the button, quits the engine, boots again from the save
 * string that World.Boot returned, and reads SndMgr's first AudioSource to see whether music
 * plays.
 */
using System.Collections;
using CommonCode;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The helpers the game's jobs rest on (map level lists, the music switch), through their callers.
    public class GameHelpersTests
    {
        static AudioSource Channel(int i)
        {
            // SndMgr's music source, then its effects source.
            return Glb<SndMgr>.Inst.gameObject.GetComponents<AudioSource>()[i];
        }

        [Fact]
        public void ReadMapLevelsGivesAMapsThirtyLevelsFromMapLevelInfo()
        {
            World.Boot(Host.Scenes.Map);
            ArrayList levels = M_GameData.ReadMapLevels(M_FightMaps.SchoolCeremony);
            // SchoolCeremony's list runs from level 31 to level 60: thirty entries, with the last
            // at 31 + 29.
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
            // Quit, then Boot with the same save, stands for closing and reopening the game, so
            // music is off on the second run only if the switch was stored.
            Engine.Quit();
            World.Boot(Host.Scenes.Level, save);
            World.Run("wait 5");
            Assert.False(Channel(0).isPlaying);
            World.Run("tap MeunCanvas/Buttons/Music\nwait 1");
            Assert.True(Channel(0).isPlaying);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
