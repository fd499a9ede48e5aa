/*
 * Checks the title scene: language and sound saved from the system culture on first start, the
 * logo and then the login buttons, sign-in states kept in PlayerPrefs, the tap that opens the
 * menu, and the banner ad log before and after the remove-ads purchase.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class TitleTests : Play {
	[Theory]
	[InlineData("en-US", "title", "titleKo", 1)]
	[InlineData("ko-KR", "titleKo", "title", 0)]
	public void FirstStartTakesLanguageFromSystemShowsLogoThenLoginButtons(string culture, string title, string other, int lang) {
		// The first start saves lang 1 for en-US and 0 for ko-KR, read from the UI culture.
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		Open("title");
		Assert.True(Shown("Canvas/Title/" + title));
		Assert.False(Shown("Canvas/Title/" + other));
		Assert.True(Shown("Canvas/Title/logo"));
		Assert.Equal(lang, PlayerPrefs.GetInt("lang"));
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));

		Engine.RunSeconds(2.5f);
		Assert.False(Shown("Canvas/Title/logo"));
		Assert.False(Shown("Canvas/Title/loading"));
		Assert.True(Shown("Canvas/Title/GoogleLogin"));
		Assert.True(Shown("Canvas/Title/GuestLogin"));
		Assert.False(Shown("Canvas/Title/touch"));
		Assert.Empty(Engine.errors);
		// The culture is set back so that later tests run under the invariant one.
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
	}

	[Fact]
	public void TouchBeforeTheBannerIsReadyIsIgnored() {
		Open("title");
		Tap(null);
		Assert.Equal("title", Engine.sceneName);
		Assert.True(Shown("Canvas/Title/logo"));
	}

	[Fact]
	public void GoogleSignInIsRefusedButTheStateIsSavedAndTheTouchPromptShown() {
		Open("title");
		// The extra seconds take the scene past the logo's 2.5 s, so the login buttons are up
		// before the click.
		Engine.RunSeconds(3);
		Click("Canvas/Title/GoogleLogin");
		Assert.Contains("sign-in: no service, refused", Engine.log);
		// The refused sign-in still saves loginState 1; a guest sign-in saves 2.
		Assert.Equal(1, PlayerPrefs.GetInt("loginState"));
		Assert.False(Shown("Canvas/Title/GoogleLogin"));
		Assert.True(Shown("Canvas/Title/touch"));
	}

	[Fact]
	public void GuestSignInIsSavedSoTheNextStartSkipsTheButtons() {
		Open("title");
		Engine.RunSeconds(3);
		Click("Canvas/Title/GuestLogin");
		Assert.Equal(2, PlayerPrefs.GetInt("loginState"));
		Assert.True(Shown("Canvas/Title/touch"));

		// Restart keeps PlayerPrefs, so the saved guest state hides the buttons on the next start.
		Restart();
		Open("title");
		Engine.RunSeconds(3);
		Assert.True(Shown("Canvas/Title/touch"));
		Assert.False(Shown("Canvas/Title/GuestLogin"));
	}

	[Fact]
	public void TouchOnceReadyAndSignedInOpensTheMenu() {
		Open("title");
		Engine.RunSeconds(3);
		// Not signed in yet, the tap leaves the title and its buttons as they are.
		Tap(null);
		Assert.Equal("title", Engine.sceneName);
		Assert.True(Shown("Canvas/Title/GuestLogin"));

		Click("Canvas/Title/GuestLogin");
		Tap(null);
		Assert.Equal("menu", Engine.sceneName);
		Assert.True(Shown("Canvas/Gamemode/Menu1"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void BannerIsRequestedLoadedAndShownAndHiddenOnceAdsAreRemoved() {
		Open("title");
		// checkLoad is expected to give 1 once the banner has loaded.
		Assert.Equal(1, Engine.Path("AdMgr").GetComponent<AdManager>().checkLoad());
		Assert.Equal(new[] { "banner requested", "banner loaded", "banner shown" }, Engine.log.FindAll(l => l.StartsWith("banner")));

		Open("menu");
		GameObject.Find("Gamemode").SendMessage("CBBuyItemResult", "maze_item01");
		Restart();
		Open("title");
		// After the purchase and a restart, the banner is hidden right after it is requested,
		// before it loads.
		Assert.Equal(new[] { "banner requested", "banner hidden", "banner loaded" }, Engine.log.FindAll(l => l.StartsWith("banner")));
		Open("menu");
		Assert.False(Shown("Canvas/Gamemode/RemoveAds"));
		StartGame(0, 1);
		FinishSimpleStage2();
		Assert.True(Shown("Canvas/GameUI/Result"));
		// Once ads are removed, no interstitial is even requested when the result window shows.
		Assert.DoesNotContain("interstitial requested", Engine.log);
		Assert.Empty(Engine.errors);
	}
}
