/*
 * Drives Host with typed commands and checks the returned screens, the captured console log and
 * the scripts' statics. Tests run one at a time because Host, the engine types and the scripts
 * share static state and the console. Each Start builds a fresh Host, which resets prefs and
 * reloads MainMenu, and gives it a fresh log. A module initializer points http_proxy at a free
 * local port. The leaderboard server listens there only once the high-score test starts it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the example host with the commands a user types.
public class GameTests {
	static int boardPort;
	StringWriter log;

	// highScores reaches its board through this proxy; nothing answers there until the high-score
	// test starts the stand-in.
	[ModuleInitializer]
	internal static void SetProxy() {
		// Port 0 lets the system choose a port. Stopping the listener frees it for
		// Leaderboard.Listen later.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		boardPort = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + boardPort);
	}

	/// <summary>
	/// The output is redirected before the Host is built, so the ad lines logged at menu start land
	/// in log.
	/// </summary>
	Host Start(params string[] commands) {
		log = new StringWriter();
		Console.SetOut(log);
		var host = new Host();
		foreach (var c in commands) host.Do(c);
		return host;
	}

	static player Player() { return GameObject.FindObjectOfType<player>(); }

	/// <summary>
	/// Throws when no object has that name.
	/// </summary>
	static float X(string name) { return GameObject.All().First(g => g.name == name).transform.position.x; }

	[Fact]
	public void MainMenuShowsBannerAndRoutesTaps() {
		var host = Start();
		Assert.Contains("[ad] banner", log.ToString());
		string menu = host.Show();
		// A tap that hits nothing leaves the screen unchanged.
		Assert.Equal(menu, host.Do("tap nothing"));
		Assert.StartsWith("== Lotjwet", host.Do("tap more"));
		host = Start();
		// The material is read before tapping, because the load destroys the menu.
		var playMaterial = GameObject.FindObjectOfType<mainMenu>().playMaterial;
		Assert.StartsWith("== GamePlay", host.Do("tap play"));
		Assert.Equal("loading", playMaterial.mainTexture.name);
		Assert.Equal("quit", Start().Do("tap exit"));
		Assert.Equal("quit", Start().Do("key Escape"));
	}

	[Fact]
	public void JumpCrossesToTheOtherWallAndIgnoresTapsMidAir() {
		// Space starts a jump from the left wall, and 0.1 s later the player is in the air. The
		// mid-air tap is ignored. After the 0.5 s clip, the player stands at x 10, and a tap jumps
		// back.
		var host = Start("tap play", "wait 0.5");
		Assert.Contains("player run", host.Show());
		host.Do("key Space");
		string air = host.Do("wait 0.1");
		Assert.Contains("player jump", air);
		Assert.Contains("scale (-8, -5.81, 0.3) playing leftToRightJump", air);
		host.Do("tap nothing");
		string wall = host.Do("wait 0.5");
		Assert.Contains("player run", wall);
		Assert.Contains("at (10, 0, 0) scale (-8, -5.81, 0.3)", wall);
		host.Do("tap nothing");
		Assert.Contains("scale (8, -5.81, 0.3) playing rightToLeftJump", host.Do("wait 0.1"));
	}

	[Fact]
	public void ShieldTakesOneHit() {
		// A shield hit shows the shield and sets state 1. A bee then breaks the shield instead of
		// the player, and a tree ends the run.
		var host = Start("tap play", "wait 0.5");
		Assert.Contains("\nshield shield", host.Do("hit shield"));
		Assert.Equal(1, shieldPosition.transisitionState);
		Assert.DoesNotContain("\nshield shield", host.Do("hit bee"));
		Assert.Equal(1, player.health);
		Assert.Equal(0, shieldPosition.transisitionState);
		host.Do("hit tree");
		Assert.Equal(0, player.health);
	}

	[Fact]
	public void TwoKillsOfOneKindStartThatPower() {
		// Killing a bee mid-jump shows one bird icon. "wait 1" lets the jump end before the next
		// one. A second bee kill doubles timeScale and plays powerAnimation1.
		var host = Start("tap play", "wait 0.5", "key Space", "wait 0.1");
		string kill = host.Do("hit bee");
		Assert.Contains("\nkillEffect", kill);
		Assert.Contains("\npower0 bird", kill);
		Assert.DoesNotContain("\npower1", kill);
		Assert.True(Player().beeKillAudio.isPlaying);
		host.Do("wait 1");
		host.Do("key Space");
		host.Do("wait 0.1");
		string power = host.Do("hit bee");
		Assert.Contains("timeScale 2", power);
		Assert.Contains("\npower2 bird", power);
		Assert.Contains("playing powerAnimation1", power);
		string running = host.Do("wait 0.5");
		Assert.Contains("grayscale on", running);
		Assert.Contains("player birdPower", running);
		Assert.Contains("scale (-11.4, -12.9, 0.3)", running);
		// At timeScale 2, 1.1 s is 2.2 s of game time.
		Assert.Contains("scale (11.4, -12.9, 0.3)", host.Do("wait 1.1"));
		string after = host.Do("wait 2");
		Assert.Contains("timeScale 1  grayscale off", after);
		Assert.Contains("player run", after);
		Assert.DoesNotContain("\npower", after);
	}

	[Fact]
	public void DeathOnTheWallShowsTheReplayMenu() {
		// A bee hit on the wall plays leftToDie and scrolls the world up at 20. The replay menu
		// and the interstitial come after 1.1 s, and later the player is gone and scrolling stops.
		var host = Start("tap play", "wait 0.5");
		string fall = host.Do("hit bee");
		Assert.Contains("player fall", fall);
		Assert.Contains("playing leftToDie", fall);
		Assert.Equal(20, staticSpeed.scrollingSpeed.y);
		string menu = host.Do("wait 1.1");
		Assert.Contains("[ad] interstitial YOUR_INTERSTITIAL_PLACEMENT_ID", log.ToString());
		Assert.Contains("\nleader leaderButton", menu);
		Assert.DoesNotContain("\nplayer ", host.Do("wait 2"));
		Assert.Equal(0, staticSpeed.scrollingSpeed.y);
	}

	[Fact]
	public void ScoreCountsWhileThePlayerLivesAndRestartsAtZero() {
		// The score stays frozen after death and shows 0 again on a new run.
		var host = Start("tap play");
		Assert.Contains("score \"2\"", host.Do("wait 2"));
		host.Do("hit bee");
		float score = scoreDisplayer.score;
		host.Do("wait 2");
		Assert.Equal(score, scoreDisplayer.score);
		host.Do("tap play");
		Assert.Contains("score \"0\"", host.Do("wait 0.1"));
	}

	[Fact]
	public void GameOverMenuShowsScoresAndRoutesTaps() {
		var host = Start("tap play", "wait 2.6", "hit bee");
		string menu = host.Do("wait 1.1");
		Assert.Contains("points \"Pwen :  3\"", menu);
		Assert.Contains("best \"Pi gwo pwenw :  3\"", menu);
		Assert.StartsWith("== GamePlay", host.Do("key Space"));
		host.Do("wait 0.1");
		Assert.True(staticSpeed.scrollingSpeed.y < 0);
		host.Do("hit bee");
		host.Do("wait 1.1");
		Assert.StartsWith("== MainMenu", host.Do("tap Menu"));
	}

	[Fact]
	public void BestScoreIsKeptPerLevelAndOnlyRaised() {
		// The second run scores 1 while the best stays 3. The per-level key keeps the unrounded
		// 2.6.
		var host = Start("tap play", "wait 2.6", "hit bee", "wait 1.1", "tap play", "wait 1", "hit bee");
		string menu = host.Do("wait 1.1");
		Assert.Contains("points \"Pwen :  1\"", menu);
		Assert.Contains("best \"Pi gwo pwenw :  3\"", menu);
		Assert.Equal(2.6f, PlayerPrefs.GetFloat("GamePlaybestScore"), 1);
		host.Do("tap play");
		Assert.Equal(1, PlayerPrefs.GetFloat("score"));
		Assert.Equal(3, PlayerPrefs.GetFloat("bestScore"));
	}

	[Fact]
	public void KillOfAnotherKindRestartsTheStreakAtOneIcon() {
		// A squirrel kill after a bee restarts the row at one squirrel icon. A shuriken kill then
		// shows one shuriken icon, with the background set to the second power colour.
		var host = Start("tap play", "wait 0.5", "key Space", "wait 0.1", "hit bee", "wait 1", "key Space", "wait 0.1");
		string squirrel = host.Do("hit squaril");
		Assert.Contains("\npower0 squirrel", squirrel);
		Assert.DoesNotContain("\npower1", squirrel);
		host.Do("wait 1");
		host.Do("key Space");
		host.Do("wait 0.1");
		Assert.Contains("\npower0 shuriken", host.Do("hit ninjaShuriken"));
		Assert.Equal(Player().powerColor[1], Player().powerUIbackGroundMaterial.color);
		Assert.Equal(1, player.health);
	}

	[Fact]
	public void ClimbingAndTreeEnemiesHurtEvenMidJump() {
		foreach (var enemy in new[] { "tree", "Climbing bee" }) {
			var host = Start("tap play", "wait 0.5", "key Space", "wait 0.1");
			host.Do("hit " + enemy);
			Assert.Equal(0, player.health);
		}
	}

	[Fact]
	public void HeldShieldWaitsThroughAPowerThatNoEnemyBreaks() {
		// The held shield followed the player to x 10. The second bee kill starts a power, and the
		// shield waits in state 2. A climbing bee during the power neither hurts the player nor
		// breaks the shield. Once the power ends, the shield rejoins the player.
		var host = Start("tap play", "wait 0.5", "hit shield", "key Space", "wait 0.1", "hit bee", "wait 1");
		Assert.Equal(10, X("shield"));
		host.Do("key Space");
		host.Do("wait 0.1");
		host.Do("hit bee");
		Assert.Equal(2, shieldPosition.transisitionState);
		float waiting = X("shield");
		host.Do("hit Climbing bee");
		host.Do("wait 1");
		Assert.Equal(waiting, X("shield"));
		Assert.NotEqual(waiting, X("player"));
		Assert.Equal(1, player.health);
		host.Do("wait 2.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, shieldPosition.transisitionState);
		Assert.Equal(X("player"), X("shield"));
	}

	[Fact]
	public void HighScoresListAndSendToTheBoard() {
		// With 0.6 s the score rounds to 1. Before the server listens, the request fails and only
		// one Label is drawn. The server thread is a background thread, so the test process can
		// still exit.
		var host = Start("tap play", "wait 0.6", "hit bee", "wait 1.1", "tap leader");
		Assert.Equal(1, PlayerPrefs.GetFloat("bestScore"));
		string offline = host.Do("wait 0.1");
		Assert.Contains("\nLabel \"Rantre non ou epi voye pwenw nan ale...\"", offline);
		Assert.Equal(2, offline.Split("\nLabel").Length);
		var listener = Leaderboard.Listen(boardPort);
		new Thread(() => Leaderboard.Serve(listener)) { IsBackground = true }.Start();
		host.Do("type Jan Pyè/2");
		// The typed name holds a slash and a non-ASCII letter, and it still comes back whole from
		// the board, with score 1.
		Assert.Contains("\nLabel \"Jan Pyè/2\"\nLabel \"1\"", host.Do("tap Voye"));
		Assert.StartsWith("== MainMenu", host.Do("tap Retounen"));
	}
}
