/*
 * Tests startup and the cross-promotion splash. Online tests serve stub files through Promo and
 * start with OFFLINE unset, so the splash downloads its image. The offline and start-page tests
 * use the default offline start.
 */
using UI;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void OnlineTheSplashShowsThePromoOverTheGameAndHitAreaOpensItsLink() => Fresh.Run(() =>
	{
		using (new Promo())
		{
			Play.Start(online: true);
			// Three seconds are enough to download and show the 64-pixel-wide image over the game.
			Play.Do("wait 3");
			var promotion = Object.FindObjectOfType<CrossPromotion>();
			Assert.Equal(64, promotion.background.sprite.texture.width);
			Assert.Equal(Color.white, promotion.background.color);
			Assert.Contains("object CrossPromotion", Host.Show());
			Assert.DoesNotContain("object StartPage", Host.Show());

			Play.Do("click HitArea");
			// The link that is opened comes from the served promo folder.
			Assert.Contains("open url: https://store.example/apps/motorbike-rider", Play.Output());
			Assert.Contains("object StartPage", Host.Show());
			Assert.DoesNotContain("object CrossPromotion", Host.Show());
		}
	});

	[Fact]
	public void CloseShowsTheGameWithoutOpeningAnything() => Fresh.Run(() =>
	{
		using (new Promo())
		{
			Play.Start(online: true);
			Play.Do("wait 3", "click Close");
			Assert.DoesNotContain("open url", Play.Output());
			Assert.Contains("object StartPage", Host.Show());
			Assert.DoesNotContain("object CrossPromotion", Host.Show());
		}
	});

	[Fact]
	public void AClickOnHitAreaDoesNothingBeforeTheImageIsShown() => Fresh.Run(() =>
	{
		using (new Promo())
		{
			Play.Start(online: true);
			// The image has not loaded yet, so the click opens nothing and the splash stays.
			Play.Do("click HitArea");
			Assert.DoesNotContain("open url", Play.Output());
			Assert.Contains("object CrossPromotion", Host.Show());
		}
	});

	[Fact]
	public void AFailedDownloadGoesStraightToTheGame() => Fresh.Run(() =>
	{
		// The folder does not exist, so the download fails and the start page shows at once.
		using (new Promo("cross-promotion/missing"))
		{
			Play.Start(online: true);
			Play.Do("wait 3");
			Assert.Contains("object StartPage", Host.Show());
			Assert.DoesNotContain("object CrossPromotion", Host.Show());
		}
	});

	[Fact]
	public void OfflineTheSplashIsSkippedAndTheStartPageShowsItsBanner() => Fresh.Run(() =>
	{
		AdsController.AndroidStudioProyect = true;
		Play.Start();
		Play.Do("wait 1");
		Assert.Contains("object StartPage", Host.Show());
		// The start page's banner reaches the plugin as a ShowBannerUnity call.
		Assert.Contains("android: com.game.LoadLibraries.ShowBannerUnity", Play.Output());
	});

	[Fact]
	public void AClickOnTheStartPageGoesToTheShop() => Fresh.Run(() =>
	{
		Play.Start();
		Play.Do("wait 1", "click StartPage");
		// The click moves to the shop: status Market, with the start button shown.
		Assert.Equal(StatusEnum.Market, Game.status);
		Assert.Contains("KeyButton market/start-btn", Host.Show());
		Assert.DoesNotContain("object StartPage", Host.Show());
	});
}
