/*
 * Exercises the static messenger, whose listeners are kept per event name in
 * MessengerInternal.eventTable. Each test starts from the empty table that World clears. The first
 * test shows that listeners taking zero to three arguments hear their own broadcast, and that
 * removing a listener drops its entry. The second shows that an event name, once it has a
 * listener, refuses any other signature.
 */
using System;
using UnityEngine;
using Xunit;

public class MessengerTests : World
{
	[Fact]
	public void ListenersOfEachArityHearTheirBroadcastUntilRemoved()
	{
		// Each listener appends its arguments and a ';' to one string, so a single assertion
		// checks both the order and the values of every call.
		string heard = "";
		Callback none = () => heard += "0;";
		Callback<int> one = a => heard += a + ";";
		Callback<int, string> two = (a, b) => heard += a + b + ";";
		Callback<int, string, bool> three = (a, b, c) => heard += a + b + c + ";";
		Messenger.AddListener("zero", none);
		Messenger<int>.AddListener("one", one);
		Messenger<int, string>.AddListener("two", two);
		Messenger<int, string, bool>.AddListener("three", three);

		Messenger.Broadcast("zero");
		Messenger<int>.Broadcast("one", 1);
		Messenger<int, string>.Broadcast("two", 2, "b");
		Messenger<int, string, bool>.Broadcast("three", 3, "c", true);
		// In the default mode, a broadcast with no listener passes silently instead of throwing.
		Messenger.Broadcast("nobody listens");
		// "3cTrue" comes from concatenating a bool, which prints as True.
		Assert.Equal("0;1;2b;3cTrue;", heard);

		Messenger.RemoveListener("zero", none);
		Messenger<int>.RemoveListener("one", one);
		// These broadcasts follow the removals, so the unchanged string below proves that neither
		// listener ran.
		Messenger.Broadcast("zero");
		Messenger<int>.Broadcast("one", 1);
		Assert.Equal("0;1;2b;3cTrue;", heard);
		// The removed events' entries are gone, so a broadcast that requires a listener fails.
		Assert.Throws<MessengerInternal.BroadcastException>(() => Messenger.Broadcast("zero", MessengerMode.REQUIRE_LISTENER));
		Assert.False(MessengerInternal.eventTable.ContainsKey("one"));
	}

	[Fact]
	public void AnotherSignatureIsRefusedWhenAddingRemovingAndBroadcasting()
	{
		Messenger.AddListener("event", () => { });
		// "event" already holds a zero-argument Callback, so an int listener is refused on add, on
		// remove and on broadcast.
		Assert.Throws<MessengerInternal.ListenerException>(() => Messenger<int>.AddListener("event", a => { }));
		Assert.Throws<MessengerInternal.ListenerException>(() => Messenger<int>.RemoveListener("event", a => { }));
		Assert.Throws<MessengerInternal.BroadcastException>(() => Messenger<int>.Broadcast("event", 1));
		// Removing a listener from a name that was never added throws as well.
		Assert.Throws<MessengerInternal.ListenerException>(() => Messenger.RemoveListener("unknown", () => { }));
	}

}
