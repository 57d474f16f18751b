using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Counts player progress and forwards it to two reporting channels: Playtomic metrics always, and
/// host-page stat submissions only once the page's API has answered the handshake sent in Start.
/// Awake sets the static instance, so other code reaches this component through
/// Statistics.instance. Counters and secret flags live in fields and move to and from GameState
/// through Save and Load.
/// </summary>
public class Statistics : MonoBehaviour {
	public static Statistics instance;
	public int rnd;
	public bool isKongregate;
	public string userID;
	public string username;
	public string gameAuthToken; // make sure doesn't appear in log please! j/k
	int nTasks;
	public int nSpoons;
	int nDeaths;
	public bool secret1;
	public bool secret2;
	public bool secret3;
	public bool secret4;
	public bool secret5;
	
	void Awake() {
		instance = this;
		Playtomic.Initialise(0, "PLAYTOMIC_API_KEY");
		
		if(!Playtomic.Log.Enabled)
		{
			Playtomic.Log.View();
		}
	}
	
	public void Start() {
		// Runs script in the hosting web page. If the page's support object exists, it later calls
		// OnKongregateAPILoaded on the object named KongAPI.
		Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){" +
                " kongregateUnitySupport.initAPI('KongAPI', 'OnKongregateAPILoaded');" +
                "};");
		
		// Random.Range with ints excludes the max, giving 0 to 1999999999.
		rnd = Random.Range(0, 2000000000);
	}
	
	public void OnKongregateAPILoaded(string userInfoString) {
		isKongregate = true;
		// Expects "userID|username|token"; fewer than three parts throws.
		string[] infoArray = userInfoString.Split(new char[]{'|'});
		userID = infoArray[0];
		username = infoArray[1];
		gameAuthToken = infoArray[2];
	}

	/// <summary>
	/// Until the callback has set isKongregate, stats are dropped rather than queued.
	/// </summary>
	private void ReportStat(string statName, int val) {
		if (isKongregate) {
			Application.ExternalCall("kongregate.stats.submit", statName, val);
		}
	}
	
	/// <summary>
	/// Logs the URL, issues a GET request, and yields until the request finishes.
	/// </summary>
	IEnumerator MakeSureItDoesntGetGarbageCollected(string url) {
		Debug.Log("Firing off url: " + url);
		WWW w = new WWW(url);
		yield return w;
	}
	
	public void DidTask() {
		nTasks++;
		ReportStat("tasks_completed", nTasks);
		Playtomic.Log.CustomMetric("completed_task", "p1");
		// Each task also gets a numbered metric: the third task logs "completed_task3".
		Playtomic.Log.CustomMetric("completed_task" + nTasks, "p1");
	}
	
	public void WonGame() {
		ReportStat("game_completed", 1);
		ReportStat("least_deaths_on_winning", nDeaths);
		if (nDeaths == 0) {
			ReportStat("game_completed_no_deaths", 1);
			Playtomic.Log.CustomMetric("game_completed_no_deaths", "p1", true);
		}
		Playtomic.Log.CustomMetric("game_completed", "p1", true);// note: last is 'unique'
		// Totals are reported once, at the win, as level-ranged values.
		Playtomic.Log.LevelRangedMetric("gameover_total_spoons_found", "p1", nSpoons);
		Playtomic.Log.LevelRangedMetric("gameover_total_tasks_completed", "p1", nTasks);
		Playtomic.Log.LevelRangedMetric("gameover_total_deaths", "p1", nDeaths);
	}
	
	public void FoundSpoon() {
		nSpoons++;
		ReportStat("spoons_found", nSpoons);
		Playtomic.Log.CustomMetric("spoon" + nSpoons, "p1", true); // note, last is unique
	}
	
	public void KilledMonster() {
		ReportStat("monsters_killed", 1);
	}
	
	public void TookDamage(int n) {
	}
	
	public void FoundSecret1() {
		secret1 = true;
		ReportStat("found_secret1", 1);
		Playtomic.Log.CustomMetric("found_secret1", "p1", true);
	}
	
	public void FoundSecret2() {
		secret2 = true;
		ReportStat("found_secret2", 1);
		Playtomic.Log.CustomMetric("found_secret2", "p1", true);
	}
	
	public void FoundSecret3() {
		secret3 = true;
		ReportStat("found_secret3", 1);
		Playtomic.Log.CustomMetric("found_secret3", "p1", true);
	}
	
	public void FoundSecret4() {
		secret4 = true;
		ReportStat("found_secret4", 1);
		Playtomic.Log.CustomMetric("found_secret4", "p1", true);
	}
	
	public void FoundSecret5() {
		secret5 = true;
		ReportStat("found_secret5", 1);
		Playtomic.Log.CustomMetric("found_secret5", "p1", true);
	}
	
	public void Died() {
		nDeaths++;
		ReportStat("total_deaths", 1);
		// nDeaths is already incremented, so only deaths 1 to 19 get their own numbered metric.
		if (nDeaths < 20) {
			Playtomic.Log.CustomMetric("death" + nDeaths, "p1", true);
		}
	}
	
	public void Save() {
		GameState.instance.SaveInt("stat_nTasks", nTasks);
		GameState.instance.SaveInt("stat_nSpoons", nSpoons);
		GameState.instance.SaveInt("stat_nDeaths", nDeaths);
		GameState.instance.SaveInt("stat_secret1", secret1 ? 1 : 0);
		// Each secret stores 0 or its own number, so secret4 stores 4. Load treats secret1 as set
		// only when it reads 1 and the others on any non-zero value, which matches what is saved.
		GameState.instance.SaveInt("stat_secret2", secret2 ? 2 : 0);
		GameState.instance.SaveInt("stat_secret3", secret3 ? 3 : 0);
		GameState.instance.SaveInt("stat_secret4", secret4 ? 4 : 0);
		GameState.instance.SaveInt("stat_secret5", secret5 ? 5 : 0);
	}
	
	public void Load() {
		// Loading a save is counted as a "continue".
		Playtomic.Log.CustomMetric("continue", "p1", true);
		
		nTasks = GameState.instance.LoadInt("stat_nTasks", 0);
		nSpoons = GameState.instance.LoadInt("stat_nSpoons", 0);
		nDeaths = GameState.instance.LoadInt("stat_nDeaths", 0);
		secret1 = GameState.instance.LoadInt("stat_secret1", 0) == 1;
		secret2 = GameState.instance.LoadInt("stat_secret2", 0) != 0;
		secret3 = GameState.instance.LoadInt("stat_secret3", 0) != 0;
		secret4 = GameState.instance.LoadInt("stat_secret4", 0) != 0;
		secret5 = GameState.instance.LoadInt("stat_secret5", 0) != 0;
	}
}
