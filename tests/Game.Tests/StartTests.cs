// The start and login jobs (JOBS.md §1), from the start with the stand-in server.
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootFetchesConfigAndShowsLoginScreen()
        {
            using (GameSession game = new GameSession())
            {
                game.WaitFor("[scene] LoginScene");
                game.WaitFor("[panel] open Login");
                Assert.Contains("PasswordLogin", game.Tree("LoginPanel(Clone)"));
            }
        }

        [Fact]
        public void PhoneLoginReachesHomeHall()
        {
            using (GameSession game = new GameSession())
            {
                game.LoginByPhone();
                game.WaitFor("[panel] open SHLiveMainManager");
            }
        }
    }
}
