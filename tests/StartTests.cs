/*
 * Plays a fresh start in timed steps, checks that the stage table then comes from bundled data
 * without any save file being written, then writes an unreadable save into the same data folder
 * and checks that a second run falls back to the bundled table and can start a stage.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void FreshStartGoesFromLogoThroughLoadingToTheMainMenuWithTheBundledTable()
    {
        using (Play lPlay = new Play())
        {
            lPlay.Do("wait 1");
            Assert.Equal(-1, lPlay.Host.Panel);
            Assert.NotNull(Play.Active("Loading"));

            // This is six seconds in all; by then the Loading object is gone and the main menu
            // music loops.
            lPlay.Do("wait 5");
            Assert.Equal(0, lPlay.Host.Panel);
            Assert.Null(Play.Active("Loading"));
            Assert.Contains("Music plays MainMenu (loop)", lPlay.Log);

            GameStage lStage = GameInfo.Instance().Stage;
            Assert.Equal(GameData.SEASON_NUMBER * GameData.STAGE_NUMBER, lStage.StageDataAy.Length);
            Assert.True(lStage.StageDataAy[0].IsOpen);
            for (int i = 1; i < lStage.StageDataAy.Length; i++) { Assert.False(lStage.StageDataAy[i].IsOpen); }
            Assert.Equal(3, lStage.DataValue);
            // BuyPoint is held encoded, so it is compared only through DecodeValue.
            Assert.Equal(0, lStage.DecodeValue(lStage.BuyPoint));
            Assert.False(File.Exists(Path.Combine(lPlay.Data, "StageInfo")));

            // A save that cannot be read gives way to the bundled table, and a stage can be played.
            Directory.CreateDirectory(lPlay.Data);
            File.WriteAllText(Path.Combine(lPlay.Data, "StageInfo"), "<GameStage><StageDataAy>");
            // Passing pData makes the second run read the broken StageInfo written just above.
            using (Play lAgain = new Play(pData: lPlay.Data))
            {
                lAgain.StartStage(0, 0);
                Assert.Equal(8, lAgain.Host.Panel);
                GameStage lBundled = GameInfo.Instance().Stage;
                Assert.Equal(GameData.SEASON_NUMBER * GameData.STAGE_NUMBER, lBundled.StageDataAy.Length);
                // GetGameBuyPoints returns the encoded form, hence the comparison with
                // EncodeValue(0).
                Assert.Equal(lBundled.EncodeValue(0), GameInfo.Instance().GetGameBuyPoints());
            }
        }
    }
}
