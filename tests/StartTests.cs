using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The jobs that work from the start command; each plays its game in its own process.</summary>
public class StartTests
{
    static double Number(string value) { return double.Parse(value, CultureInfo.InvariantCulture); }

    /// <summary>The y of a printed position "(x, y, z)".</summary>
    static double Y(string position) { return Number(position.Trim('(', ')').Split(',')[1]); }

    [Fact]
    public void LaunchCountsUpToFullAndOpensTheGame()
    {
        using (var play = new PlayRunner())
        {
            var output = play.Run(string.Concat(Enumerable.Repeat("wait 0.0167\nshow\n", 300)) + "get CreateBox.StageNumber", "loading");
            var percents = Regex.Matches(output, @"^LoadingScene/txt: .*\.\.\.(\d+)%$", RegexOptions.Multiline)
                .Select(m => int.Parse(m.Groups[1].Value)).ToList();
            Assert.True(percents.Count > 100, output);
            Assert.True(percents[0] < 5, "starts at " + percents[0]);
            Assert.Equal(percents.OrderBy(p => p), percents);
            Assert.Equal(100, percents.Last());
            Assert.Equal("0", play.Got("CreateBox.StageNumber"));
        }
    }

    [Fact]
    public void TapsDigBlocksDropCoinsAndClearStages()
    {
        using (var play = new PlayRunner())
        {
            play.Run("wait 4\ntap 1\nshow\ntap 60\nwait 8\nget CreateBox.StageNumber\nget ScoreManager.Coin\nget ScrollBackground.position\nshow\n" +
                "get Coin(Clone).activeSelf\nget Coin1(Clone).activeSelf");
            // The first tap's damage comes off the first block's 10 HP.
            var first = play.Stdout.Substring(0, play.Stdout.IndexOf("CreateBox.StageNumber"));
            var damage = Regex.Match(first, @"Canvas/DamageText\(Clone\): (\d+)");
            var hp = Regex.Match(first, @"HpGauge/txtHp: (\d+)");
            Assert.True(damage.Success && hp.Success, first);
            Assert.Equal(10, Number(damage.Groups[1].Value) + Number(hp.Groups[1].Value));
            Assert.True(Number(play.Got("CreateBox.StageNumber")) >= 1, play.Stdout);
            double coin = Number(play.Got("ScoreManager.Coin"));
            Assert.True(coin > 0, play.Stdout);
            Assert.Equal(coin.ToString(CultureInfo.InvariantCulture), play.Shown("ScoreManager/txtCoin"));
            Assert.True(Y(play.Got("ScrollBackground.position")) > 1, play.Stdout);
            // Every drop has landed on a block and been collected, the outer columns' too (the walls beside the grid stop them).
            Assert.Equal("False", play.Got("Coin(Clone).activeSelf"));
            Assert.Equal("False", play.Got("Coin1(Clone).activeSelf"));
        }
        // Stage 9 is a boss: a save at stage 8 with a strong hero digs through it.
        using (var play = new PlayRunner())
        {
            play.WritePrefs(new Dictionary<string, object> { { "deep", 8 }, { "LvMember1", "30" }, { "Tutorial1", 1 } });
            play.Run("wait 2\nget BlockBoss.IsActive\nget BlockBoss.GetStageBlock\ntap 60\nget CreateBox.StageNumber");
            Assert.Equal("True", play.Got("BlockBoss.IsActive"));
            Assert.Equal("9", play.Got("BlockBoss.GetStageBlock"));
            Assert.True(Number(play.Got("CreateBox.StageNumber")) >= 10, play.Stdout);
        }
        // A device whose locale writes decimals with a comma reads the stage table alike: stage 3's first block has
        // floor(10 × 1.16³) = 15 HP.
        using (var play = new PlayRunner())
        {
            play.Env["LC_ALL"] = "de_DE.UTF-8";
            play.WritePrefs(new Dictionary<string, object> { { "deep", 3 }, { "Tutorial1", 1 } });
            play.Run("wait 2\ntap 1\nshow");
            var damage = Regex.Match(play.Stdout, @"Canvas/DamageText\(Clone\): (\d+)\n");
            var hp = Regex.Match(play.Stdout, @"HpGauge/txtHp: (\d+)\n");
            Assert.True(damage.Success && hp.Success, play.Stdout);
            Assert.Equal(15, Number(damage.Groups[1].Value) + Number(hp.Groups[1].Value));
        }
    }

    [Fact]
    public void QuitAndStartAgainContinuesTheGame()
    {
        using (var play = new PlayRunner())
        {
            string[] values = { "ScoreManager.Coin", "CreateBox.StageNumber", "Hero.position" };
            string gets = string.Concat(values.Select(v => "get " + v + "\n"));
            play.Run("wait 4\ntap 60\nwait 8\n" + gets);
            var before = values.Select(play.Got).ToList();
            var saved = play.ReadPrefs();
            Assert.True(Number(before[1]) >= 1, play.Stdout);

            play.Run("wait 2\n" + gets + "tap 30\nwait 3");
            Assert.Equal(before, values.Select(play.Got).ToList());

            // The grid came back: digging on saves it again with every block as it was, less the ones just dug
            // (shifted up by a row for each row finished).
            var prefs = play.ReadPrefs();
            var oldGrid = saved["stage"].GetString().TrimEnd(',').Split(',');
            var newGrid = prefs["stage"].GetString().TrimEnd(',').Split(',');
            int shift = (prefs["deep"].GetInt32() - saved["deep"].GetInt32()) * 5;
            Assert.Equal(oldGrid.Length, newGrid.Length);
            for (int i = 0; i + shift < oldGrid.Length; i++)
                Assert.True(newGrid[i] == oldGrid[i + shift] || newGrid[i] == "-1", i + ": " + oldGrid[i + shift] + " -> " + newGrid[i]);
            Assert.True(shift > 0 || newGrid.Count(t => t == "-1") > oldGrid.Count(t => t == "-1"), "no block dug after the restart");
        }
    }
}
