/*
 * Checks the game's rules by driving the real scene through the Play helpers and asserting on the
 * board, the star counter and the UI. Play.Start reloads the scene before each board test, while
 * every test shares the one DataManager instance, which is why Play.cs turns off parallel test
 * runs.
 */
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, each through the game's own code.
public class RuleTests
{
    /// <summary>
    /// The shared singleton: a level or star count set in one test stays until another test sets it
    /// again.
    /// </summary>
    private DataManager dm = DataManager.GetInstance();

    [Fact]
    public void LevelTargetsRiseByTheirSteps()
    {
        int[] levels = { 1, 2, 3, 10, 11, 12 };
        // Steps of 2000 and 3000 between levels 1 to 3, then 4000 from level 10 to 11 and 11 to
        // 12.
        int[] targets = { 1000, 3000, 6000, 27000, 31000, 35000 };
        for (int k = 0; k < levels.Length; k++)
        {
            dm.SetCurLevel(levels[k]);
            Assert.Equal(targets[k], dm.curNeedScore);
        }
        // An invalid level is expected to leave curLevel at 12, the last level set.
        dm.SetCurLevel(-1);
        Assert.Equal(12, dm.curLevel);
    }

    [Fact]
    public void LeftoverBonusShrinksToNothingFromTenStars()
    {
        Assert.Equal(2000, dm.GetReward(0));
        Assert.Equal(380, dm.GetReward(9));
        Assert.Equal(0, dm.GetReward(10));
        // A negative leftover count is expected to give no bonus, just as ten or more do.
        Assert.Equal(0, dm.GetReward(-1));
    }

    [Fact]
    public void GroupsJoinOnlyOrthogonalSameColourNeighbours()
    {
        GameManager game = Play.Start();
        // An L of three 2s at the bottom left, a 2 diagonal to it, five 3s up the right column, a
        // pair of 4s at the top left; the rest alternate 0 and 1.
        Play.Recolour(delegate(int i, int j)
        {
            if ((i == 0 && j < 2) || (i == 1 && j == 0) || (i == 1 && j == 2))
            {
                return 2;
            }
            if (j == 9 && i < 5)
            {
                return 3;
            }
            return i == 9 && j < 2 ? 4 : (i + j) % 2;
        });
        Star lone = Play.StarAt(5, 5);
        Star diagonal = Play.StarAt(1, 2);

        Play.Tap(5, 5);
        Assert.Equal(100, Play.Count());
        // A star with no same-colour neighbour is neither removed nor left selected.
        Assert.False(lone.selected);
        Play.Tap(0, 0);
        Assert.Equal(97, Play.Count());
        // Unity's bool test on a destroyed object is false, so this proves the diagonal 2 was kept
        // out of the L.
        Assert.True(diagonal);
        Assert.Null(game.comboImage.sprite);
        Play.Tap(0, 9);
        Assert.Equal(92, Play.Count());
        // Three stars show no combo sprite; five show the first one, still fully transparent at
        // this point.
        Assert.Same(game.comboes[0], game.comboImage.sprite);
        Assert.Equal(0f, game.comboImage.color.a);
    }

    [Fact]
    public void StarsFallIntoHolesAndColumnsCloseToTheLeft()
    {
        GameManager game = Play.Start();
        // A pair of 2s in column 5, a full column of 3s at the left, a pair of 4s at the top right.
        Play.Recolour(delegate(int i, int j)
        {
            if (j == 5 && (i == 3 || i == 4))
            {
                return 2;
            }
            return j == 0 ? 3 : i == 9 && j >= 8 ? 4 : (i + j) % 2;
        });
        Play.Tap(3, 5);
        Play.Tap(0, 0);

        int[,] board = Program.Board();
        for (int j = 0; j < 10; j++)
        {
            int height = 0;
            while (height < 10 && board[height, j] >= 0)
            {
                height++;
            }
            for (int i = height; i < 10; i++)
            {
                Assert.Equal(-1, board[i, j]);
            }
            // Column 5 loses two stars and is left with 8; removing column 0 then shifts it to
            // column 4 and leaves column 9 empty.
            Assert.Equal(j == 9 ? 0 : j == 4 ? 8 : 10, height);
        }
        foreach (Star star in Object.FindObjectsOfType<Star>())
        {
            Assert.Equal(game.getPositionByIndex(star.GetIndexI(), star.GetIndexJ()), star.desPosition);
        }
    }

    [Fact]
    public void ItemsAreRefusedOnAnEndedBoardOrWithTooFewStars()
    {
        GameManager game = Play.Start(100);
        Play.Recolour(delegate(int i, int j) { return (i + j) % 2; });
        // An alternating board has no pair, so the board has ended and neither item may spend
        // stars.
        Program.Do("OnUseBomb");
        Program.Do("OnUseRefresh");
        Assert.Equal(100, dm.Star);
        Assert.False(game.giftPanel.activeSelf);

        game = Play.Start(19);
        Program.Do("OnUseRefresh");
        Assert.True(game.giftPanel.activeSelf);
        Assert.Equal(19, dm.Star);
    }

    [Fact]
    public void OnlyAChangedLanguageRaisesTheEvent()
    {
        GameManager game = Play.Start();
        Program.Do("OnHelpButton");
        // Language 5 is chosen before the event is hooked, so the later switch to 6 is a real
        // change.
        Program.Do("language 5");
        game = Play.Start();
        int raised = 0;
        game.helpPanel.GetComponent<HelpCanvasScript>().onLanguageChange += delegate { raised++; };
        Program.Do("OnHelpButton");
        Assert.Equal(0, raised);
        Program.Do("language 6");
        Assert.Equal(1, raised);
    }
}
