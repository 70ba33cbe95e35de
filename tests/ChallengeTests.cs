/*
 * Drives the watering and harvest mini-games through the scripted Play host and judges them by the
 * log lines it records (sounds, music), by objects on screen and by GameInfo's saved scores.
 * Panels are compared by number: 13 or 14 before a round, 10 while it runs, 5 while paused, 7 on
 * the result screen and 9 after home. TapAll plays out a round by tapping each crop it finds and
 * counting the scoring sound, and each score check multiplies those taps by 100, the points one
 * crop adds. Whether the best is kept is checked by starting a new Play on the first one's Data.
 */
using System;
using System.Linq;
using UnityEngine;
using Host;
using Xunit;

/// <summary>Job 13: the watering and harvest games, from the mode select and as hidden stages.</summary>
public class ChallengeTests
{
    /// <summary>
    /// Null while no crop is up; a tapped crop goes away, so callers fetch it again on each step
    /// instead of keeping it.
    /// </summary>
    private static GameObject Crop() { return Play.Active("HarvestCrop"); }

    /// <summary>Taps every crop that comes up until the round ends; returns the taps that scored.</summary>
    private static int TapAll(Play pPlay, string pSound)
    {
        // The 500 passes bound the loop if the panel never leaves 10. A pass with no crop waits
        // 0.2 s, and a pass with one taps its position. Either way the lines equal to pSound are
        // counted, so a pass that scores nothing adds 0.
        int lHits = 0;
        for (int i = 0; i < 500 && pPlay.Host.Panel == 10; i++)
        {
            GameObject lCrop = Crop();
            lHits += lCrop == null ? pPlay.Do("wait 0.2").Count(pL => pL == pSound) : pPlay.Do(Play.Tap(lCrop.transform.position)).Count(pL => pL == pSound);
        }
        return lHits;
    }

    [Fact]
    public void WateringFromTheModeSelectScoresTapsEndsOnTimeAndKeepsTheBest()
    {
        using (Play lPlay = new Play())
        {
            // No crop appears during the intro on panel 13 even 3 s later; the round and its first
            // crop only start after skip.
            lPlay.ToMainMenu().Do("press btn_challenge", "press btn_watering", "wait 8");
            Assert.Equal(13, lPlay.Host.Panel);
            lPlay.Do("wait 3");
            Assert.Null(Crop());
            lPlay.Do("press btn_skip", "wait 1.1");
            Assert.Equal(10, lPlay.Host.Panel);
            GameObject lCrop = Crop();
            Assert.Equal(0, GameHost.Find<PackedSprite>(lCrop).Frame);

            // A tap beside the crop misses; on it, it waters it.
            Assert.DoesNotContain("Sound plays 0043", lPlay.Do(Play.Tap(lCrop.transform.position + new Vector3(0.8f, 0, 0))));
            Assert.Equal(0, Play.Shown("Score", "Num_S_", 5));
            Assert.Contains("Sound plays 0043", lPlay.Do(Play.Tap(lCrop.transform.position)));
            Assert.Equal(100, Play.Shown("Score", "Num_S_", 5));
            Assert.True(lCrop == null);

            // The bar is read about 1.1 s into the round and is already a little below full, so
            // the round's clock starts at the skip.
            float lBar = Play.Active("UI_Blood_Full").transform.localScale.x;
            Assert.InRange(lBar, 0.9f, 0.97f);
            // The first watered crop counts as one tap. For example, 25 more scoring taps give 100
            // × 26 = 2600, which must exceed 2000 and match both the result screen and slot 1 of
            // ChallengeScore, the watering best.
            int lScore = 100 * (1 + TapAll(lPlay, "Sound plays 0043"));
            Assert.Equal(7, lPlay.Host.Panel);
            Assert.Contains("Music plays Win (loop)", lPlay.Log);
            Assert.True(lScore > 2000);
            Assert.Equal(lScore, Play.Shown("Sum_Score_Num", "Sum_NumB_", 5));
            // A round started from the mode select offers no Next, unlike the hidden stage in the
            // second test.
            Assert.Null(Play.Active("btn_next"));
            Assert.Equal(lScore, GameInfo.Instance().Stage.GameSocialData.ChallengeScore[1]);

            // Retried and left alone: five crops lost end it early; the best stays.
            lPlay.Do("press btn_retry", "wait 9");
            Assert.Equal(7, lPlay.Host.Panel);
            Assert.Equal(5, lPlay.Log.Count(pL => pL == "Sound plays 6044"));
            Assert.Equal("Music plays Lose (loop)", lPlay.Log.Last(pL => pL.StartsWith("Music")));
            Assert.Equal(0, Play.Shown("Sum_Score_Num", "Sum_NumB_", 5));
            Assert.Equal(lScore, GameInfo.Instance().Stage.GameSocialData.ChallengeScore[1]);

            lPlay.Do("press btn_home", "wait 8");
            Assert.Equal(9, lPlay.Host.Panel);
            // pData carries the first run's save into a fresh start, so the best is read back from
            // the save rather than from the running game.
            using (Play lAgain = new Play(pData: lPlay.Data))
            {
                lAgain.ToMainMenu();
                Assert.Equal(lScore, GameInfo.Instance().Stage.GameSocialData.ChallengeScore[1]);
            }
        }
    }

    [Fact]
    public void HiddenWateringPaysItsBonusOnlyOnceReachedAndGoesOnToStageSix()
    {
        using (Play lPlay = new Play())
        {
            lPlay.ToMainMenu();
            // Hidden stage 0 is opened directly on the save, so the stage select offers it without
            // it being earned.
            GameInfo.Instance().Stage.HideStageAy[0].IsOpen = true;
            lPlay.ToStageSelect(0).Do("press StageSelect_CM_A", "press StageSelect_CM_A", "wait 8");
            Assert.Equal(13, lPlay.Host.Panel);
            Assert.Contains("Music plays Spring (loop)", lPlay.Log);

            // Nothing tapped: lost, below the bonus score, no words and no Next.
            lPlay.Do("press btn_skip", "wait 9");
            Assert.Equal(7, lPlay.Host.Panel);
            Assert.Null(Play.Active("Sum_words"));
            Assert.Null(Play.Active("btn_next"));
            // IsAddPoint records that the bonus was paid; a lost round leaves it false.
            Assert.False(GameInfo.Instance().Stage.HideStageAy[0].IsAddPoint);

            lPlay.Do("press btn_retry");
            // Retry goes straight back to panel 10 with no skip, so TapAll starts at once. No tap
            // was made before it, so the score is 100 per counted tap.
            int lScore = 100 * TapAll(lPlay, "Sound plays 0043");
            Assert.True(lScore >= GameData.HIDESTAGE_ADDSCORE[0]);
            Assert.Equal(7, lPlay.Host.Panel);
            Assert.NotNull(Play.Active("Sum_words"));
            GameStage.HideStage lHide = GameInfo.Instance().Stage.HideStageAy[0];
            Assert.True(lHide.IsAddPoint);
            Assert.Equal(lScore, lHide.GameScore);
            // A hidden-stage round stores its score on the hidden stage only and leaves the
            // watering best from the mode select at 0.
            Assert.Equal(0, GameInfo.Instance().Stage.GameSocialData.ChallengeScore[1]);

            // Next opens panel 6 with stage index 5 selected as an ordinary stage, and the sprite
            // Stage_Num_SK_03 shows frame HIDESTAGE_ADDPOINT[0], the bonus that was paid in.
            lPlay.Do("press btn_next", "wait 3");
            Assert.Equal(6, lPlay.Host.Panel);
            Assert.Equal(5, GameInfo.Instance().GetSelStage());
            Assert.Equal(GameData.GameKind.Stage, GameManager.Instance().GetGameKind());
            Assert.Null(Play.Active("StageChallenge"));
            Assert.Equal(GameData.HIDESTAGE_ADDPOINT[0], Play.Part<PackedSprite>("Stage_Num_SK_03").Frame);
        }
    }

    [Fact]
    public void PauseStopsAHarvestRoundRetryRestartsItAndHomeLeavesWithoutSaving()
    {
        using (Play lPlay = new Play())
        {
            // Harvest uses panel 14 before its round and slot 2 of ChallengeScore. Its crops start
            // on frame 1, where watering's start on 0, and its scoring sound is 0795 instead of
            // 0043.
            lPlay.ToMainMenu().Do("press btn_challenge", "press btn_harvest", "wait 8");
            Assert.Equal(14, lPlay.Host.Panel);
            lPlay.Do("press btn_skip", "wait 1.1", "press btn_Pause");
            Assert.Equal(5, lPlay.Host.Panel);
            GameObject lCrop = Crop();
            Assert.Equal(1, GameHost.Find<PackedSprite>(lCrop).Frame);
            Assert.True(GameHost.Find<PackedSprite>(lCrop).Paused);
            float lBar = Play.Active("UI_Blood_Full").transform.localScale.x;

            // While paused, a tap on the crop does not score and 5 s of waiting leave the bar
            // unchanged, so both input and the clock stop.
            Assert.DoesNotContain("Sound plays 0795", lPlay.Do(Play.Tap(lCrop.transform.position)));
            lPlay.Do("wait 5");
            Assert.Equal(lBar, Play.Active("UI_Blood_Full").transform.localScale.x);
            // SP_return resumes on panel 10 with the same crop, which is no longer paused and now
            // scores 100.
            lPlay.Do("press SP_return");
            Assert.Equal(10, lPlay.Host.Panel);
            Assert.False(GameHost.Find<PackedSprite>(lCrop).Paused);
            Assert.Contains("Sound plays 0795", lPlay.Do(Play.Tap(lCrop.transform.position)));
            Assert.Equal(100, Play.Shown("Score", "Num_S_", 5));

            // Retry from the pause menu restarts on panel 10 with score 0, no crop and a full bar;
            // as at the start, a crop comes 1.1 s later.
            lPlay.Do("wait 1.1", "press btn_Pause", "press SP_retry");
            Assert.Equal(10, lPlay.Host.Panel);
            Assert.Equal(0, Play.Shown("Score", "Num_S_", 5));
            Assert.Null(Crop());
            Assert.Equal(1f, Play.Active("UI_Blood_Full").transform.localScale.x);
            lPlay.Do("wait 1.1");
            Assert.NotNull(Crop());

            // Leaving through home after a pause reaches panel 9 with timeScale back at 1 and no
            // score saved for the round that was left.
            lPlay.Do("press btn_Pause", "press SP_home", "wait 8");
            Assert.Equal(9, lPlay.Host.Panel);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, GameInfo.Instance().Stage.GameSocialData.ChallengeScore[2]);
        }
    }
}
