/*
 * Tests Prefs as a cache in front of PlayerPrefs. A value is cached on first read, so later
 * PlayerPrefs writes are not seen through Get. Set changes only the cache until Flush, and Flush
 * writes only the keys that were set. Booleans are stored as 1 or 0. Clear drops the cache and
 * deletes stored keys.
 */
using UnityEngine;
using Xunit;

public class PrefsTests
{
	[Fact]
	public void ReadsAreCachedAndWritesWaitForFlush() => Fresh.Run(() =>
	{
		PlayerPrefs.SetInt("money", 5);
		Assert.Equal(5, Prefs.Get("money", 0));
		PlayerPrefs.SetInt("money", 7);
		// The first Get cached 5, so the 7 written straight to PlayerPrefs is not seen.
		Assert.Equal(5, Prefs.Get("money", 0));

		Prefs.Set("money", 9);
		Prefs.Set("isMuted", true);
		Assert.Equal(9, Prefs.Get("money", 0));
		Assert.Equal(7, PlayerPrefs.GetInt("money"));
		Assert.False(PlayerPrefs.HasKey("isMuted"));

		Prefs.Flush();
		Assert.Equal(9, PlayerPrefs.GetInt("money"));
		Assert.Equal(1, PlayerPrefs.GetInt("isMuted"));
		Prefs.SetAndFlush("isMuted", false);
		Assert.Equal(0, PlayerPrefs.GetInt("isMuted"));
	});

	[Fact]
	public void ABoolStoredAsTwoReadsFalse() => Fresh.Run(() =>
	{
		PlayerPrefs.SetInt("has_moto_Cross", 2);
		// A stored 2 reads as false, not as the default of true.
		Assert.False(Prefs.Get("has_moto_Cross", true));
	});

	[Fact]
	public void FlushWritesOnlyTheKeysThatWereSet() => Fresh.Run(() =>
	{
		Prefs.Get("best_score", 3);
		Prefs.Set("score", 4);
		Prefs.Flush();
		// The Get of best_score only cached its default, so Flush did not write it.
		Assert.False(PlayerPrefs.HasKey("best_score"));
		Assert.Equal(4, PlayerPrefs.GetInt("score"));
	});

	[Fact]
	public void ClearLosesUnflushedChangesAndDeletesWhatWasStored() => Fresh.Run(() =>
	{
		Prefs.SetAndFlush("money", 10);
		Prefs.Set("score", 4);
		Prefs.Clear();
		// After Clear, the pending score is gone, so this Flush writes nothing.
		Prefs.Flush();
		Assert.False(PlayerPrefs.HasKey("money"));
		Assert.False(PlayerPrefs.HasKey("score"));
		Assert.Equal(0, Prefs.Get("money", 0));
	});
}
