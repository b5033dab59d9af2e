/*
 * Tests the shop: money is seeded through PlayerPrefs before the shop opens, D and A cycle the
 * bikes, B buys and Space starts. Bike reads the shown bike from Show's text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Takes the first "FSprite market/..." line as the shown bike; with none, the result is an
	/// empty string.
	/// </summary>
	static string Bike() => Regex.Match(Host.Show(), @"FSprite (market/\w+)").Groups[1].Value;

	[Fact]
	public void NextAndPreviousWrapBuyingTakesThePriceAndStartRidesTheBike() => Fresh.Run(() =>
	{
		PlayerPrefs.SetInt("money", 3000);
		Play.ToShop();
		var bikes = new List<string>();
		for (int i = 0; i < 4; i++)
		{
			Play.Do("press D");
			bikes.Add(Bike());
		}
		// Four presses of D pass through every bike and wrap back to harley.
		Assert.Equal(new[] { "market/cross", "market/police", "market/ninja", "market/harley" }, bikes);
		Play.Do("press A");
		Assert.Equal("market/ninja", Bike());
		// Two presses of A from ninja land on cross, priced $2199 and not yet bought.
		Play.Do("press A", "press A");
		Assert.Contains("FLabel \"$ 2199\"", Host.Show());
		Assert.Contains("KeyButton market/buy-btn", Host.Show());

		Play.Do("press B");
		// Buying leaves 3000 - 2199 = 801.
		Assert.Contains("FLabel \"$ 801\"", Host.Show());
		Assert.Contains("KeyButton market/already-bought-btn", Host.Show());
		Play.Do("press Space");
		Assert.Equal(StatusEnum.Play, Game.status);
		Assert.Equal("Cross(Clone)", Play.Find<Player>("Player").GetComponentInChildren<Moto>().name);
	});

	[Fact]
	public void ABoughtBikeStaysUnlockedAfterARestart()
	{
		Fresh.Run(() =>
		{
			PlayerPrefs.SetInt("money", 3000);
			Play.ToShop();
			// D selects cross and B buys it, which is saved for the restart below.
			Play.Do("press D", "press B");
		});
		Fresh.Restart(() =>
		{
			Play.ToShop();
			Play.Do("press D");
			Assert.Contains("KeyButton market/start-btn", Host.Show());
			Assert.Contains("FLabel \"$ 801\"", Host.Show());
		});
	}

	[Fact]
	public void ABikeThePlayerCantAffordCanBeNeitherBoughtNorStarted() => Fresh.Run(() =>
	{
		PlayerPrefs.SetInt("money", 801);
		Play.ToShop();
		// At $801, police cannot be bought, so B and Space do nothing and the status stays Market.
		Play.Do("press D", "press D", "press B", "press Space");
		Assert.Equal("market/police", Bike());
		Assert.Contains("KeyButton market/cant-buy-btn", Host.Show());
		Assert.Contains("KeyButton market/cant-start-btn", Host.Show());
		Assert.Equal(801, GamePrefs.Money);
		Assert.Equal(StatusEnum.Market, Game.status);
	});

	[Fact]
	public void EscapeGoesBackToTheStartPage() => Fresh.Run(() =>
	{
		Play.ToShop();
		Play.Do("press Escape");
		// Escape returns the status to None and shows the StartPage root again.
		Assert.Equal(StatusEnum.None, Game.status);
		Assert.Contains("object StartPage", Host.Show());
	});
}
