using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each edition's test is compiled only in its own build: dotnet test tests -p:Variant=X --filter Variant=X.
/// </summary>
public class EditionTests
{
#if XMAS
    [Fact, Trait("Variant", "XMAS")]
    public void XmasManComesWhenTheFarmRunsLowAndHisWalkHealsTheCrops()
    {
        using (Play lPlay = new Play(pSeed: 3))
        {
            // The second stage carries the crops of a hard first one: farm life 9.
            GameStage lStage = GameInfo.Instance().Stage;
            lStage.StageDataAy[1].IsOpen = true;
            lStage.StageInfoAy[1].IsSave = true;
            lStage.StageInfoAy[1].GameLifeAy = new int[] { 1, 1, 1, 1, 2, 3, 0, 0, 0, 0 };
            lPlay.StartStage(0, 1).Do("press btn_next");
            Assert.Equal(4, lPlay.Host.Panel);
            Assert.Null(Play.Active("XmasMan"));

            while (!Play.Tagged("Rock").Any()) { lPlay.Do("wait 0.2"); }
            lPlay.Do("hit Rock SCrop6");
            Assert.NotNull(Play.Active("XmasMan"));
            Assert.Contains("Sound plays 0964", lPlay.Log);

            lPlay.Do("wait 4.2");
            Assert.Null(Play.Active("XmasMan"));
            float[] lBars = Play.Tagged("Crop").OrderBy(pC => pC.transform.position.x)
                .Select(pC => pC.transform.Find("CropLifeBar(Clone)/UI_Blood_Full").localScale.x).ToArray();
            Assert.Equal(new float[] { 2f / 3, 2f / 3, 2f / 3, 2f / 3, 1, 1 }, lBars);

            // The healed crops are what the next stage gets.
            lPlay.ClearStage();
            Assert.Equal(7, lPlay.Host.Panel);
            Assert.Equal(new int[] { 2, 2, 2, 2, 3, 3 }, lStage.StageInfoAy[2].GameLifeAy.Take(6));
        }
    }
#endif

#if NEWYEAR
    [Fact, Trait("Variant", "NEWYEAR")]
    public void NewYearBuildHasItsMainMenuAndFirstMonster()
    {
        using (Play lPlay = new Play())
        {
            lPlay.ToMainMenu();
            Assert.NotNull(Play.Active("Main_NewYear"));
            Assert.NotNull(Play.Active("RedEnvelop"));
            Assert.Null(Play.Active("Main"));

            lPlay.StartStage(0, 0).Do("press btn_skip", "press btn_yes", "wait 4");
            Assert.NotEmpty(Play.Tagged("Monster"));
            Assert.All(Play.Tagged("Monster"), pM => Assert.Equal("Monster1_NewYear(Clone)", pM.name));
        }
    }
#endif

#if LITE
    [Fact, Trait("Variant", "LITE")]
    public void LiteBuildShowsAdsAndSellsTheLitePoints()
    {
        using (Play lPlay = new Play(RuntimePlatform.Android))
        {
            GameInfo.Instance().Stage.StageDataAy[1].IsOpen = true;
            lPlay.StartStage(0, 1);
            Assert.Contains("Ad: banner shown", lPlay.Log);

            lPlay.Do("press btn_Store", "press btn_buySP01");
            Assert.Contains("Store: purchase SkillPoint050_Lite", lPlay.Log);
        }
    }
#endif
}
