/*
 * Tests the pause and game-over pages by driving the game through Play and reading Game.status,
 * Show's text and Play.Output's sound and plugin lines. Touches are screen coordinates that land
 * on page buttons. Each call to Output drains what was printed, so a check sees only the lines
 * printed since the last drain.
 */
using System;
using System.Linq;
using Xunit;

public class PagesTests
{
	[Fact]
	public void PauseStopsTheMotorSwitchesCameraAndSoundThenResumesOrLeaves() => Fresh.Run(() =>
	{
		Play.Ride();
		// Half a second of riding comes first so the engine sound is playing when pause stops it.
		Play.Do("wait 0.5", "press Escape");
		Assert.Equal(StatusEnum.Pause, Game.status);
		Assert.Contains("sound: stop harley-engine", Play.Output());
		Play.Do("press C");
		// C switches between cameras 1 and 2, and the pause button's sprite follows the current
		// camera.
		Assert.Equal(2, CameraController.CurrentCamera);
		Assert.Contains("KeyButton pause/cam2-btn", Host.Show());
		Assert.DoesNotContain("pause/cam1-btn", Host.Show());
		Play.Do("press C");
		Assert.Equal(1, CameraController.CurrentCamera);
		Assert.Contains("KeyButton pause/cam1-btn", Host.Show());

		Play.Do("press S");
		Assert.Contains("KeyButton pause/sound-off-btn", Host.Show());
		// Drains the output so the next check sees only what resuming prints.
		Play.Output();
		Play.Do("press Space", "wait 0.5");
		Assert.Equal(StatusEnum.Play, Game.status);
		// The game was muted with S, so resuming prints no sound line.
		Assert.DoesNotContain("sound:", Play.Output());
		// A touch at (42, 38) hits the in-game pause control and pauses again.
		Play.Do("touch 42 38", "untouch");
		Assert.Equal(StatusEnum.Pause, Game.status);
		// S unmutes, so the click sound of leaving for the market with Escape is printed.
		Play.Do("press S", "press Escape");
		Assert.Equal(StatusEnum.Market, Game.status);
		Assert.Contains("sound: once click", Play.Output());
	});

	[Fact]
	public void TheMuteSettingIsKeptAcrossRestarts()
	{
		// Mutes and exits. The second context keeps the saved preferences file, so the mute must
		// come from what was stored.
		Fresh.Run(() =>
		{
			Play.Ride();
			Play.Do("press Escape", "press S");
		});
		Fresh.Restart(() =>
		{
			Play.Ride();
			Play.Do("wait 0.5", "press Escape");
			Assert.DoesNotContain("sound:", Play.Output());
			Assert.Contains("KeyButton pause/sound-off-btn", Host.Show());
		});
	}

	[Fact]
	public void AfterACrashTheVideoPromptComesFirstAndDecliningShowsTheStatsWithTheBanner() => Fresh.Run(() =>
	{
		// With this flag set, the banner call appears in the output (checked below).
		AdsController.AndroidStudioProyect = true;
		var player = Play.Ride();
		Play.Crash(player);
		// A crash turns the status to End only after about 40 seconds; the ride tests still see
		// Play after 38.
		Play.Do("wait 40");
		Assert.Equal(StatusEnum.End, Game.status);
		Assert.Contains("FButton ingame/prompt-video", Host.Show());
		Play.Output();

		// A touch at (100, 300) declines the video prompt.
		Play.Do("touch 100 300", "untouch", "wait 0.5");
		var show = Host.Show();
		foreach (var shown in new[] { "gameover/money", "gameover/scores", "FLabel \"$ 0\"", "FLabel \"" + GamePrefs.Score + "\"", "gameover/exit-btn", "gameover/try-again-btn" })
			Assert.Contains(shown, show);
		Assert.DoesNotContain("prompt-video", show);
		Assert.Contains("ShowBannerUnity", Play.Output());
	});

	[Fact]
	public void AcceptingTheVideoContinuesTheRunAndTheNextCrashShowsTheStatsWithTheInterstitial() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		Play.Do("wait 2");
		Play.Crash(player);
		Play.Do("wait 40");
		float z = player.transform.position.z;
		int score = GamePrefs.Score;
		// A touch at (340, 250) accepts the video. The run continues from where it stopped, within
		// 10 units of position and 10 points of score.
		Play.Do("touch 340 250", "untouch", "wait 0.3");
		Assert.Equal(StatusEnum.Play, Game.status);
		Assert.InRange(player.transform.position.z, z, z + 10);
		Assert.InRange(GamePrefs.Score, score, score + 10);

		// The flag is set only now, so only the second game-over logs the interstitial call.
		AdsController.AndroidStudioProyect = true;
		Play.Crash(player);
		Play.Do("wait 40.5");
		Assert.Contains("gameover/try-again-btn", Host.Show());
		Assert.DoesNotContain("prompt-video", Host.Show());
		Assert.Contains("ShowInterstitialUnity", Play.Output());
	});

	[Fact]
	public void TryAgainStartsAFreshRunAndExitGoesToTheShop() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		Play.Do("wait 2");
		Play.Crash(player);
		Play.Do("wait 40", "touch 100 300", "untouch", "wait 0.5", "touch 240 340", "untouch");
		Assert.Equal(StatusEnum.Play, Game.status);
		Assert.InRange(GamePrefs.Score, 0, 5);
		Assert.InRange(player.transform.position.z, 0, 5);

		Play.Crash(player);
		Play.Do("wait 40", "touch 100 300", "untouch", "wait 0.5", "touch 240 230", "untouch");
		Assert.Equal(StatusEnum.Market, Game.status);
	});

	[Fact]
	public void InAReleaseBuildTheAdsReachTheAndroidPluginAndItsAnswerDecides() => Fresh.Run(() =>
	{
		Environment.SetEnvironmentVariable("RELEASE", "1");
		var player = Play.Ride();
		Play.Do("press Escape");
		// Substring(32) removes the 32-character prefix "android: com.game.LoadLibraries.",
		// leaving the method names in call order.
		var calls = Play.Output().Split('\n').Where(l => l.StartsWith("android: com.game.LoadLibraries.")).Select(l => l.Substring(32));
		Assert.Equal(new[] { "ShowBannerUnity", "ShowBannerUnity", "HideBannerUnity", "ShowBannerUnity" }, calls);
		Play.Do("press Space");
		Play.Crash(player);
		// In a release build, accepting sends the reward call to the plugin. With no answer coming
		// back, the run ends and the stats show with no prompt.
		Play.Do("wait 40", "touch 340 250", "untouch", "wait 0.5");
		Assert.Contains("android: com.game.LoadLibraries.ShowVideoRewardUnity", Play.Output());
		Assert.Equal(StatusEnum.End, Game.status);
		Assert.Contains("gameover/try-again-btn", Host.Show());
		Assert.DoesNotContain("prompt-video", Host.Show());
	});
}
