/*
 * Plays stages of the first season through a Play run and checks panels, sprites, lives, points
 * and the save from stage select to the result screen. Input comes as typed commands and as direct
 * host hits. Panel 4 is play, 7 the result screen, 5 the pause panel and 6 the invest screen. A
 * first stage shows 8 and then 12 before play. GameInfo's stage data and GameControl's life array
 * are read through static properties. Tests that change stage data do it on the main menu, before
 * stage select and the stage start use it. Rocks are steered with "hit Rock ..." commands or
 * Host.Hit on a rock that has not burst.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>A stage of season 1: play, invest screen, pause and the result screen.</summary>
public class StageTests
{
    /// <summary>
    /// Both properties are read anew on each use, so they follow whatever instance GameInfo and
    /// GameControl hold at that moment.
    /// </summary>
    private static GameStage Stage { get { return GameInfo.Instance().Stage; } }
    /// <summary>
    /// One life per slot. Crops use the slot their GetKind returns, and slots 6 and 8 drop to 0
    /// when the shield and the fort fall.
    /// </summary>
    private static int[] Life { get { return GameControl.Instance().GetLifeAy(); } }

    /// <summary>
    /// Reads the current score from five digit sprites under Title, highest digit first.
    /// </summary>
    private static int Score() { return Play.Shown("Title", "Num_S_", 5); }

    /// <summary>Waits for a thrown rock that has not burst yet.</summary>
    private static GameObject WaitForRock(Play pPlay)
    {
        // Polls up to 100 times at 0.1 seconds each, ten seconds of game time, and returns null if
        // no rock is thrown by then.
        for (int i = 0; i < 100; i++)
        {
            GameObject lRock = Play.LiveRocks().FirstOrDefault();
            if (lRock != null) { return lRock; }
            pPlay.Do("wait 0.1");
        }
        return null;
    }

    /// <summary>The next rock thrown lands on the first crop.</summary>
    private static void HitCrop(Play pPlay)
    {
        WaitForRock(pPlay);
        pPlay.Do("hit Rock Crop", "wait 0.1");
    }

    /// <summary>Stage select, then the stage's first level through rules and the new-monster notice.</summary>
    private static Play FirstLevel()
    {
        // The returned Play belongs to the caller, which disposes it.
        Play lPlay = new Play().StartStage(0, 0);
        lPlay.Do("press btn_skip", "press btn_yes");
        Assert.Equal(4, lPlay.Host.Panel);
        return lPlay;
    }

    [Fact]
    public void Job5_StageOneIsPlayedFromStageSelectToASavedWin()
    {
        using (Play lPlay = new Play().StartStage(0, 0))
        {
            // A first start shows panel 8. btn_skip leads to notice panel 12 with Notice_M frame
            // 0, and btn_yes plus 2.1 seconds lead to play with six crops.
            Assert.Equal(8, lPlay.Host.Panel);
            lPlay.Do("press btn_skip");
            Assert.Equal(12, lPlay.Host.Panel);
            Assert.Equal(0, Play.Part<PackedSprite>("Notice_M").Frame);
            lPlay.Do("press btn_yes", "wait 2.1");
            Assert.Equal(4, lPlay.Host.Panel);
            Assert.Equal(6, Play.Tagged("Crop").Count());

            // One monster walks in from beyond x = ±5. Three seconds later it stands idle at x =
            // ±3.3.
            GameObject lObj = Play.Tagged("Monster").Single();
            Monster lMonster = GameHost.Find<Monster>(lObj);
            Assert.Equal(GameData.ActStatus.WALK, lMonster.GetStatus());
            Assert.True(Math.Abs(lObj.transform.position.x) > 5f);
            lPlay.Do("wait 3");
            Assert.Equal(GameData.ActStatus.IDLE, lMonster.GetStatus());
            Assert.Equal(3.3f, Math.Abs(lObj.transform.position.x), 2);

            WaitForRock(lPlay);
            // A 60-pixel drag draws one line. A rock bounced off it into the monster scores 200,
            // and the AddScore popup is gone within 0.6 seconds.
            lPlay.Do("touch 300 200", "drag 360 200", "release 360 200");
            Assert.Single(Play.Tagged("Line"));
            lPlay.Do("hit Rock Line", "hit Rock Monster");
            Assert.Equal(200, Score());
            Assert.NotNull(Play.Active("AddScore"));
            lPlay.Do("wait 0.6");
            Assert.Null(Play.Active("AddScore"));

            lPlay.ClearStage();
            Assert.Equal(7, lPlay.Host.Panel);
            // The win plays the looping Win music. The 2-second wait comes before the result
            // digits are read.
            Assert.Contains("Music plays Win (loop)", lPlay.Log);
            lPlay.Do("wait 2");
            Assert.Equal(0, Play.Part<PackedSprite>("Sum_win_n_lose").Frame);
            int lScore = Play.Shown("Sum_Score_Num", "Sum_NumB_", 5);
            // The shown score must equal the stage's MaxScore and the shown time its SpendTime.
            // The three-digit points read 4.
            Assert.Equal(Stage.StageDataAy[0].MaxScore, lScore);
            Assert.Equal(Stage.StageDataAy[0].SpendTime, Play.Shown("Sum_Time_Num", "Sum_NumB_", 4));
            Assert.Equal(4, Play.Shown("Sum_SP_Num", "Sum_NumB_", 3));
            Assert.Equal(3, new[] { "Star_01", "Star_02", "Star_03" }.Count(pName => Play.Active(pName) != null));
            Assert.NotNull(Play.Active("btn_next"));

            // Loads the file directly to check the win was saved: the next stage is open, the
            // score and three stars are stored, and the next stage's IsSave is set.
            GameStage lSaved = XmlSL<GameStage>.LoadXmlData(Path.Combine(lPlay.Data, "StageInfo"));
            Assert.True(lSaved.StageDataAy[1].IsOpen);
            Assert.Equal(lScore, lSaved.StageInfoAy[0].GameScore);
            Assert.Equal(3, lSaved.StageInfoAy[0].StarNum);
            Assert.True(lSaved.StageInfoAy[1].IsSave);
        }
    }

    [Fact]
    public void Job6_InvestScreenSpendsEarnedThenBoughtPointsAndCarriesTheLifeIntoStageThree()
    {
        using (Play lPlay = new Play().ToMainMenu())
        {
            // Sets stage index 2 as open and saved with 5 earned points, a stored life array and
            // 10 bought points, all encoded. The bought points are also handed to GameInfo.
            Stage.StageDataAy[2].IsOpen = true;
            Stage.StageInfoAy[2].IsSave = true;
            Stage.StageInfoAy[2].GamePoints = Stage.EncodeValue(5);
            Stage.StageInfoAy[2].GameLifeAy = new[] { 1, 3, 3, 3, 3, 3, 0, 0, 2, 0 };
            Stage.BuyPoint = Stage.EncodeValue(10);
            GameInfo.Instance().SetGameBuyPoints(Stage.BuyPoint);
            // Two presses on button 3 and 8 seconds start stage index 2. Panel 11 shows
            // Notice_Hero frame 1 before the invest screen.
            lPlay.ToStageSelect(0).Do("press StageSelect_WM_3", "press StageSelect_WM_3", "wait 8");
            Assert.Equal(11, lPlay.Host.Panel);
            Assert.Equal(1, Play.Part<PackedSprite>("Notice_Hero").Frame);
            lPlay.Do("press btn_yes");
            Assert.Equal(6, lPlay.Host.Panel);
            Func<int> lEarned = () => Play.Shown("Stage_SK_WM", "Stage_Num_SK_", 3);
            Func<int> lBought = () => Play.Shown("Stage_Buy_WM", "Stage_BuyNum_", 3);
            Assert.Equal(5, lEarned());
            Assert.Equal(10, lBought());

            // W02 and W03 spend nothing. Three presses on V04 spend 2 earned points, after which
            // its number sprite shows 3.
            lPlay.Do("press btn_Stage_W02", "press btn_Stage_W03");
            Assert.Equal(5, lEarned());
            lPlay.Do("press btn_Stage_V04", "press btn_Stage_V04", "press btn_Stage_V04");
            Assert.Equal(3, lEarned());
            Assert.Equal(3, GameHost.Find<PackedSprite>(Play.Active("btn_Stage_V04").transform.Find("SS_UI_Num/SS_UI_NUM_01").gameObject).Frame);
            // Two presses on W01 use the last 3 earned points and then 3 bought ones. Earned goes
            // 3 to 0 and bought 10 to 7, so earned points are spent first.
            lPlay.Do("press btn_Stage_W01", "press btn_Stage_W01");
            Assert.Equal(0, lEarned());
            Assert.Equal(7, lBought());

            lPlay.Do("press btn_next");
            Assert.Equal(12, lPlay.Host.Panel);
            lPlay.Do("press btn_yes", "wait 1.1");
            Assert.Equal(4, lPlay.Host.Panel);
            // The investment changed slot 0 from 1 to 3 and slot 6 from 0 to 2; the other slots
            // are as stored.
            Assert.Equal(new[] { 3, 3, 3, 3, 3, 3, 2, 0, 2, 0 }, Life);
            Assert.Equal(6, Play.Tagged("Crop").Count());
            GameObject lFort = Play.Tagged("Fort").Single();
            // There is one fort at x 2.8 and one shield. Earned points 0 and bought points 7 are
            // carried into GameInfo.
            Assert.Equal(2.8f, lFort.transform.position.x, 2);
            Assert.Single(Play.Tagged("Shield"));
            Assert.Equal(0, Stage.DecodeValue(GameInfo.Instance().GetGamePoints()));
            Assert.Equal(7, Stage.DecodeValue(GameInfo.Instance().GetGameBuyPoints()));
        }
    }

    [Fact]
    public void Job10_PauseStopsTheStageAndItsPanelResumesRetriesOrGoesHome()
    {
        using (Play lPlay = new Play().StartStage(0, 0))
        {
            // Over the rules and the new-monster notice the play screen's pause button cannot be touched.
            foreach (string lNext in new[] { "press btn_skip", "press btn_yes" })
            {
                // Pressing pause over the rules or the notice prints "nothing pressed", and the
                // panel stays.
                int lPanel = lPlay.Host.Panel;
                Assert.Contains(lPlay.Do("press Title_Pause"), pLine => pLine.EndsWith("nothing pressed"));
                Assert.Equal(lPanel, lPlay.Host.Panel);
                lPlay.Do(lNext);
            }
            Assert.Equal(4, lPlay.Host.Panel);
            lPlay.Do("wait 3");
            GameObject lMonster = Play.Tagged("Monster").First();
            // Pause sets timeScale to 0 and pauses the monster and crop sprites. Three seconds
            // later the monster has not moved and no second monster has come.
            lPlay.Do("press Title_Pause");
            // lX is taken after the pause, so both position checks below compare against the
            // paused spot.
            float lX = lMonster.transform.position.x;
            Assert.Equal(5, lPlay.Host.Panel);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(GameHost.Find<PackedSprite>(lMonster).Paused);
            Assert.True(Play.Tagged("Crop").All(pCrop => GameHost.Find<PackedSprite>(pCrop).Paused));
            lPlay.Do("wait 3");
            Assert.Equal(lX, lMonster.transform.position.x);
            Assert.Single(Play.Tagged("Monster"));

            // SP_return resumes play: panel 4, timeScale 1, sprites running and the monster moving
            // again.
            lPlay.Do("press SP_return", "wait 0.5");
            Assert.Equal(4, lPlay.Host.Panel);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameHost.Find<PackedSprite>(lMonster).Paused);
            Assert.NotEqual(lX, lMonster.transform.position.x);

            // SP_retry restarts the stage. There is no monster at first and there are six crops,
            // and one monster arrives after 2.1 seconds.
            lPlay.Do("wait 4", "press Title_Pause", "press SP_retry");
            Assert.Equal(4, lPlay.Host.Panel);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(Play.Tagged("Monster"));
            Assert.Equal(6, Play.Tagged("Crop").Count());
            lPlay.Do("wait 2.1");
            Assert.Single(Play.Tagged("Monster"));

            // SP_home leads to season select with timeScale back at 1 and no active GameControl
            // object.
            lPlay.Do("press Title_Pause", "press SP_home", "wait 8");
            Assert.Equal(2, lPlay.Host.Panel);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Play.Active("GameControl"));
        }
    }

    [Fact]
    public void Job11_ResultScreenButtonsAfterAWinAndAfterALoss()
    {
        using (Play lPlay = FirstLevel())
        {
            lPlay.ClearStage();
            // After a win, btn_retry goes straight back to play on the same stage with the score
            // at 0.
            lPlay.Do("press btn_retry", "wait 0.5");
            Assert.Equal(4, lPlay.Host.Panel);
            Assert.Equal(0, Score());
            Assert.Equal(0, GameInfo.Instance().GetSelStage());
            lPlay.ClearStage();
            Assert.Equal(7, lPlay.Host.Panel);

            // Stage index 1 gets a life array with only slot 0 alive, so a single crop hit loses
            // the stage.
            Stage.StageInfoAy[1].GameLifeAy = new[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            // After a win, btn_next opens the invest screen of the next stage.
            lPlay.Do("press btn_next");
            Assert.Equal(6, lPlay.Host.Panel);
            Assert.Equal(1, GameInfo.Instance().GetSelStage());
            lPlay.Do("press btn_next StageInvest");
            Assert.Equal(4, lPlay.Host.Panel);
            // One hit on the only crop loses the stage: result frame 1, Lose music, no Next button
            // and no stars.
            HitCrop(lPlay);
            Assert.Equal(7, lPlay.Host.Panel);
            Assert.Equal(1, Play.Part<PackedSprite>("Sum_win_n_lose").Frame);
            Assert.Contains("Music plays Lose (loop)", lPlay.Log);
            Assert.Contains("no active button btn_next", lPlay.Do("press btn_next"));
            Assert.Null(Play.Active("Star_01"));

            // After a loss, btn_retry returns to the invest screen, not to play.
            lPlay.Do("press btn_retry");
            Assert.Equal(6, lPlay.Host.Panel);
            lPlay.Do("press btn_next StageInvest");
            // Still one crop. Winning now shows frame 0 and Next again, and btn_home leads to
            // season select.
            Assert.Single(Play.Tagged("Crop"));
            // The same result screen after a win offers Next again.
            lPlay.ClearStage();
            Assert.Equal(0, Play.Part<PackedSprite>("Sum_win_n_lose").Frame);
            Assert.NotNull(Play.Active("btn_next"));
            lPlay.Do("press btn_home", "wait 8");
            Assert.Equal(2, lPlay.Host.Panel);
        }
    }

    [Fact]
    public void LinesCountOnlyWhileFewerThanThreeExistAndTheLongerScoreLess()
    {
        using (Play lPlay = FirstLevel())
        {
            WaitForRock(lPlay);
            // A tap without a drag draws no line.
            lPlay.Do("touch 200 300", "release 200 300");
            Assert.Empty(Play.Tagged("Line"));
            // Four drags are made, but only three lines exist afterwards and none lies right of x
            // 0, so the fourth drag, at 600 to 650, drew nothing.
            lPlay.Do("touch 200 300", "drag 400 300", "release 400 300", "touch 200 250", "drag 320 250", "release 320 250",
                "touch 200 200", "drag 260 200", "release 260 200", "touch 600 200", "drag 650 200", "release 650 200");
            Assert.Equal(3, Play.Tagged("Line").Count());
            Assert.DoesNotContain(Play.Tagged("Line"), pLine => pLine.transform.position.x > 0f);
            // The bounce scores 100 here, against 200 after the 60-pixel line in Job5.
            lPlay.Do("hit Rock Line", "hit Rock Monster");
            Assert.Equal(100, Score());

            // The lines are gone after 3 seconds. A 120-pixel line then adds 150, bringing the
            // score to 250.
            lPlay.Do("wait 3");
            Assert.Empty(Play.Tagged("Line"));
            WaitForRock(lPlay);
            lPlay.Do("touch 200 250", "drag 320 250", "release 320 250", "hit Rock Line", "hit Rock Monster");
            Assert.Equal(250, Score());
        }
    }

    [Fact]
    public void RocksWearDownShieldArmourAndCropsButNotACropInItsDamageState()
    {
        using (Play lPlay = new Play().ToMainMenu())
        {
            Stage.StageDataAy[1].IsOpen = true;
            Stage.StageInfoAy[1].IsSave = true;
            // Stage index 1 starts with full crops and 1 in slots 6 and 8. The shield and the fort
            // each fall to one rock, taking those slots to 0.
            Stage.StageInfoAy[1].GameLifeAy = new[] { 3, 3, 3, 3, 3, 3, 1, 0, 1, 0 };
            lPlay.StartStage(0, 1).Do("press btn_next StageInvest", "wait 1.1");
            Assert.Equal(4, lPlay.Host.Panel);
            GameObject lCrop = Play.Tagged("Crop").First();
            // The crop's kind is the slot its life is kept in.
            int lKind = GameHost.Find<Crop>(lCrop).GetKind();

            lPlay.Host.Hit(WaitForRock(lPlay), Play.Tagged("Shield").Single());
            lPlay.Host.Hit(WaitForRock(lPlay), Play.Tagged("Fort").Single());
            lPlay.Do("wait 0.6");
            Assert.Empty(Play.Tagged("Shield"));
            Assert.Empty(Play.Tagged("Fort"));
            Assert.Equal(0, Life[8]);
            Assert.Equal(0, Life[6]);

            while (Play.LiveRocks().Count() < 2) { lPlay.Do("wait 0.1"); }
            // Two rocks hit the crop at once, yet its life drops only from 3 to 2, with frame 1
            // and the bar at two thirds. The second hit landed while the crop was in its damage
            // state.
            foreach (GameObject lRock in Play.LiveRocks().Take(2)) { lPlay.Host.Hit(lRock, lCrop); }
            Assert.Equal(2, Life[lKind]);
            Assert.Equal(1, GameHost.Find<PackedSprite>(lCrop).Frame);
            Assert.Equal(2f / 3f, lCrop.transform.Find("CropLifeBar(Clone)/UI_Blood_Full").localScale.x, 3);
            // After 0.6 seconds the crop can be hurt again, and one more rock takes it to 1.
            lPlay.Do("wait 0.6");
            lPlay.Host.Hit(WaitForRock(lPlay), lCrop);
            Assert.Equal(1, Life[lKind]);
            lPlay.Do("wait 0.1"); // reports what the contacts logged
        }
    }

    [Fact]
    public void ResultStarsNeedAScoreAboveTheirThresholdAndEarnedPointsStopAt999()
    {
        using (Play lPlay = new Play().ToMainMenu())
        {
            // With no time score and thresholds 300, 400 and 500, the clear scores 400. That earns
            // the first star but not the second, which needs more than 400.
            Stage.StageDataAy[0].TimeScore = 0;
            Stage.StageDataAy[0].StartAy = new[] { 300, 400, 500 };
            // 997 earned points plus this win's points would pass 999. The total is held at 999
            // both in GameInfo and in the next stage's saved points.
            Stage.StageInfoAy[0].GamePoints = Stage.EncodeValue(997);
            lPlay.StartStage(0, 0).Do("press btn_skip", "press btn_yes");
            lPlay.ClearStage();
            lPlay.Do("wait 2");
            Assert.Equal(400, Play.Shown("Sum_Score_Num", "Sum_NumB_", 5));
            Assert.NotNull(Play.Active("Star_01"));
            Assert.Null(Play.Active("Star_02"));
            Assert.Null(Play.Active("Star_03"));
            Assert.Equal(999, Stage.DecodeValue(GameInfo.Instance().GetGamePoints()));
            Assert.Equal(999, Stage.DecodeValue(Stage.StageInfoAy[1].GamePoints));
        }
    }
}
