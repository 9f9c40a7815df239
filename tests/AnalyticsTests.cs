/*
 * Checks the analytics manager's static calls against sentEvents: one event with its user and
 * typed parameters, and a cap of 100 sends past which events wait, then go out in order once a
 * 3600-second frame passes or the game restarts, with one analyticsTooManyRequests marker after
 * the first.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class AnalyticsTests : ScratchDirectory
{
	public AnalyticsTests()
	{
		new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
	}

	static void Send(string name)
	{
		AnalyticsManager.NewEvent(name);
		AnalyticsManager.SendEvent();
	}

	[Fact]
	public void EventIsSentWithItsUserAndTypedParameters()
	{
		AnalyticsManager.SetUser("player", false, 1990);
		AnalyticsManager.NewEvent("roundEnded");
		AnalyticsManager.AddParameter("scenario", "tutorial");
		AnalyticsManager.AddParameter("week", 3);
		AnalyticsManager.AddParameter("reliability", 0.5f);
		AnalyticsManager.AddParameter("won", true);
		AnalyticsManager.SendEvent();

		var (name, data) = Assert.Single(Analytics.sentEvents);
		Assert.Equal("roundEnded", name);
		Assert.Equal("tutorial", data["scenario"]);
		Assert.Equal(3, data["week"]);
		Assert.Equal(0.5f, data["reliability"]);
		Assert.Equal(true, data["won"]);
		Assert.Equal("player", Analytics.userId);
		// SetUser's boolean false is expected to come out as Gender.Female, and true as Male in
		// the restart test.
		Assert.Equal(Gender.Female, Analytics.userGender);
		Assert.Equal(1990, Analytics.userBirthYear);
	}

	[Fact]
	public void RejectedEventsWaitInOrderWithOneMarkerUntilTheLimitLifts()
	{
		for (int i = 0; i < 100; i++)
			Send("fill");
		Send("first");
		Send("second");
		Assert.Equal(100, Analytics.sentEvents.Count);

		Host.Frame(3600f);
		Send("third");
		Assert.Equal(new[] { "first", "analyticsTooManyRequests", "second", "third" },
			Analytics.sentEvents.GetRange(100, 4).ConvertAll(e => e.name));

		// A later run of rejections gets its own marker.
		for (int i = 0; i < 96; i++)
			Send("fill");
		// 104 events are recorded so far, and the 96 fills bring the count to 200, so fourth is
		// the first event held in this run.
		Send("fourth");
		Host.Frame(3600f);
		Send("fifth");
		Assert.Equal(new[] { "fourth", "analyticsTooManyRequests", "fifth" },
			Analytics.sentEvents.GetRange(200, 3).ConvertAll(e => e.name));
	}

	[Fact]
	public void RejectedEventsAreSentAfterARestart()
	{
		for (int i = 0; i < 100; i++)
			Send("fill");
		AnalyticsManager.SetUser("player", true, 1980);
		AnalyticsManager.NewEvent("rejected");
		AnalyticsManager.AddParameter("week", 2);
		AnalyticsManager.SendEvent();
		Host.Frame(0f);

		// A new launch: the engine and the manager's statics start afresh, OPrefs stays.
		Host.Reset();
		// Nulling the static eventStack by reflection gives the manager the fresh statics of a new
		// launch.
		typeof(AnalyticsManager).GetField("eventStack", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();

		// The held event goes out once the new manager is added, with its int parameter and the
		// earlier user.
		Assert.Equal(new[] { "rejected", "analyticsTooManyRequests" }, Analytics.sentEvents.ConvertAll(e => e.name));
		Assert.Equal(2, Analytics.sentEvents[0].data["week"]);
		Assert.Equal(Gender.Male, Analytics.userGender);
	}
}
