// The gameplay scene as built loads, and LvlController lays every zone's rows, checkpoints and coins.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Loads scene 1 for each level and checks the rows, checkpoint lines, coins and start position
/// that LvlController builds. Tags gives the tags allowed in each zone. Checkpoint lines must sit
/// half a row before their rows. Every coin must stand on a free cell of the 9-column map, whose
/// index is x + 4 + z * 9.
/// </summary>
public class LevelBuildTests
{
    static string[] Tags(int row)
    {
        // Zone bounds are rows below 110, 110 to 209, 210 to 309, 310 to 410 and beyond; row 250,
        // for example, must be tagged water3 or water2.
        return row < 110 ? new[] { "floor", "water" } : row < 210 ? new[] { "floor", "road" }
            : row < 310 ? new[] { "water3", "water2" } : row <= 410 ? new[] { "floor", "road", "water2" } : new[] { "floor" };
    }

    [Theory]
    [InlineData(0, 5f)]
    [InlineData(1, 113f)]
    [InlineData(2, 220f)]
    [InlineData(3, 315f)]
    public void GameplayBuildsTheRun(int level, float startZ)
    {
        Assert.Equal("", TestScenes.Load(1, ("currentLvl", level)));
        LvlController lvl = GameObject.Find("LvlController").GetComponent<LvlController>();
        for (int i = 0; i < 440; i++)
        {
            Assert.True(lvl.lines[i] != null, "row " + i);
            Assert.Contains(lvl.lines[i].tag, Tags(i));
        }
        // The fifth and sixth checkpoint rows are read from checkPointsFreeHallIDs, so they vary
        // between builds; the first four must be floor rows and those two water3 rows.
        int[] checkRows = { 50, 81, 150, 180, lvl.checkPointsFreeHallIDs[4], lvl.checkPointsFreeHallIDs[5], 359 };
        Assert.All(checkRows.Take(4), r => Assert.Equal("floor", lvl.lines[r].tag));
        Assert.All(checkRows.Skip(4).Take(2), r => Assert.Equal("water3", lvl.lines[r].tag));
        List<GameObject> live = Engine.Live().ToList();
        float[] lineZ = live.Where(g => g.GetComponent<CheckPointLineCollorer>() != null).Select(g => g.transform.position.z).OrderBy(z => z).ToArray();
        // Row 50 gives a line at z 49.5; the sorted lists must match exactly, so no extra
        // checkpoint line may exist.
        Assert.Equal(checkRows.Select(r => r - 0.5f).OrderBy(z => z), lineZ);

        List<Vector3> coins = live.Where(g => g.GetComponent<coinCollect>() != null).Select(g => g.transform.position).ToList();
        Assert.NotEmpty(coins);
        Assert.All(coins, c => Assert.True(lvl.map[Mathf.RoundToInt(c.x) + 4 + Mathf.RoundToInt(c.z) * 9], "coin on a wall at " + c.x + "," + c.z));
        // Coins below z 110 must exist on level 0 and must be absent on every other level.
        Assert.Equal(level == 0, coins.Any(c => c.z < 110f));
        Assert.All(live.Where(g => g.name == "island(Clone)"), g => Assert.True(Mathf.Abs(g.transform.position.x) < 4f, "a river's 2x2 island off the grid at " + g.transform.position));

        Assert.Equal(startZ, GameObject.Find("Player").transform.position.z);
    }
}
