/*
 * Drives the title scene through the host's command scripts: the Play button shows up only once
 * the cover animation has run, tapping it loads the map and sets the two player-test flags, the
 * Escape exit dialog can open again after Resume when IsVersion_CN is set, and the lock map keeps
 * the highest value that a last level has given it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The start: the title screen as the host starts it (build index 0).
    public class TitleTests
    {
        [Fact]
        public void PlayAfterTheCoverAnimationLoadsTheMap()
        {
            World.Boot();
            World.Run("wait 1");
            // After one second of the animation Play is not there yet. By three seconds it is.
            Assert.Null(GameObject.Find("TitleCanvas/Scaler/Play"));
            World.Run("wait 2");
            Assert.NotNull(GameObject.Find("TitleCanvas/Scaler/Play"));
            World.Run("tap TitleCanvas/Scaler/Play\nwait 8");
            Assert.Equal(Host.Scenes.Map, SceneManager.GetActiveScene().name);
            Assert.Equal(1, PlayerPrefs.GetInt("ifHasCheckedPlayerTest"));
            Assert.Equal(1, PlayerPrefs.GetInt("isThisTestGroupPlayer"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheChineseBuildsExitDialogOpensAgainAfterResume()
        {
            World.Boot();
            // IsVersion_CN is set through the type name, so it holds for every test that follows.
            // The finally block puts it back even when an assertion throws.
            M_Functions.IsVersion_CN = true;
            try
            {
                World.Run("wait 3\nkey Escape\nwait 1\ntap ExitApp(Clone)/Scaler/Resume\nwait 1");
                Assert.Null(GameObject.Find("ExitApp(Clone)"));
                World.Run("key Escape\nwait 1");
                Assert.NotNull(GameObject.Find("ExitApp(Clone)"));
            }
            finally
            {
                M_Functions.IsVersion_CN = false;
            }
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheLockMapFollowsTheLastLevelAndNeverFalls()
        {
            World.Boot();
            M_GameData.setLastLevel(60);
            World.Run("wait 1");
            Assert.Equal(4, M_GameData.GetLockMap());
            // The last level is lowered to 1 and scene 0 is loaded again. The lock map still reads
            // the 4 that level 60 gave it.
            M_GameData.setLastLevel(1);
            Application.LoadLevel(0);
            World.Run("wait 1");
            Assert.Equal(4, M_GameData.GetLockMap());
        }
    }
}
