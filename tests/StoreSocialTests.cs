/*
 * Drives the store and social features through the Play harness and checks them only by host
 * panel, sprite frames and log lines. The store test seeds encoded points, tries a purchase before
 * and after PayForTest, and checks the 999 cap and that the points survive a stage clear. The
 * theory switches platform, Facebook login and the LANG variable to check achievement ids, the
 * wall post text and a leaderboard score.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class StoreSocialTests
{
    [Fact]
    public void TheStoreAnswersUnpaidInADialogAndCreditsAPaidPackToTheDecodedPointsUpTo999()
    {
        using (Play lPlay = new Play())
        {
            GameStage lStage = GameInfo.Instance().Stage;
            lStage.StageDataAy[1].IsOpen = true;
            // Stage 1 is opened so StartStage(0, 1) can reach it, and the points are seeded in
            // encoded form.
            lStage.BuyPoint = lStage.EncodeValue(900);
            lPlay.StartStage(0, 1).Do("press btn_Store");
            Assert.Equal(16, lPlay.Host.Panel);

            // Until PayForTest is called, a purchase only shows a "Payment not made" dialog and
            // the points stay at 900.
            Assert.Contains(lPlay.Do("press btn_buySP01", "answer yes"), pLine => pLine.StartsWith("Dialog: ") && pLine.EndsWith(" - Payment not made"));
            Assert.Equal(900, lStage.DecodeValue(lStage.BuyPoint));

            GameHost.Find<StoreFacade>(lPlay.Host.Root).PayForTest();
            Assert.Contains("SaveStage_OK!!", lPlay.Do("press btn_buySP01"));
            // One SkillPoint pack adds 50, so 900 becomes 950.
            Assert.Equal(950, lStage.DecodeValue(lStage.BuyPoint));
            string[] lDigits = { "Stage_BuyNum_03", "Stage_BuyNum_02", "Stage_BuyNum_01" };
            // Stage_BuyNum_01 shows the hundreds, _02 the tens and _03 the ones, so 950 gives
            // frames 9, 5 and 0.
            Assert.Equal(new[] { 0, 5, 9 }, lDigits.Select(pN => Play.Part<PackedSprite>(pN).Frame));

            // A further 50 would make 1000, past 999, so no purchase is logged, the dialog names
            // 999 and the points stay at 950.
            List<string> lOut = lPlay.Do("press btn_buySP01", "answer yes");
            Assert.DoesNotContain("Store: purchase SkillPoint050", lOut);
            Assert.Contains(lOut, pLine => pLine.StartsWith("Dialog: ") && pLine.Contains("999"));
            Assert.Equal(950, lStage.DecodeValue(lStage.BuyPoint));

            lPlay.Do("press btn_return");
            Assert.Equal(6, lPlay.Host.Panel);

            // Home from the invest screen, then a stage won: what was paid for is still there.
            lPlay.Do("press btn_home", "wait 8", "touch 480 320", "release 480 320", "wait 0.1", "press StageSelect_WM_1", "press StageSelect_WM_1", "wait 8", "press btn_skip", "press btn_yes");
            lPlay.ClearStage();
            Assert.Equal(7, lPlay.Host.Panel);
            Assert.Equal(950, lStage.DecodeValue(lStage.BuyPoint));
        }
    }

    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, true, "en_US.UTF-8", " achivements in ")]
    [InlineData(RuntimePlatform.Android, true, "ja_JP.UTF-8", " 個のトロフィーを取得しました。すごいです！")]
    [InlineData(RuntimePlatform.IPhonePlayer, false, "en_US.UTF-8", null)]
    public void AchievementsScoresAndWallPostsFollowThePlatformAndTheFacebookLogin(RuntimePlatform pPlatform, bool pLogin, string pLang, string pPostEnd)
    {
        string lLang = System.Environment.GetEnvironmentVariable("LANG");
        System.Environment.SetEnvironmentVariable("LANG", pLang);
        using (Play lPlay = new Play(pPlatform))
        {
            // LANG is restored right after Play is built, so only startup sees the test language.
            System.Environment.SetEnvironmentVariable("LANG", lLang);
            // "wait 0" keeps the step list the same shape when there is no login.
            lPlay.ToMainMenu().Do(pLogin ? "press btn_FB" : "wait 0");
            lPlay.StartStage(0, 0).Do("press btn_skip", "press btn_yes");
            lPlay.ClearStage();
            Assert.Equal(7, lPlay.Host.Panel);
            // On iPhone: the first kind of monster killed, and Facebook linked when logged in.
            string[] lUnlocked = pPlatform != RuntimePlatform.IPhonePlayer ? new string[0] : pLogin ? new[] { "1204032", "1203842" } : new[] { "1204032" };
            Assert.Equal(lUnlocked.Select(pId => "Social: achievement " + pId), lPlay.Log.Where(pLine => pLine.StartsWith("Social: achievement")));
            // The post in the system's language.
            Assert.Equal(pLogin, lPlay.Log.Any(pLine => pLine.StartsWith("Facebook: wall post") && pLine.Contains(" 1" + pPostEnd)));

            // A watering challenge with one crop watered: a best of 100 for its leaderboard.
            lPlay.Do("press btn_home", "wait 8", "press SS_return", "press btn_challenge", "press btn_watering", "wait 8", "press btn_skip", "wait 1.2");
            lPlay.Do(Play.Tap(Play.Active("HarvestCrop").transform.position));
            lPlay.Do("wait 30");
            // Watering one crop gives the best score of 100, which goes to leaderboard 889457.
            Assert.Contains("Social: score 100 to 889457", lPlay.Log);
        }
    }
}
