using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void OpensOnMainPageWithLevelTitle()
        {
            NewPlayer();
            string shown = Run("show");
            Assert.Contains("MainPageView", shown);
            Assert.Contains("levelTitle: \"LEVEL 1\"", shown);
        }
    }
}
