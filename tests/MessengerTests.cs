using System.Collections.Generic;
using Xunit;

public class MessengerTests : Scene
{
	[Fact]
	public void BroadcastCallsEveryListenerOfTheNameInOrder()
	{
		var heard = new List<string>();
		OVRMessenger.AddListener("start game", () => heard.Add("first"));
		OVRMessenger.AddListener("start game", () => heard.Add("second"));
		OVRMessenger.AddListener<float>("game over", distance => heard.Add("over " + distance));
		OVRMessenger.Broadcast("start game");
		OVRMessenger.Broadcast("game over", 3f);
		OVRMessenger.Broadcast("nobody listens");
		Assert.Equal(new[] { "first", "second", "over 3" }, heard);
	}
}
