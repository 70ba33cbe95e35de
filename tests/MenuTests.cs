/*
 * Drives the menus of a hosted game run through Play. Each test starts a fresh run, reaches a
 * screen with the Play helpers and sends typed commands such as press, touch, wait and key. It
 * then checks which objects are active, which sprite frames show and which panel number the host
 * reports. Panels 0, 2 and 3 are the main menu, season select and stage select, which the helpers
 * assert on arrival. Saved progress is set up in one of two ways. A test can write GameInfo's
 * stage data before the run reaches the screen, or save it in one run and start a second run on
 * the same data folder.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Resolves pChild as a path under the first active object named pObj and returns its
    /// PackedSprite, so pObj must be active when this is called.
    /// </summary>
    private static PackedSprite Sprite(string pObj, string pChild)
    {
        return GameHost.Find<PackedSprite>(Play.Active(pObj).transform.Find(pChild).gameObject);
    }

    /// <summary>
    /// Runs once per platform, because the service buttons shown and the lines they print depend on
    /// it.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer)]
    [InlineData(RuntimePlatform.Android)]
    [InlineData(RuntimePlatform.IPhonePlayer)]
    public void MainMenuButtonsOpenTheirScreensAndTheServicesOfThePlatform(RuntimePlatform pPlatform)
    {
        using (Play lPlay = new Play(pPlatform))
        {
            string[] lWheel = { "btn_I", "btn_audio", "btn_Bar2" };
            // The first main menu after launch shows only the platform's own service buttons.
            lPlay.ToMainMenu();
            string[] lButtons = { "btn_OpenFeint", "btn_GameCenter", "btn_Flower" };
            string[] lShows = { "Social: dashboard shown", "Social: achievements shown", "Social: leaderboards shown (Today)" };
            for (int i = 0; i < lButtons.Length; i++)
            {
                // Button 0 belongs to Android and buttons 1 and 2 to iPhone. So on Linux every
                // button must be absent, on Android only btn_OpenFeint is shown, and on iPhone
                // btn_GameCenter and btn_Flower are shown.
                bool lShown = pPlatform == (i == 0 ? RuntimePlatform.Android : RuntimePlatform.IPhonePlayer);
                Assert.Equal(lShown, Play.Active(lButtons[i]) != null);
                // A shown button is pressed and must print its service line.
                if (lShown) { Assert.Contains(lShows[i], lPlay.Do("press " + lButtons[i])); }
            }
            // The wheel button unfolds three buttons. They must all be active after this press and
            // all inactive after the next one.
            lPlay.Do("press btn_wheel");
            Assert.All(lWheel, pName => Assert.NotNull(Play.Active(pName)));
            // The first press of btn_audio mutes, giving toggle state 1 and volume 0. The second
            // press restores it, giving state 0 and volume 1.
            foreach (float lVolume in new[] { 0f, 1f })
            {
                lPlay.Do("press btn_audio");
                Assert.Equal(lVolume == 0f ? 1 : 0, Play.Part<UIStateToggleBtn>("btn_audio").StateNum);
                // Both AudioSources under AudioMag must follow the toggle. The two-element
                // expected array also requires exactly two children.
                Assert.Equal(new[] { lVolume, lVolume }, Play.Active("AudioMag").transform.Cast<Transform>().Select(pT => GameHost.Find<AudioSource>(pT.gameObject).volume));
            }
            lPlay.Do("press btn_wheel");
            Assert.All(lWheel, pName => Assert.Null(Play.Active(pName)));

            // The wheel must be unfolded again before btn_I can be pressed. btn_I opens panel 8,
            // the panel a first stage start also shows, and btn_skip returns to the main menu with
            // the wheel folded.
            lPlay.Do("press btn_wheel", "press btn_I");
            Assert.Equal(8, lPlay.Host.Panel);
            lPlay.Do("press btn_skip");
            Assert.Equal(0, lPlay.Host.Panel);
            Assert.Null(Play.Active("btn_I"));

            Assert.Contains("OpenURL http://www.quamelix.example/", lPlay.Do("press btn_moregame"));
            Assert.Contains("Facebook: logged in", lPlay.Do("press btn_FB"));

            // btn_challenge opens panel 9, and btn_return comes back from it with Play still
            // working.
            lPlay.Do("press btn_challenge");
            Assert.Equal(9, lPlay.Host.Panel);
            // After Play, the prologue panel 1 is still up at 5.9 seconds and season select shows
            // by 6.1 seconds. ToSeasonSelect waits 6.5 seconds for this reason.
            lPlay.Do("press btn_return", "press btn_play", "wait 5.9");
            Assert.Equal(1, lPlay.Host.Panel);
            lPlay.Do("wait 0.2");
            Assert.Equal(2, lPlay.Host.Panel);
        }
    }

    [Fact]
    public void SeasonSelectStepsThroughTheSeasonsWithTheirStarsAndATapOnThePictureOpensStageSelect()
    {
        // lSaved only writes the save. The inner run starts on the same data folder and reads the
        // stars at launch. Only lSaved created the folder, so only its Dispose deletes it.
        using (Play lSaved = new Play())
        {
            // A save where four stages of the second season beat all three thresholds: 12 stars.
            for (int i = 10; i < 14; i++) { GameInfo.Instance().Stage.StageInfoAy[i].GameScore = 9999; }
            // Writes the save file before the second run starts.
            GameInfo.Instance().Save(1);
            using (Play lPlay = new Play(RuntimePlatform.LinuxPlayer, lSaved.Data))
            {
                lPlay.ToSeasonSelect();
                // Expected star total per season index. Only index 1 has stars, from the four
                // stages set above.
                int[] lStars = { 0, 12, 0, 0, 0 };
                // Visits seasons 0 to 4 and then goes back to 3, so both arrows get pressed.
                foreach (int lSeason in new[] { 0, 1, 2, 3, 4, 3 })
                {
                    // Picks the arrow by comparing the wanted season with the selected one: a
                    // larger season means Next, a smaller one means Back.
                    if (lSeason != 0) { lPlay.Do(lSeason > GameInfo.Instance().GetSelSeason() ? "press SS_next" : "press SS_back"); }
                    // Exactly one season picture, the current one, may be active.
                    for (int i = 0; i < 5; i++) { Assert.Equal(i == lSeason, Play.Active("SS_UI0" + (i + 1)) != null); }
                    Assert.Equal(lSeason > 0, Play.Active("SS_back") != null);
                    Assert.Equal(lSeason < 4, Play.Active("SS_next") != null);
                    string lPic = "SS_UI0" + (lSeason + 1);
                    // Two digit sprites show the total. For 12, the tens sprite shows frame 1 and
                    // the units sprite frame 2.
                    Assert.Equal(lStars[lSeason] / 10, Sprite(lPic, "SS_UI/SS_UI_Num_01").Frame);
                    Assert.Equal(lStars[lSeason] % 10, Sprite(lPic, "SS_UI/SS_UI_Num_02").Frame);
                }

                // A tap at 480,40, away from the centre, leaves season select up. The tap at
                // 480,320, the screen centre that Play.Tap uses for the camera, opens stage select
                // for season index 3.
                lPlay.Do("touch 480 40", "release 480 40", "wait 0.1");
                Assert.Equal(2, lPlay.Host.Panel);
                lPlay.Do("touch 480 320", "release 480 320", "wait 0.1");
                Assert.Equal(3, lPlay.Host.Panel);
                Assert.Equal(3, GameInfo.Instance().GetSelSeason());
                // ST_return goes back to season select, and SS_return goes from there to the main
                // menu.
                lPlay.Do("press ST_return", "press SS_return");
                Assert.Equal(0, lPlay.Host.Panel);
            }
        }
    }

    [Fact]
    public void StageSelectShowsLocksStarsAndHiddenStagesAndAStageStartsOnItsSecondTap()
    {
        using (Play lPlay = new Play())
        {
            // The stage data is changed before ToStageSelect, so stage select shows these values.
            GameStage lStage = GameInfo.Instance().Stage;
            // Opening stage index 1 unlocks button 2 while button 3 stays locked.
            lStage.StageDataAy[1].IsOpen = true;
            lStage.StageInfoAy[0].GameScore = 401; // above 200 and 400, not 600
            lStage.StageInfoAy[1].GameScore = 250; // equal to the first threshold only
            lStage.HideStageAy[0].IsOpen = true;
            lPlay.ToStageSelect(0);

            string[] lStarNames = { "StageSelect_Star_01", "StageSelect_Star_02", "StageSelect_Star_03" };
            // Unearned stars are hidden sprites. Stage index 0 shows two stars and stage index 1
            // shows none.
            Assert.Equal(new[] { false, false, true }, lStarNames.Select(pN => Sprite("StageSelect_WM_1", pN).Hidden));
            Assert.Equal(new[] { true, true, true }, lStarNames.Select(pN => Sprite("StageSelect_WM_2", pN).Hidden));
            Assert.True(Sprite("StageSelect_WM_2", "StageSelect_Lock").Hidden);
            Assert.False(Sprite("StageSelect_WM_3", "StageSelect_Lock").Hidden);
            // CM_A is the hidden stage opened above and has no lock; CM_B keeps its lock.
            Assert.True(Sprite("StageSelect_CM_A", "StageSelect_Lock").Hidden);
            Assert.False(Sprite("StageSelect_CM_B", "StageSelect_Lock").Hidden);
            // The stars each hidden stage needs (10, 20), then the season's stars (2).
            string[] lDigits = { "StageSelect_Num_D_03", "StageSelect_Num_D_04", "StageSelect_Num_D_01", "StageSelect_Num_D_02" };
            // D_03 and D_04 come first in lDigits, so each expected array reads the requirement's
            // tens and units before the season total's digits.
            Assert.Equal(new[] { 1, 0, 0, 2 }, lDigits.Select(pN => Sprite("StageSelect_CM_A", pN).Frame));
            Assert.Equal(new[] { 2, 0, 0, 2 }, lDigits.Select(pN => Sprite("StageSelect_CM_B", pN).Frame));

            // Each locked button is pressed twice. Neither starts a stage, the panel stays at
            // stage select, and both buttons show frame 2.
            lPlay.Do("press StageSelect_WM_3", "press StageSelect_WM_3", "press StageSelect_CM_B", "press StageSelect_CM_B");
            Assert.Equal(3, lPlay.Host.Panel);
            Assert.Equal(2, Sprite("StageSelect_WM_3", "StageSelect_WM").Frame);
            Assert.Equal(2, Sprite("StageSelect_CM_B", "StageSelect_CM").Frame);

            // A first press on an open button highlights it with frame 1. Pressing another button
            // moves the highlight and returns the first to frame 0.
            lPlay.Do("press StageSelect_CM_A");
            Assert.Equal(1, Sprite("StageSelect_CM_A", "StageSelect_CM").Frame);
            lPlay.Do("press StageSelect_WM_2");
            Assert.Equal(0, Sprite("StageSelect_CM_A", "StageSelect_CM").Frame);
            Assert.Equal(1, Sprite("StageSelect_WM_2", "StageSelect_WM").Frame);
            Assert.Equal(1, Sprite("StageSelect_WM_2", "StageSelect_Num").Frame);

            // Back on season select and in again, the first tap only highlights.
            lPlay.Do("press ST_return");
            Assert.Equal(2, lPlay.Host.Panel);
            // The centre tap reopens stage select for season index 0, where this press counts as a
            // first tap again.
            lPlay.Do("touch 480 320", "release 480 320", "wait 0.1", "press StageSelect_WM_2");
            Assert.Equal(3, lPlay.Host.Panel);
            // The second press starts stage index 1, and within 8 seconds its invest screen, panel
            // 6, is up.
            lPlay.Do("press StageSelect_WM_2", "wait 8");
            Assert.Equal(6, lPlay.Host.Panel);
            Assert.Equal(1, GameInfo.Instance().GetSelStage());
        }
    }

    [Theory]
    [InlineData(RuntimePlatform.Android)]
    [InlineData(RuntimePlatform.IPhonePlayer)]
    public void TheBackKeyOnTheMainMenuAsksToQuitOnAndroid(RuntimePlatform pPlatform)
    {
        using (Play lPlay = new Play(pPlatform))
        {
            lPlay.ToMainMenu().Do("key escape");
            // On Android the escape key logs a dialog line ending in " - Exit Game". On iPhone
            // none is logged, and the test stops there.
            Assert.Equal(pPlatform == RuntimePlatform.Android, lPlay.Log.Any(pLine => pLine.StartsWith("Dialog: ") && pLine.EndsWith(" - Exit Game")));
            if (pPlatform != RuntimePlatform.Android) { return; }

            // After the dialog is declined, escape on the challenge panel opens no dialog and does
            // not quit. Back on the main menu it asks again, and "answer yes" sets the host's Quit
            // flag.
            lPlay.Do("answer no", "press btn_challenge", "key escape");
            Assert.False(EtceteraFacade.IsDialogOpen);
            Assert.False(lPlay.Host.Quit);
            lPlay.Do("press btn_return", "key escape");
            Assert.True(EtceteraFacade.IsDialogOpen);
            lPlay.Do("answer yes");
            Assert.True(lPlay.Host.Quit);
        }
    }
}
