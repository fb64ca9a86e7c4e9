using Xunit;

namespace Game.Tests
{
    public class LaunchTests : GameTest
    {
        [Fact]
        public void CoinsStayAfterTheGameSceneReloads()
        {
            LaunchToMenu();
            Account.CoinsTotal.Value += 7;
            UnityEngine.SceneManagement.SceneManager.LoadScene("_GameScene");
            Do("wait 1");

            Assert.Contains("Coins: 7", Screen());
            Assert.Equal(7, Account.CoinsTotal.Value);
        }

        [Fact]
        public void WithoutConsentTheStartPopupWaitsAndWithConsentTheGameSceneLoads()
        {
            Launch();
            Do("wait 2");
            Assert.Contains("scene: _GDPRScene", Screen());

            Do("tap AcceptButton", "wait 1");
            Assert.Contains("scene: _GameScene", Screen());

            Launch();
            Do("wait 2");
            Assert.Contains("scene: _GameScene", Screen());
        }
    }
}
