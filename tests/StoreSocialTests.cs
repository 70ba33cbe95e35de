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
            lStage.BuyPoint = lStage.EncodeValue(900);
            lPlay.StartStage(0, 1).Do("press btn_Store");
            Assert.Equal(16, lPlay.Host.Panel);

            Assert.Contains("Dialog: FruitHeroes - Payment not made", lPlay.Do("press btn_buySP01", "answer yes"));
            Assert.Equal(900, lStage.DecodeValue(lStage.BuyPoint));

            GameHost.Find<StoreFacade>(lPlay.Host.Root).PayForTest();
            Assert.Contains("SaveStage_OK!!", lPlay.Do("press btn_buySP01"));
            Assert.Equal(950, lStage.DecodeValue(lStage.BuyPoint));
            string[] lDigits = { "Stage_BuyNum_03", "Stage_BuyNum_02", "Stage_BuyNum_01" };
            Assert.Equal(new[] { 0, 5, 9 }, lDigits.Select(pN => Play.Part<PackedSprite>(pN).Frame));

            List<string> lOut = lPlay.Do("press btn_buySP01", "answer yes");
            Assert.DoesNotContain("Store: purchase SkillPoint050", lOut);
            Assert.Contains(lOut, pLine => pLine.StartsWith("Dialog: FruitHeroes") && pLine.Contains("999"));
            Assert.Equal(950, lStage.DecodeValue(lStage.BuyPoint));

            lPlay.Do("press btn_return");
            Assert.Equal(6, lPlay.Host.Panel);
        }
    }
}
