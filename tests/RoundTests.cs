/*
 * Plays whole rounds through GameTest's Run commands ("click", "tap", "wait", "hit ...") to check
 * track layout, side switching, pickups, crashes, saved results, challenge progress and the chase
 * camera. The constructor sets the English language pref before any Boot. Saved decodes the hex
 * "PlayerData" pref, so the checks see what was written rather than what is in memory. Several
 * tests start from the same input sequence: Start, a 1.2 second wait, four taps, then waits and
 * hits. ChallengeTypesCountTheirOwnProgress skips play and sets GameLevel's counters directly
 * before UpdateUserDataToSave.
 */
using System.Linq;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
	/// <summary>
	/// Run command that clicks the start button of InGameMainWnd through its OnClickButtonStart
	/// handler.
	/// </summary>
	const string Start = "click InGameMainWnd OnClickButtonStart AnchorBottom/GameObject/Table/ButtonStart";

	public RoundTests() { PlayerPrefs.SetString("Language", "English"); }

	/// <summary>
	/// Turns the hex pref back into bytes and deserializes it.
	/// </summary>
	static PlayerData Saved() { return GlobalScript.Deserialize<PlayerData>(GlobalScript.ToHexBytes(PlayerPrefs.GetString("PlayerData"))); }

	/// <summary>
	/// Name of the last one-shot clip on the "NGUI Sound" object, used to tell which effect played.
	/// </summary>
	static string LastSound() { return GameObject.Find("NGUI Sound").GetComponent<AudioSource>().lastOneShot.name; }

	[Fact]
	public void RoundRunsFromResetToCrash()
	{
		Boot();
		var obstacle = GameObject.Find("Obstacle");
		var gates = obstacle.GetComponentsInChildren<TriggerObstacle>();
		Assert.True(gates.Length > 100);
		Assert.Equal(2, obstacle.GetComponentsInChildren<TriggerBestScore>().Length);
		Assert.NotEmpty(obstacle.GetComponentsInChildren<TriggerEat>());
		// Gate positions along the spline are sorted so the first gate can be checked at 40 and
		// each gap between neighbours at 4 or more.
		var at = gates.Select(g => g.transform.parent.GetComponent<SplineController>().AbsolutePosition).OrderBy(p => p).ToList();
		Assert.Equal(40f, at[0]);
		Assert.True(at.Zip(at.Skip(1), (a, b) => b - a).All(d => d >= 4));

		// After the start and 1.2 seconds the fight window has replaced the main window and the
		// newcomer tip is showing.
		Run(Start, "wait 1.2");
		var fight = Window<FightMainWnd>.Instance;
		Assert.False(Window<InGameMainWnd>.Instance.gameObject.activeSelf);
		Assert.True(fight.transform.Find("AnchorCenter/NewerTip").gameObject.activeSelf);
		var ball = GameObject.Find("Controller").GetComponent<SplineController>();
		var model = ball.transform.Find("QiuModel");
		// Each tap flips the ball model to the other side, an offset of 0.24 either way, while the
		// ball's speed stays 0.
		Run("tap", "wait 0.5");
		float side = model.localPosition.x;
		Run("tap", "wait 0.5");
		Assert.Equal(0.24f, System.Math.Abs(side), 2);
		Assert.Equal(-side, model.localPosition.x, 2);
		Assert.Equal(0f, ball.Speed);
		// mChangeRoadCount counts every tap, four in all here.
		Run("tap", "tap");
		Assert.Equal(4, GameLevel.Instance.mChangeRoadCount);
		Assert.Equal("Dodge the numbered gates, tap to switch sides!", Text(fight, "AnchorCenter/NewerTip/Label"));

		Run("wait 6");
		// After six seconds at least one gate has been passed.
		Assert.True(GameLevel.Instance.mPassIdx > 0);
		// A pickup raises mEatCount and plays "eat1"; a crash into a gate hides the model, plays
		// "die", and opens the finish window after 2.6 seconds.
		Run("hit pickup");
		Assert.Equal(1, GameLevel.Instance.mEatCount);
		Assert.Equal("eat1", LastSound());
		Run("hit marker");
		Assert.Equal("Above your average!", Text(fight, "AnchorCenter/Label"));
		Run("hit gate");
		Assert.False(model.gameObject.activeSelf);
		Assert.Equal("die", LastSound());
		Run("wait 2.6");
		Assert.True(Window<FightFinishWnd>.Exist);
	}

	[Fact]
	public void EndOfRunSavesAndShowsTheFinishedChallenge()
	{
		Boot();
		// Starting task 1 at 2 lets this single round reach its target of 3.
		PlayerDataManager.Instance.CurrentTask().Count = 2;
		Run(Start, "wait 1.2", "tap", "tap", "tap", "tap", "wait 6", "hit pickup", "hit gate", "wait 2.6");
		int score = GameLevel.Instance.mPassIdx;
		Assert.True(score > 0);
		var saved = Saved().UserAttrib;
		// As this is the first round, last, best and total score and exp all equal the score, and
		// the buffer holds just that one score.
		Assert.Equal(new[] { score, score, 1, score, score, 11, 2 }, new[] { saved.LastScore, saved.BestScore, saved.TotalPlayCount, saved.TotalScore, saved.Exp, saved.Gold, saved.NewerTip });
		Assert.Equal(new[] { score }, saved.ScoreBuffer);
		Assert.Equal(3, Saved().Tasks.List.Single(t => t.ID == 1).Count);
		var finish = Window<FightFinishWnd>.Instance;
		// The finish window first shows the completed challenge, then after 2.1 seconds the next
		// one in the second slot.
		Assert.Equal("Challenge 1", Text(finish, "AnchorCenter/Task/SpriteBg/LabelTask"));
		Run("wait 2.1");
		Assert.Equal("Challenge 2", Text(finish, "AnchorCenter/Task/SpriteBg1/LabelTask"));

		// Once the window closes, the play page shows the round's score and challenge 2 starting
		// at 0/100.
		Run("wait 3.5");
		Assert.False(Window<FightFinishWnd>.Exist);
		Assert.True(Window<InGameMainWnd>.Instance.gameObject.activeSelf);
		var play = Window<PlayWnd>.Instance;
		Assert.Equal(score.ToString(), Text(play, "AnchorCenter/LabelScore/Label"));
		Assert.Equal("Pass 100 gates in total (0/100)", Text(play, "AnchorBottom/GameObject/SpriteTask/LabelDesc"));
	}

	[Fact]
	public void ScoreBufferKeepsTheLast15AndBestScoreStays()
	{
		Boot();
		// The buffer starts with 15 scores, 101 to 115. After one round 101 drops out and the new
		// score goes on the end, leaving 15 entries; BestScore stays at 1000.
		User.ScoreBuffer.AddRange(Enumerable.Range(101, 15));
		User.BestScore = 1000;
		Run(Start, "wait 1.2", "tap", "tap", "tap", "tap", "wait 6", "hit gate", "wait 2.6");

		int score = GameLevel.Instance.mPassIdx;
		Assert.Equal(Enumerable.Range(102, 14).Append(score), Saved().UserAttrib.ScoreBuffer);
		Assert.Equal(1000, Saved().UserAttrib.BestScore);

		// A best beyond the last gate gets no marker, and the next round still runs.
		Run("wait 8", Start, "wait 1.2", "tap", "wait 6");
		// With the best beyond the last gate, a single TriggerBestScore is left where a fresh boot
		// has two.
		Assert.Single(GameObject.Find("Obstacle").GetComponentsInChildren<TriggerBestScore>());
		Assert.True(GameLevel.Instance.mPassIdx > 0);
	}

	[Fact]
	public void ChallengeTypesCountTheirOwnProgress()
	{
		Boot();
		// task id, score, pickups, lane changes, count before, count after
		var cases = new[]
		{
			new[] { 2, 7, 0, 0, 10, 17 }, new[] { 3, 0, 4, 0, 1, 5 }, new[] { 4, 0, 0, 9, 1, 10 },
			new[] { 5, 30, 0, 0, 0, 1 }, new[] { 5, 29, 0, 0, 1, 0 }, new[] { 6, 0, 4, 0, 1, 0 },
			new[] { 7, 25, 0, 0, 0, 1 }, new[] { 7, 26, 0, 0, 0, 0 }, new[] { 8, 15, 1, 0, 0, 0 },
			new[] { 9, 0, 5, 0, 0, 1 }, new[] { 9, 0, 6, 0, 0, 0 }, new[] { 10, 0, 0, 21, 0, 0 },
		};
		// Reading the cases: task 2 adds the score (10 + 7 = 17), task 3 the pickups (1 + 4 = 5)
		// and task 4 the lane changes (1 + 9 = 10). Task 5 counts a score of 30 but falls from 1
		// to 0 at 29. Task 7 counts 25 but not 26, task 9 counts 5 pickups but not 6, and tasks 6,
		// 8 and 10 end at 0 for the values given.
		var tasks = PlayerDataManager.Instance.Tasks.List;
		foreach (var c in cases)
		{
			tasks.Clear();
			// Every earlier task is entered at its required count, so the case's task is the
			// current one, starting at the count from column four.
			tasks.AddRange(TaskManager.Instance.GetAllItem().Where(t => t.Id < c[0]).Select(t => new TaskItemData(t.Id, t.Count)));
			tasks.Add(new TaskItemData(c[0], c[4]));
			// CallReset and a short wait give a fresh level before the counters are set directly;
			// UpdateUserDataToSave then applies them to the task list.
			GameLevel.Instance.CallReset();
			Run("wait 0.2");
			GameLevel.Instance.mPassIdx = c[1];
			GameLevel.Instance.mEatCount = c[2];
			GameLevel.Instance.mChangeRoadCount = c[3];
			GameLevel.Instance.UpdateUserDataToSave();
			Assert.Equal(c[5], tasks.Single(t => t.ID == c[0]).Count);
			// mFinishTaskId holds the task's id only when the new count reaches the required
			// count, and 0 otherwise.
			Assert.Equal(c[5] >= TaskManager.Instance.GetItem(c[0]).Count ? c[0] : 0, GameLevel.Instance.mFinishTaskId);
		}
	}

	[Fact]
	public void FinishingTheLastChallengeShowsTheClearedTextAndRoundsGoOn()
	{
		Boot();
		var tasks = PlayerDataManager.Instance.Tasks.List;
		tasks.Clear();
		// Tasks 1 to 9 are complete and task 10 starts at 0, so task 10 is the last one left.
		foreach (var task in TaskManager.Instance.GetAllItem()) tasks.Add(new TaskItemData(task.Id, task.Id < 10 ? task.Count : 0));
		GameLevel.Instance.CallReset();
		Run("wait 2", Start, "wait 1.2");
		// Twelve taps then a crash complete challenge 10. With no challenge after it, the finish
		// window's second slot shows "All Done".
		for (int i = 0; i < 12; i++) Run("tap");
		Run("hit gate", "wait 3");
		var finish = Window<FightFinishWnd>.Instance;
		Assert.Equal("Challenge 10", Text(finish, "AnchorCenter/Task/SpriteBg/LabelTask"));
		Assert.Equal("All Done", Text(finish, "AnchorCenter/Task/SpriteBg1/LabelTask"));

		Run("wait 7");
		Assert.False(Window<FightFinishWnd>.Exist);
		Assert.Equal("All Done", Text(Window<PlayWnd>.Instance, "AnchorBottom/GameObject/SpriteTask/LabelName"));
		// With every challenge done, another round still counts (TotalPlayCount 2), and its finish
		// window has gone within five seconds.
		Run(Start, "wait 1.2", "hit gate", "wait 5");
		Assert.Equal(2, User.TotalPlayCount);
		Assert.False(Window<FightFinishWnd>.Exist);
	}

	[Fact]
	public void TheCameraIsPutOnItsTargetAndFollowsTheBall()
	{
		Boot();
		var camera = Camera.main.transform;
		var target = GameObject.Find("CameraTarget").transform;
		Assert.Same(target, camera.GetComponent<ChaseCamera>().target);
		// Before the round the camera sits on CameraTarget; after moving off it still trails the
		// target, which has gone past z = 20, by under 5 units.
		Assert.True(Vector3.Distance(camera.position, target.position) < 0.1f);

		Run(Start, "wait 1.2", "tap", "tap", "tap", "tap", "wait 4");
		Assert.True(target.position.z > 20);
		Assert.True(Vector3.Distance(camera.position, target.position) < 5);
	}
}
