/*
 * Checks what the statistics object reports to the analytics log and to the page before and after
 * the external API answers, and that its counters survive a save and continue.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StatisticsTests
{
	static int Count(string evt) { return Playtomic.Log.Events.Count(e => e == evt); }

	[Fact]
	public void KongregateReportsOnlyAfterItsApiCalledBack()
	{
		World.P1();
		World.Add(() => new GameObject("PlaytomicInit").AddComponent<PlaytomicInit>().gameObject);
		Assert.Equal(1, Count("View"));
		Assert.Contains(Host.External, c => c.Contains("kongregateUnitySupport.initAPI('KongAPI', 'OnKongregateAPILoaded')"));

		// A death before the API has answered is logged as a metric but makes no external call.
		Hero.instance.onDamaged(500);
		Assert.Equal(1, Count("CustomMetric death1 p1"));
		Assert.DoesNotContain(Host.External, c => c.StartsWith("ExternalCall"));

		// The callback string is split on the bar character, and its second field becomes the
		// username.
		Statistics.instance.OnKongregateAPILoaded("77|plum|token");
		Assert.Equal("plum", Statistics.instance.username);
		Statistics.instance.FoundSpoon();
		Assert.Contains("ExternalCall: kongregate.stats.submit(spoons_found, 1)", Host.External);
		Assert.Equal(1, Count("CustomMetric spoon1 p1"));
	}

	[Fact]
	public void MetricsCountUniqueOnceAndCountersSurviveSaveAndLoad()
	{
		World.P1();
		Statistics stats = Statistics.instance;
		stats.DidTask();
		stats.DidTask();
		stats.FoundSecret1();
		stats.FoundSecret3();
		Hero.instance.onDamaged(500);
		stats.WonGame();
		stats.WonGame();
		Assert.Equal(2, Count("CustomMetric completed_task p1"));
		// Two tasks give two task events plus one event for the second task, two wins report
		// completion once, and the no-deaths metric stays silent because the hero died.
		Assert.Equal(1, Count("CustomMetric completed_task2 p1"));
		Assert.Equal(1, Count("CustomMetric game_completed p1"));
		Assert.Equal(0, Count("CustomMetric game_completed_no_deaths p1"));
		GameState.instance.Save();

		Playtomic.Log.Events.Clear();
		World.ContinueP1();
		stats = Statistics.instance;
		Assert.True(stats.secret1 && stats.secret3 && !stats.secret2);
		stats.WonGame();
		Assert.Equal(1, Count("CustomMetric continue p1"));
		// After continuing, the restored counters show up in the game-over metrics: 2 tasks and 1
		// death.
		Assert.Equal(1, Count("LevelRangedMetric gameover_total_tasks_completed p1 2"));
		Assert.Equal(1, Count("LevelRangedMetric gameover_total_deaths p1 1"));
	}
}
