/*
 * Plays the hero summon, the dragon, the season bosses with their helpers and flooding, the timed
 * hero mode and the flying monsters through the scripted Play host. Ready writes a saved state for
 * a stage (six crops at life 3 plus shield, hero and dragon charges) and starts it on panel 4.
 * Fight then repeats Step, which bounces the first thrown rock into a chosen target or else waits
 * 0.2 s, until a condition holds. Monsters, Ground, OpenBoss and Flyers pick live targets from
 * tagged scene objects; monster kinds below 10 are ground monsters, and kinds of 10 and above are
 * bosses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The hero summon and the dragon, the bosses and the endings, the timed hero mode, flying monsters.</summary>
public class HeroBossTests
{
    /// <summary>Stage pStage of pSeason opened, carrying the given shield, hero and dragon charges in its saved info; on the field.</summary>
    private static Play Ready(int pSeason, int pStage, int pShield, int pHero, int pDragon)
    {
        Play lPlay = new Play();
        lPlay.ToMainMenu();
        // Stages are stored season after season, so stage pStage of season pSeason is entry
        // pSeason × STAGE_NUMBER + pStage.
        int i = pSeason * GameData.STAGE_NUMBER + pStage;
        GameStage lStage = GameInfo.Instance().Stage;
        lStage.StageDataAy[i].IsOpen = true;
        lStage.StageInfoAy[i].IsSave = true;
        // Entries 0 to 5 are the six crops' lives. Entry 8 gets pShield and entry 9 gets pHero,
        // which the tests later read back through GetLifeAy()[8] and [9].
        lStage.StageInfoAy[i].GameLifeAy = new int[] { 3, 3, 3, 3, 3, 3, 0, 0, pShield, pHero };
        lStage.StageInfoAy[i].DragonNum = pDragon;
        lPlay.StartStage(pSeason, pStage).Do("press btn_next");
        // Panel 12 is a prompt that can follow Next, and answering yes reaches play on panel 4;
        // stages without the prompt go to panel 4 directly.
        if (lPlay.Host.Panel == 12) { lPlay.Do("press btn_yes"); }
        Assert.Equal(4, lPlay.Host.Panel);
        return lPlay;
    }

    /// <summary>Bounces every fresh rock into what pTarget names (waiting while it names nothing) until pDone.</summary>
    private static void Fight(Play pPlay, Func<GameObject> pTarget, Func<bool> pDone, float pSeconds = 200f)
    {
        // t grows by 0.2 on every step, even when the step was a hit, so pSeconds caps the number
        // of steps at pSeconds / 0.2 (1000 for the default 200) rather than measuring play time.
        for (float t = 0; t < pSeconds && !pDone(); t += 0.2f) { Step(pPlay, pTarget()); }
        // The short wait lets the last hit settle. The assert then fails if the step limit ran out
        // or if pDone turned false again.
        pPlay.Do("wait 0.1");
        Assert.True(pDone());
    }

    /// <summary>A thrown rock that has not burst, not one falling from a flyer; null if there is none.</summary>
    private static GameObject Thrown()
    {
        // Rocks dropped by flyers are above y 1 (the flyer test picks them with y > 1), so y < 1
        // keeps only thrown rocks. The first one in LiveRocks order is taken.
        return Play.LiveRocks().FirstOrDefault(pR => pR.transform.position.y < 1f);
    }

    /// <summary>A thrown rock (not one falling from a flyer) bounced into pTarget, or 0.2 s of play.</summary>
    private static void Step(Play pPlay, GameObject pTarget)
    {
        GameObject lRock = Thrown();
        // With no rock or no target, 0.2 s passes instead, which lets a new rock be thrown or a
        // target come.
        if (lRock != null && pTarget != null) { pPlay.Host.Hit(lRock, pTarget); }
        else { pPlay.Do("wait 0.2"); }
    }

    private static IEnumerable<Monster> Monsters(Func<Monster, bool> pWhich)
    {
        // ToList takes a snapshot, so a caller can keep the list and later check that these same
        // monsters died.
        return Play.Tagged("Monster").Select(pO => GameHost.Find<Monster>(pO)).Where(pM => pM.GetStatus() != GameData.ActStatus.DEATH && pWhich(pM)).ToList();
    }

    private static GameObject Ground() { Monster lM = Monsters(pM => pM.GetKind() < 10).FirstOrDefault(); return lM == null ? null : lM.gameObject; }

    /// <summary>The boss while a rock can hurt it (not hurt already, not in a skill that rocks break on).</summary>
    private static GameObject OpenBoss()
    {
        Monster lB = Monsters(pM => pM.GetKind() >= 10).FirstOrDefault();
        // A boss that is hurt, or that is in a skill, is skipped so rocks are not spent on it.
        // Kind 14, the season-five boss, still counts as open during its skill.
        bool lOpen = lB != null && lB.GetStatus() != GameData.ActStatus.DAMAGE && (lB.GetStatus() != GameData.ActStatus.SKILL || lB.GetKind() == 14);
        return lOpen ? lB.gameObject : null;
    }

    private static List<FlyMonster> Flyers()
    {
        return Play.Tagged("FlyMonster").Select(pO => GameHost.Find<FlyMonster>(pO)).Where(pF => pF.GetStatus() != GameData.ActStatus.DEATH).ToList();
    }

    /// <summary>The score on the play screen: under Title on a stage, under Score in the timed mode.</summary>
    private static int Score(string pParent) { return Play.Shown(pParent, "Num_S_", 5); }

    /// <summary>
    /// The x scale of the UI_Blood_Full child under pParent, which is the fraction the bar shows.
    /// </summary>
    private static float Bar(string pParent) { return Play.Active(pParent).transform.Find("UI_Blood_Full").localScale.x; }

    [Fact]
    public void DragonKillsTheFlyersAndTheHeroSlowsTimeThenKillsEveryMonsterWithItsScore()
    {
        // Season 1, stage 3, with one hero charge and one dragon charge. Ground monsters are
        // fought until a flyer comes, because the dragon is judged on a flyer.
        using (Play lPlay = Ready(1, 3, 0, 1, 1))
        {
            Assert.NotNull(Play.Active("btn_hero"));
            Assert.NotNull(Play.Active("DragonBtn"));
            Fight(lPlay, Ground, () => Flyers().Count > 0);
            FlyMonster lFlyer = Flyers()[0];
            lPlay.Do("press DragonBtn");
            Assert.NotNull(Play.Active("Dragon"));
            // Within 2.6 s the dragon has come and gone, the flyer is dead and counted once in
            // FlyMonsterAy, and the button is gone because the only charge is spent.
            lPlay.Do("wait 2.6");
            Assert.Null(Play.Active("Dragon"));
            Assert.Equal(GameData.ActStatus.DEATH, lFlyer.GetStatus());
            Assert.Equal(1, GameInfo.Instance().Stage.GameSocialData.FlyMonsterAy[lFlyer.GetKind()]);
            Assert.Null(Play.Active("DragonBtn"));

            // A null target only waits, so monsters gather on the field for the hero.
            Fight(lPlay, () => null, () => Monsters(pM => true).Any());
            List<Monster> lOnField = Monsters(pM => true).ToList();
            int lScore = Score("Title");
            // The hero slows time to 0.001 while shown. After 3 s time is back at 1, every monster
            // in the snapshot is dead, and each one's Data.Score has been added to the score.
            lPlay.Do("press btn_hero");
            Assert.Equal(0.001f, Time.timeScale);
            Assert.NotNull(Play.Active("Hero"));
            lPlay.Do("wait 3");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Play.Active("Hero"));
            Assert.All(lOnField, pM => Assert.Equal(GameData.ActStatus.DEATH, pM.GetStatus()));
            Assert.True(Score("Title") >= lScore + lOnField.Sum(pM => pM.Data.Score));
            Assert.NotNull(Play.Active("AddScore"));
            // The hero charge in entry 9 drops from 1 to 0, so its button hides.
            Assert.Equal(0, GameControl.Instance().GetLifeAy()[9]);
            Assert.Null(Play.Active("btn_hero"));
        }
    }

    [Fact]
    public void ADragonStillFlyingWhenTheStageIsWonIsSpentInTheSavedCount()
    {
        using (Play lPlay = Ready(0, 1, 0, 0, 2))
        {
            // lKilled is the saved MonsterAy array itself, so the condition sees each kill as it
            // is counted.
            int[] lKilled = GameInfo.Instance().Stage.GameSocialData.MonsterAy;
            Fight(lPlay, Ground, () => lKilled[0] == 4);
            Fight(lPlay, () => null, () => Thrown() != null);
            // The dragon is summoned just before the next rock hits, so it is still on screen 1 s
            // later when the stage is won. Of the two charges, 2 − 1 = 1 is saved into the next
            // stage, entry 2.
            lPlay.Do("press DragonBtn");
            Step(lPlay, Ground());
            lPlay.Do("wait 1");
            Assert.NotNull(Play.Active("Dragon"));
            lPlay.Do("wait 2");
            Assert.Equal(7, lPlay.Host.Panel);
            Assert.Equal(1, GameInfo.Instance().Stage.StageInfoAy[2].DragonNum);
        }
    }

    [Fact]
    public void HeroAndDragonExcludeEachOther()
    {
        using (Play lPlay = Ready(0, 1, 0, 1, 2))
        {
            // A hero pressed while the dragon flies does nothing: time stays at 1 and the hero
            // charge stays at 1. Once the dragon is gone, the hero goes first and the dragon is
            // refused, so no Dragon shows and the count stays at the 1 left from the first summon.
            lPlay.Do("press DragonBtn", "press btn_hero");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1, GameControl.Instance().GetLifeAy()[9]);
            lPlay.Do("wait 2.6", "press btn_hero", "press DragonBtn");
            Assert.Equal(0.001f, Time.timeScale);
            Assert.Null(Play.Active("Dragon"));
            Assert.Equal(1, GameControl.Instance().GetDragonNum());
            lPlay.Do("wait 3");
            Assert.Equal(1f, Time.timeScale);
            // Once the hero is gone after 3 s, the remaining dragon charge shows its button again.
            Assert.NotNull(Play.Active("DragonBtn"));
        }
    }

    [Fact]
    public void SeasonFiveBossComesWithHelpersFloodsTheFarmFallsToRocksAndLeadsToTheNewCompletedScreen()
    {
        using (Play lPlay = Ready(4, 9, 3, 0, 0))
        {
            // BossUI2 shows within 0.5 s. After 1 s more there is a single boss, of kind 14, in
            // position 0 to 3, and its helpers stand in positions 4 and 5.
            lPlay.Do("wait 0.5");
            Assert.NotNull(Play.Active("BossUI2"));
            lPlay.Do("wait 1");
            Monster lBoss = Monsters(pM => pM.GetKind() >= 10).Single();
            Assert.Equal(14, lBoss.GetKind());
            Assert.InRange(lBoss.GetPos(), 0, 3);
            Assert.All(Monsters(pM => pM.GetKind() < 10), pM => Assert.InRange(pM.GetPos(), 4, 5));

            // Once the boss's life falls below 10, its bar reads 0.9 to three places. About 2.2 s
            // later a WaterFlow runs for under 2 s and costs one shield, taking entry 8 from 3 to
            // 2.
            Fight(lPlay, OpenBoss, () => lBoss.Data.Life < 10);
            Assert.Equal(0.9f, Bar("LifeBar"), 3);
            lPlay.Do("wait 2.2");
            Assert.NotNull(Play.Active("WaterFlow"));
            lPlay.Do("wait 2");
            Assert.Null(Play.Active("WaterFlow"));
            Assert.Equal(2, GameControl.Instance().GetLifeAy()[8]);

            Fight(lPlay, OpenBoss, () => lPlay.Host.Panel == 7);
            Assert.Contains("Music plays Win (loop)", lPlay.Log);
            // Entry 49 is read as this stage's saved record. Next then opens panel 17 and logs a
            // review request.
            Assert.True(GameInfo.Instance().Stage.StageDataAy[49].MaxScore > 0);
            lPlay.Do("press btn_next");
            Assert.Equal(17, lPlay.Host.Panel);
            Assert.Contains(lPlay.Log, pL => pL.StartsWith("Review asked for"));
        }
    }

    [Fact]
    public void EarlierBossesEndTheirSeasonWithoutNextOrWithTheCompletedScreenAndTheirHelpersAreNotTheBoss()
    {
        // In seasons 0 and 3 the boss is of kind 10 plus the season, for example 13 in season 3.
        foreach (int lSeason in new[] { 0, 3 })
        {
            using (Play lPlay = Ready(lSeason, 9, 3, 0, 0))
            {
                lPlay.Do("wait 1.5");
                Monster lBoss = Monsters(pM => pM.GetKind() >= 10).Single();
                Assert.Equal(10 + lSeason, lBoss.GetKind());
                // The boss is fought until a helper comes, either a ground monster or a flyer;
                // when both are present, the flyer is chosen.
                Fight(lPlay, OpenBoss, () => Ground() != null || Flyers().Count > 0);
                FlyMonster lFlyer = Flyers().FirstOrDefault();
                Monster lHelper = lFlyer == null ? GameHost.Find<Monster>(Ground()) : null;
                GameData.ActStatus lDead = GameData.ActStatus.DEATH;
                // The helper is killed within 30 s' worth of steps. Afterwards the stage still
                // runs on panel 4 with the boss alive, so killing the helper did not count as
                // killing the boss.
                Fight(lPlay, () => lFlyer != null ? lFlyer.gameObject : lHelper.gameObject, () => (lFlyer != null ? lFlyer.GetStatus() : lHelper.GetStatus()) == lDead, 30f);
                lPlay.Do("wait 3");
                Assert.Equal(4, lPlay.Host.Panel);
                Assert.NotEqual(GameData.ActStatus.DEATH, lBoss.GetStatus());

                Fight(lPlay, OpenBoss, () => lPlay.Host.Panel == 7);
                // Only season 3's win gives Next, which leads to panel 15 and a review request;
                // season 0's ends with no Next.
                Assert.Equal(lSeason == 3, Play.Active("btn_next") != null);
                if (lSeason == 3)
                {
                    lPlay.Do("press btn_next");
                    Assert.Equal(15, lPlay.Host.Panel);
                    Assert.Contains(lPlay.Log, pL => pL.StartsWith("Review asked for"));
                }
            }
        }
    }

    [Fact]
    public void TimedHeroModeRunsItsClockBearsAddTimeAndTheBestScoreIsSavedAndSubmitted()
    {
        using (Play lPlay = new Play(RuntimePlatform.IPhonePlayer))
        {
            // The timed hero mode opens on panel 8, and the host reports btn_hero as not active.
            lPlay.ToMainMenu().Do("press btn_challenge", "press btn_hero", "wait 8");
            Assert.Equal(8, lPlay.Host.Panel);
            lPlay.Do("press btn_skip");
            // The timed mode starts with no hero charge, so its hero summon button stays hidden.
            Assert.Contains("no active button btn_hero", lPlay.Do("press btn_hero GameControl"));
            float lStart = Time.time;
            Func<GameObject> lBear = () => Play.Active("Monster4");
            Fight(lPlay, Ground, () => lBear() != null, 40f);
            // The bear (Monster4) comes 25 to 31 s in, by which time LifeBar has drained to
            // between 0.05 and 0.6.
            Assert.InRange(Time.time - lStart, 25f, 31f);
            Assert.InRange(Bar("LifeBar"), 0.05f, 0.6f);
            // The bear is hit until AddTime shows. The check below, that the round outlasts
            // HIDESTAGE_TIME[1] + 10 s, shows the clock was extended.
            Fight(lPlay, lBear, () => Play.Active("AddTime") != null, 10f);

            bool lFlyers = false, lLevelUp = false;
            // Besides returning a ground target, the lambda records whether a flyer or a monster
            // of kind 1 or 2 ever appeared during the round.
            Fight(lPlay, () =>
            {
                lFlyers |= Flyers().Count > 0;
                lLevelUp |= Monsters(pM => pM.GetKind() == 1 || pM.GetKind() == 2).Any();
                return Ground();
            }, () => lPlay.Host.Panel == 7, 120f);
            Assert.True(Time.time - lStart > GameData.HIDESTAGE_TIME[1] + 10f);
            Assert.True(lFlyers && lLevelUp);
            Assert.Contains("Music plays Win (loop)", lPlay.Log);
            int lBest = GameInfo.Instance().Stage.GameSocialData.ChallengeScore[0];
            Assert.True(lBest > 0);
            // The submission line names the saved best and the id 889447.
            Assert.Contains("Social: score " + lBest + " to 889447", lPlay.Log);
            // The best is in the save: a new start reads it back.
            using (Play lAgain = new Play(RuntimePlatform.IPhonePlayer, lPlay.Data))
            {
                lAgain.ToMainMenu();
                Assert.Equal(lBest, GameInfo.Instance().Stage.GameSocialData.ChallengeScore[0]);
            }
        }
    }

    [Fact]
    public void TimedHeroModeIsLostWhenTheCropsAreGoneAndKeepsABetterBest()
    {
        using (Play lPlay = new Play(RuntimePlatform.IPhonePlayer))
        {
            lPlay.ToMainMenu();
            // The best is set to 99999 before the mode starts, so a lost run's lower score must
            // neither replace it nor be submitted.
            GameInfo.Instance().Stage.GameSocialData.ChallengeScore[0] = 99999;
            lPlay.Do("press btn_challenge", "press btn_hero", "wait 8", "press btn_skip");
            Fight(lPlay, Ground, () => Score("Score") > 0);
            // After one scoring hit, rocks are bounced into idle crops until the mode ends on
            // panel 7 with the crops gone.
            Fight(lPlay, () => Play.Tagged("Crop").FirstOrDefault(pC => GameHost.Find<Crop>(pC).GetStatus() == GameData.ActStatus.IDLE), () => lPlay.Host.Panel == 7, 60f);
            Assert.Contains("Music plays Lose (loop)", lPlay.Log);
            Assert.Equal(99999, GameInfo.Instance().Stage.GameSocialData.ChallengeScore[0]);
            Assert.DoesNotContain(lPlay.Log, pL => pL.StartsWith("Social: score"));
        }
    }

    [Fact]
    public void FlyersDropRocksOnCropsAndAThiefLiftsACropThatFallsBackWhenItIsKilled()
    {
        // A stage that lets one flyer at a time onto the field: the thief does not block the others.
        using (Play lPlay = Ready(2, 4, 0, 0, 0))
        {
            // lLife is the live life array, indexed by crop kind and read after each hit.
            int[] lLife = GameControl.Instance().GetLifeAy();
            bool lDropped = false, lRescued = false, lThiefCame = false, lOther = false;
            // The loop runs at most 750 steps and ends as soon as a drop, a rescue and another
            // flyer after the thief have all been seen.
            for (float t = 0; t < 150f && !(lDropped && lRescued && lOther); t += 0.2f)
            {
                lThiefCame |= Flyers().Any(pF => pF.GetKind() == 1);
                // A flyer of another kind counts only once the thief has been seen.
                lOther |= lThiefCame && Flyers().Any(pF => pF.GetKind() != 1);
                Crop lLifted = Play.Tagged("Crop").Select(pC => GameHost.Find<Crop>(pC)).FirstOrDefault(pC => pC.GetIsFly());
                GameObject lFalling = Play.LiveRocks().FirstOrDefault(pR => pR.transform.position.y > 1f);
                // A lifted crop is held by the thief, kind 1. Killing the thief within 5 s' worth
                // of steps puts the crop back at its MonsterAckPosAy place with CROP_MAXLIFE and
                // counts one thief kill.
                if (lLifted != null)
                {
                    FlyMonster lThief = Flyers().Single(pF => pF.GetKind() == 1);
                    Fight(lPlay, () => lThief.gameObject, () => lThief.GetStatus() == GameData.ActStatus.DEATH, 5f);
                    Assert.False(lLifted.GetIsFly());
                    Assert.Equal(GameData.MonsterAckPosAy[lLifted.GetKind()], lLifted.transform.position);
                    Assert.Equal(GameData.CROP_MAXLIFE, lLife[lLifted.GetKind()]);
                    Assert.Equal(1, GameInfo.Instance().Stage.GameSocialData.FlyMonsterAy[1]);
                    lRescued = true;
                }
                else if (lFalling != null && !lDropped)
                {
                    GameObject lCrop = Play.Tagged("Crop").First();
                    lPlay.Host.Hit(lFalling, lCrop);
                    lPlay.Do("wait 0.1");
                    Assert.Equal(GameData.CROP_MAXLIFE - 1, lLife[GameHost.Find<Crop>(lCrop).GetKind()]);
                    lDropped = true;
                }
                else { Step(lPlay, Ground()); }
            }
            Assert.True(lDropped && lRescued && lOther);
        }
    }
}
