/*
 * Tests the Hermes event hub inside Fresh.Run, so its static listener table starts empty for each
 * test. They cover plain, one-argument and array callbacks on separate events, removing each of
 * them, and a broadcast whose argument type differs from the listener's. They also check how Count
 * changes while more than one listener is registered on the same event.
 */
using System.Collections.Generic;
using Xunit;

public class HermesTests
{
	[Fact]
	public void AddsBroadcastsAndRemovesListenersByEvent() => Fresh.Run(() =>
	{
		var heard = new List<string>();
		Callback plain = () => heard.Add("plain");
		Callback<int> typed = i => heard.Add("typed " + i);
		CallbackArray<int> array = a => heard.Add("array " + string.Join(",", a));
		Hermes.AddListener(HermesEvent.SwitchCamera, plain);
		Hermes.AddListener(HermesEvent.MotoSelected, typed);
		Hermes.AddListenerArray(HermesEvent.GotCoin, array);
		// Three listeners on three different events give a Count of 3.
		Assert.Equal(3, Hermes.Count());

		Hermes.Broadcast(HermesEvent.SwitchCamera);
		Hermes.Broadcast(HermesEvent.MotoSelected, 2);
		// The array broadcast hands both values to the listener, which joins them as "1,2".
		Hermes.BroadcastArray(HermesEvent.GotCoin, 1, 2);
		Assert.Equal(new[] { "plain", "typed 2", "array 1,2" }, heard);

		Hermes.RemoveListener(HermesEvent.SwitchCamera, plain);
		Hermes.RemoveListener(HermesEvent.MotoSelected, typed);
		Hermes.RemoveListenerArray(HermesEvent.GotCoin, array);
		Hermes.Broadcast(HermesEvent.SwitchCamera);
		// After removal the broadcast adds nothing, so the three earlier entries remain.
		Assert.Equal(3, heard.Count);
		Assert.Equal(0, Hermes.Count());
	});

	[Fact]
	public void ABroadcastOfAnotherArgumentTypeCallsNothing() => Fresh.Run(() =>
	{
		var heard = 0;
		Hermes.AddListener<float>(HermesEvent.LoopPointReached, d => heard++);
		// The int 5 does not reach a float listener, and the broadcast with no argument does not
		// reach it either.
		Hermes.Broadcast(HermesEvent.LoopPointReached, 5);
		Hermes.Broadcast(HermesEvent.LoopPointReached);
		Assert.Equal(0, heard);
	});

	[Fact]
	public void OnlyTheLastListenerOfAnEventDropsItFromCount() => Fresh.Run(() =>
	{
		Callback<bool> first = b => { }, second = b => { };
		Hermes.AddListener(HermesEvent.StartGame, first);
		Hermes.AddListener(HermesEvent.StartGame, second);
		Hermes.RemoveListener(HermesEvent.StartGame, first);
		// The event still has one listener, so Count stays 1 until the second one is removed.
		Assert.Equal(1, Hermes.Count());
		Hermes.RemoveListener(HermesEvent.StartGame, second);
		Assert.Equal(0, Hermes.Count());
	});
}
