using ProjAlpha;
using Xunit;

namespace ProjAlpha.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadsEveryRepresentationThenShowsTheIntro()
        {
            using (GameDriver d = new GameDriver())
            {
                d.RunUntil(() => d.Game.GetGameState() == GameStates.Intro);
                Assert.False(d.Game.GetEntityLibrary().needToLoadMore());
                Assert.NotNull(d.Game.GetGuiManager());
            }
        }
    }
}
