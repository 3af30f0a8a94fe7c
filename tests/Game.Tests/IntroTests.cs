using Xunit;

namespace Game.Tests
{
	public class IntroTests
	{
		[Fact]
		public void SplashShowsTheLogoThenIntro()
		{
			using var play = new Play();
			play.Do("wait 1");
			Assert.Contains("label Splash/SplashManager/CompanyLogo: CompanyLogo", play.Do("show"));
			Assert.Equal("SplashScene", play.scene);
			play.Do("wait 3.5");
			Assert.Equal("IntroScene", play.scene);
		}

		[Fact]
		public void GuestLoginEndsInTheLobbyWithANewAccount()
		{
			using var play = new Play();
			play.Do("wait 6");
			play.Do("tap GuestLoginButton");
			Assert.Contains("Play as a guest?", play.Do("show"));
			play.Do("tap OkButton");
			Assert.True(play.Until(() => play.scene == "LobbyScene"));
			Assert.Single(play.server.players);
		}
	}
}
