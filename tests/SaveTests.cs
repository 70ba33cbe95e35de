/*
 * Checks the saved StageInfo file across runs. A test changes or plays the game in one Play, which
 * saves to that run's data folder. It then starts another Play on the same folder and checks what
 * GameInfo read back and what stage select shows. The checks cover scores and stars, unlocked
 * stages, points stored encoded and read with DecodeValue, the upgrade of an older and shorter
 * save layout, and the rules that open the next stage and the hidden stages. Only the outer Play
 * in each test creates the folder and deletes it on disposal.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Button numbers are one-based. A stage counts as locked while its lock sprite is visible.
    /// </summary>
    private static bool Locked(int pStage)
    {
        return GameHost.Find<PackedSprite>(Play.Active("StageSelect_WM_" + pStage).transform.Find("StageSelect_Lock").gameObject).Hidden == false;
    }

    /// <summary>
    /// Returns zero to three, the number of visible star sprites on button pStage.
    /// </summary>
    private static int StarsShown(int pStage)
    {
        Transform lStage = Play.Active("StageSelect_WM_" + pStage).transform;
        return Enumerable.Range(1, 3).Count(i => !GameHost.Find<PackedSprite>(lStage.Find("StageSelect_Star_0" + i).gameObject).Hidden);
    }

    [Fact]
    public void AWonStageIsSavedAndTheNextStartReadsItBack()
    {
        using (Play lFirst = new Play())
        {
            // Skips the rules and accepts the notice, then plays to the result screen, panel 7. By
            // that point the StageInfo file must already be written.
            lFirst.StartStage(0, 0).Do("press btn_skip", "press btn_yes");
            lFirst.ClearStage();
            Assert.Equal(7, lFirst.Host.Panel);
            Assert.True(File.Exists(Path.Combine(lFirst.Data, "StageInfo")));
            // Kept from the first run to compare with what the second run loads.
            GameStage.StageInfo lWon = GameInfo.Instance().Stage.StageInfoAy[0];
            Assert.True(lWon.GameScore > 0 && lWon.StarNum > 0);

            using (Play lAgain = new Play(pData: lFirst.Data))
            {
                lAgain.ToStageSelect(0);
                GameStage lRead = GameInfo.Instance().Stage;
                Assert.Equal(lWon.GameScore, lRead.StageInfoAy[0].GameScore);
                Assert.Equal(lWon.StarNum, lRead.StageInfoAy[0].StarNum);
                // Button 1 is stage index 0, so its stars must match the saved count.
                Assert.Equal(lWon.StarNum, StarsShown(1));
                // Winning stage index 0 opens index 1, so button 2 is unlocked while button 3
                // stays locked.
                Assert.True(lRead.StageDataAy[1].IsOpen);
                Assert.False(Locked(2));
                Assert.True(Locked(3));
                // The four monsters killed are the points carried into the next stage.
                Assert.Equal(4, lRead.DecodeValue(lRead.StageInfoAy[1].GamePoints));
            }
        }
    }

    [Fact]
    public void AnOldSaveIsUpgradedToTheBundledLayoutAndWrittenBack()
    {
        using (Play lOld = new Play())
        {
            string lFile = Path.Combine(lOld.Data, "StageInfo");
            GameStage lSave = GameInfo.Instance().Stage;
            // Builds a save in the older layout: version 2, 40 stages, 8 hidden stages and 4
            // seasons. BuyPoint and GamePoints are stored as plain numbers, without EncodeValue.
            lSave.DataValue = 2;
            lSave.BuyPoint = 120;
            lSave.StageDataAy = lSave.StageDataAy.Take(40).ToArray();
            lSave.StageDataAy[0].MaxScore = 500;
            lSave.StageDataAy[1].IsOpen = true;
            lSave.StageInfoAy = lSave.StageInfoAy.Take(40).ToArray();
            lSave.StageInfoAy[0].GameScore = 500;
            lSave.StageInfoAy[0].StarNum = 2;
            lSave.StageInfoAy[1].GamePoints = 7;
            lSave.HideStageAy = lSave.HideStageAy.Take(8).ToArray();
            lSave.HideStageAy[0].IsOpen = true;
            lSave.GameSocialData.SeasonClear = new bool[] { true, false, false, false };
            // Written straight to the StageInfo file so the next run loads it at launch.
            XmlSL<GameStage>.SaveXmlData(lFile, lSave);

            using (Play lNew = new Play(pData: lOld.Data))
            {
                lNew.ToMainMenu();
                // The upgrade logs a "ChangeValue" line.
                Assert.Contains("ChangeValue", lNew.Log);
                GameStage lUp = GameInfo.Instance().Stage;
                Assert.Equal(3, lUp.DataValue);
                // After the upgrade the lengths are 50, 50, 10 and 5. The added stages belong to
                // season 5, and of stage indexes 1 and 2 only the already open one is open.
                Assert.Equal(new[] { 50, 50, 10, 5 }, new[] { lUp.StageDataAy.Length, lUp.StageInfoAy.Length, lUp.HideStageAy.Length, lUp.GameSocialData.SeasonClear.Length });
                Assert.Equal(5, lUp.StageDataAy[49].Season);
                Assert.True(lUp.StageDataAy[1].IsOpen && !lUp.StageDataAy[2].IsOpen);
                Assert.Equal(500, lUp.StageInfoAy[0].GameScore);
                Assert.Equal(2, lUp.StageInfoAy[0].StarNum);
                Assert.True(lUp.HideStageAy[0].IsOpen && lUp.GameSocialData.SeasonClear[0]);
                // The plain 120 and 7 now decode to the same numbers, so the upgrade encoded them.
                // An added stage's points decode to 0.
                Assert.Equal(120, lUp.DecodeValue(lUp.BuyPoint));
                Assert.Equal(7, lUp.DecodeValue(lUp.StageInfoAy[1].GamePoints));
                Assert.Equal(0, lUp.DecodeValue(lUp.StageInfoAy[45].GamePoints));
                // The upgraded data is also written back to the file.
                Assert.Equal(3, XmlSL<GameStage>.LoadXmlData(lFile).DataValue);
            }
            // Written back, it is not upgraded (nor its points encoded) again.
            using (Play lThird = new Play(pData: lOld.Data))
            {
                lThird.ToMainMenu();
                // A version-3 file loads without the upgrade. Decoding still gives 120, so the
                // points were not encoded a second time.
                Assert.DoesNotContain("ChangeValue", lThird.Log);
                Assert.Equal(120, GameInfo.Instance().Stage.DecodeValue(GameInfo.Instance().Stage.BuyPoint));
                Assert.Equal(50, GameInfo.Instance().Stage.StageDataAy.Length);
            }
        }
    }

    [Fact]
    public void AStarNeedsAScoreAboveItsThresholdWhenSavedCountedAndShown()
    {
        using (Play lPlay = new Play())
        {
            GameStage lStage = GameInfo.Instance().Stage;
            // A score equal to the second threshold earns one star, because it passes the first
            // threshold and only meets the second.
            lStage.SaveStageData(0, 0, lStage.StageDataAy[0].StartAy[1], 30);
            Assert.Equal(1, lStage.StageInfoAy[0].StarNum);
            // After the save, GetSeasonStar(0) counts the same single star, both now and after the
            // reload below.
            GameInfo.Instance().Save(0);
            Assert.Equal(1, GameInfo.Instance().GetSeasonStar(0));

            using (Play lAgain = new Play(pData: lPlay.Data))
            {
                lAgain.ToStageSelect(0);
                Assert.Equal(1, GameInfo.Instance().Stage.StageInfoAy[0].StarNum);
                Assert.Equal(1, GameInfo.Instance().GetSeasonStar(0));
                Assert.Equal(1, StarsShown(1));
            }
        }
    }

    [Fact]
    public void TheNextStageAndTheHiddenStagesOpenByTheirRules()
    {
        using (Play lPlay = new Play())
        {
            // Season 3 (index 2): stages 20-29, hidden stages 4 and 5.
            GameStage lStage = GameInfo.Instance().Stage;
            // Saves a score of 1 for stage pStage of season index 2, which opens the stage after
            // it.
            Action<int> lPlayed = pStage => lStage.SaveStageData(2, pStage, 1, 30);
            // Spreads pNum stars over the season's ten stages, three per stage from the first. For
            // example, 10 gives 3, 3, 3, 1 and zeros, and 27 fills nine stages.
            Action<int> lStars = pNum => { for (int k = 0; k < 10; k++) { lStage.StageInfoAy[20 + k].StarNum = Math.Min(3, Math.Max(0, pNum - 3 * k)); } };
            // Saving a stage of the season triggers the hidden-stage check. Stage 0 with score 0
            // is saved here, and the flag is read afterwards.
            Func<int, bool> lOpenAfterSave = pHide => { lStage.SaveStageData(2, 0, 0, 30); return lStage.HideStageAy[pHide].IsOpen; };

            lPlayed(3);
            Assert.True(lStage.StageDataAy[24].IsOpen);
            Assert.False(lStage.StageDataAy[25].IsOpen);
            lStars(12);
            // Hidden stage 4 needs stage index 4 played and 10 stars. Hidden stage 5 needs index 9
            // played and 20 stars.
            Assert.False(lOpenAfterSave(4));       // stage index 4 not played
            lStars(9);
            lPlayed(4);
            Assert.False(lOpenAfterSave(4));       // one star short
            lStars(10);
            Assert.True(lOpenAfterSave(4));
            lStars(27);
            Assert.False(lOpenAfterSave(5));       // stage index 9 not played
            lStars(19);
            lPlayed(9);
            // Playing the season's last stage opens index 30, the first stage of the next season.
            Assert.True(lStage.StageDataAy[30].IsOpen);
            Assert.False(lOpenAfterSave(5));
            lStars(20);
            Assert.True(lOpenAfterSave(5));
            // The hidden stages of other seasons stay closed.
            Assert.False(lStage.HideStageAy[2].IsOpen || lStage.HideStageAy[6].IsOpen);

            lStage.SaveStageData(4, 9, 1, 30);     // the last stage opens nothing past the table
        }
    }
}
