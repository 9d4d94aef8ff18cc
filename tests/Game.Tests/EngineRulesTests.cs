using CommonCode;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The engine rules the game's own helpers rest on.
    public class EngineRulesTests
    {
        [Fact]
        public void DelayCallRunsItsActionAfterItsDelayAndNotBefore()
        {
            World.Boot(Host.Scenes.Map);
            bool done = false;
            Common_Expand.delayCall(Glb<SndMgr>.Inst, () => done = true, 0.5f);
            Engine.Run(0.4f);
            Assert.False(done);
            Engine.Run(0.2f);
            Assert.True(done);
        }

        [Fact]
        public void GlbMakesOneInstanceAndKeepsItAcrossASceneLoad()
        {
            World.Boot(Host.Scenes.Map);
            SndMgr first = Glb<SndMgr>.Inst;
            Assert.Same(first, Glb<SndMgr>.Inst);
            Application.LoadLevel(0);
            Engine.Step();
            Assert.True(first != null);
            Assert.Same(first, Glb<SndMgr>.Inst);
            Assert.Same(first, Object.FindObjectOfType<SndMgr>());
        }

        [Fact]
        public void GameDataKeepsAValueAcrossARestart()
        {
            string save = World.Boot(Host.Scenes.Map);
            M_GameData.SetPlayerGold(1234);
            Engine.Quit();
            World.Boot(Host.Scenes.Map, save);
            Assert.Equal(1234, M_GameData.GetPlayerGold());
        }
    }
}
