/*
 * Each test starts or loads a game, drives it with Program.Do commands named after the game's
 * handlers and with taps on the 10 by 10 board, and asserts on labels, panels, the star balance
 * and the array from Program.Board. A tap presses the centre of a 48-pixel cell, row 0 at the
 * bottom, so ten columns span the 480-pixel screen width. dm, PlayerPrefs and
 * UnityHelper.paysForTest outlast a test, so the payment test resets paysForTest itself.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using cn.bmob.pay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, through the scene that the example builds and its frame loop.
public class JobTests
{
    private DataManager dm = DataManager.GetInstance();

    [Fact]
    public void StartButtonSlidesTheBannerShowsAnAdAndBuildsTheBoard()
    {
        GameManager game = null;
        // The start runs inside Play.Output so the interstitial ad's console line can be checked;
        // game is set within the delegate.
        string printed = Play.Output(delegate { game = Play.Start(); });

        Assert.Contains("HandleInterstitialOpened event received", printed);
        Assert.False(game.startMenuPanel.activeSelf);
        Assert.Equal(Screen.width, game.midLabels.transform.localPosition.x);
        Assert.Equal(100, Play.Count());
        foreach (Star star in Object.FindObjectsOfType<Star>())
        {
            // InRange is inclusive, so five colours, 0 to 4; each star's destination is the
            // position of its own cell.
            Assert.InRange(star.color, 0, 4);
            Assert.Equal(game.getPositionByIndex(star.GetIndexI(), star.GetIndexJ()), star.desPosition);
        }
        // Labels end in a full-width colon and the number, since the word before it follows the
        // chosen language.
        Assert.EndsWith("：1", game.topLevelLabel.text);
        Assert.EndsWith("：1000", game.topTargetLabel.text);
        Assert.EndsWith("：" + dm.historyHighestScore, game.highestScoreLabel.text);
        Assert.Equal("100", game.starNumlabel.text);

        // A tap while the stars are still coming in leaves no star over a hole.
        Host.LoadScene("Game", GameScene.Build);
        Program.Settle();
        GameScene.game.OnStartButton();
        // Frames run one at a time only until 25 stars exist, so the tap that follows lands while
        // the rest are still arriving.
        while (Play.Count() < 25)
        {
            Play.Frames(1);
        }
        Play.BottomLeftGroup();
        Play.Tap(0, 0);
        Assert.True(Play.NoStarOverAHole());
    }

    [Fact]
    public void TapClearsTheGroupWithBurstsAndScores()
    {
        GameManager game = Play.Start();
        int[,] board = Program.Board();
        int[] cell = Play.Pair(board);
        int n = Play.Group(board, cell[0], cell[1]).Count;
        // Expected score for clearing n stars: (10 + (n - 2) * 5) * n, so 2 give 20, 3 give 45 and
        // 5 give 125.
        int score = (10 + (n - 2) * 5) * n;

        // Column to x and row to y at each cell's centre: row 2, column 5 presses at (264, 120).
        Host.Press(cell[1] * 48 + 24, cell[0] * 48 + 24);
        // A single frame, so the burst particles are seen before Settle lets them run out.
        Host.RunFrame(Program.FrameSeconds);
        Assert.NotEmpty(Object.FindObjectsOfType<AutoDestroyParticle>());
        Program.Settle();

        Assert.Empty(Object.FindObjectsOfType<AutoDestroyParticle>());
        Assert.Equal(100 - n, Play.Count());
        Assert.Equal(score.ToString(), game.currentScoreLabel.text);
        Assert.Contains("X" + n + " ", game.deleteTipsLabel.text);
        Assert.EndsWith("+" + score, game.deleteTipsLabel.text);
        Assert.Equal(0f, game.deleteTipsLabel.color.a);
    }

    [Fact]
    public void TwoTapModeSelectsMovesTheSelectionThenClears()
    {
        Play.Start();
        Program.Do("toggle");
        int[,] board = Program.Board();
        int[] first = Play.Pair(board);
        List<int[]> firstGroup = Play.Group(board, first[0], first[1]);
        // Blanking the first group's cells with -1, the value for an empty cell, makes Pair find a
        // second pair outside that group.
        foreach (int[] cell in firstGroup)
        {
            board[cell[0], cell[1]] = -1;
        }
        int[] second = Play.Pair(board);

        Play.Tap(first[0], first[1]);
        Assert.Equal(100, Play.Count());
        // Scale 1.1 marks the selection: the first tap only selects, a tap elsewhere moves it, and
        // a second tap on the selected group clears that group.
        Assert.Equal(1.1f, Play.StarAt(first[0], first[1]).transform.localScale.x);
        Play.Tap(second[0], second[1]);
        Assert.Equal(1f, Play.StarAt(first[0], first[1]).transform.localScale.x);
        Assert.Equal(1.1f, Play.StarAt(second[0], second[1]).transform.localScale.x);
        Play.Tap(first[0], first[1]);
        Assert.Equal(1.1f, Play.StarAt(first[0], first[1]).transform.localScale.x);
        Play.Tap(first[0], first[1]);
        Assert.Equal(100 - firstGroup.Count, Play.Count());

        // A refresh drops the selection, and the next tap selects anew.
        int[] third = Play.Pair(Program.Board());
        Play.Tap(third[0], third[1]);
        Program.Do("OnUseRefresh");
        Play.Tap(third[0], third[1]);
        Assert.Equal(1.1f, Play.StarAt(third[0], third[1]).transform.localScale.x);
    }

    [Fact]
    public void PlayedOutPassedBoardShowsLeftoversAndGoesToTheNextLevel()
    {
        GameManager game = Play.Start();
        PlayerPrefs.SetInt("highestScore", 0);
        // 1000 is level 1's target, so the level counts as passed however the board plays out.
        dm.curScore = 1000;
        int left = 0;
        int score = 0;
        // Each pass clears one group and notes the stars left and the score after it, so when
        // curLevel changes both hold the last tap's values.
        while (dm.curLevel == 1)
        {
            int[,] board = Program.Board();
            int[] cell = Play.Pair(board);
            Assert.NotNull(cell);
            int n = Play.Group(board, cell[0], cell[1]).Count;
            left = Play.Count() - n;
            score = dm.curScore + (10 + (n - 2) * 5) * n;
            Play.Tap(cell[0], cell[1]);
        }

        Assert.EndsWith("  " + left, game.endLeaveNumLabel.text);
        // Final score: the last clear's score plus GetReward of the stars left over.
        Assert.Equal(score + dm.GetReward(left), dm.curScore);
        Assert.Equal(dm.curScore.ToString(), game.currentScoreLabel.text);
        Assert.EndsWith("：2", game.topLevelLabel.text);
        Assert.EndsWith("：3000", game.topTargetLabel.text);
        Assert.EndsWith("：" + dm.curScore, game.highestScoreLabel.text);
        Assert.Equal(dm.curScore, PlayerPrefs.GetInt("highestScore", 0));
        Assert.Equal(100, Play.Count());
    }

    [Fact]
    public void ReviveCostsStarsOrGivingUpGoesBackToTheMenu()
    {
        // The argument to Play.Start is the starting star balance, as the checks on dm.Star show:
        // 10 is too few to revive.
        GameManager game = Play.Start(10);
        Play.EndBoard();
        Assert.True(game.relivePanel.activeSelf);
        Assert.False(game.mainUi.activeSelf);

        Program.Do("OnReviveJiXuTongGuan");
        Assert.True(game.giftPanel.activeSelf);
        Assert.Equal(10, dm.Star);
        // With 30 the revive costs 20, leaving 10, and level 2 starts with a full board.
        dm.Star = 30;
        Program.Do("OnReviveJiXuTongGuan");
        Assert.Equal(10, dm.Star);
        Assert.False(game.relivePanel.activeSelf);
        Assert.EndsWith("：2", game.topLevelLabel.text);
        Assert.Equal(100, Play.Count());

        Play.EndBoard();
        // Giving up reloads the scene, so GameScene.game is a new GameManager showing the start
        // menu.
        Program.Do("OnReviveClose");
        Assert.NotSame(game, GameScene.game);
        Assert.True(GameScene.game.startMenuPanel.activeSelf);

        game = GameScene.game;
        Program.Do("OnStartButton");
        Program.Do("Restart");
        Assert.True(game.startMenuPanel.activeSelf);
        Assert.False(game.mainUi.activeSelf);
        Assert.EndsWith("：1", game.topLevelLabel.text);
    }

    [Fact]
    public void WatchedVideoRevivesToTheNextLevel()
    {
        GameManager game = Play.Start(0);
        Play.EndBoard();
        // Advertisement.Show reports Finished to any callback it is given; here both arguments
        // move the game on a level and leave the balance at 0.
        Program.Do("ShowRewardedVideoAds true");
        Assert.False(game.relivePanel.activeSelf);
        Assert.EndsWith("：2", game.topLevelLabel.text);

        Play.EndBoard();
        Program.Do("ShowRewardedVideoAds false");
        Assert.True(game.mainUi.activeSelf);
        Assert.EndsWith("：3", game.topLevelLabel.text);
        Assert.Equal(0, dm.Star);

        Play.EndBoard();
        Program.Do("ShowRewardedVideoAds true");
        Assert.EndsWith("：4", game.topLevelLabel.text);
    }

    [Fact]
    public void BombClearsTheBlockAroundTheNextTapForOneCharge()
    {
        GameManager game = Play.Start(50);
        Program.Do("OnUseBomb");
        Program.Do("OnUseBomb");
        // Two calls charge only once: 50 less 20 is 30.
        Assert.Equal(30, dm.Star);
        Play.Tap(4, 4);
        // 9 stars go, a 3 by 3 block around the tapped cell.
        Assert.Equal(91, Play.Count());

        int[,] board = Program.Board();
        int[] cell = Play.Pair(board);
        Play.Tap(cell[0], cell[1]);
        // The next tap clears only its own group, so the bomb lasted one tap.
        Assert.Equal(91 - Play.Group(board, cell[0], cell[1]).Count, Play.Count());

        dm.Star = 10;
        Program.Do("OnUseBomb");
        // With 10 stars the bomb is refused, the gift panel opens and nothing is charged.
        Assert.True(game.giftPanel.activeSelf);
        Assert.Equal(10, dm.Star);
    }

    [Fact]
    public void RefreshRenewsTheStarsAndKeepsEmptyCellsEmpty()
    {
        Play.Start(70);
        int[] cell = Play.Pair(Program.Board());
        Play.Tap(cell[0], cell[1]);
        int[,] before = Program.Board();
        Star[] old = Object.FindObjectsOfType<Star>();

        Program.Do("OnUseRefresh");
        Assert.Equal(50, dm.Star);
        int[,] after = Program.Board();
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                // Compares emptiness only: empty cells stay empty and filled ones stay filled,
                // whatever their colour.
                Assert.Equal(before[i, j] < 0, after[i, j] < 0);
            }
        }
        // Every star object from before now compares equal to null, so the whole set was replaced.
        Assert.All(old, delegate(Star star) { Assert.True(star == null); });

        // Neither a tap while the new stars come in nor a refresh while a group clears leaves a
        // star over a hole; that refresh is refused and costs nothing.
        GameScene.game.OnUseRefresh();
        Play.Frames(20);
        Play.BottomLeftGroup();
        Play.Tap(0, 0);
        Assert.True(Play.NoStarOverAHole());
        Play.BottomLeftGroup();
        // (24, 24) is the centre of cell (0, 0); one frame starts its group clearing before the
        // refresh comes.
        Host.Press(24, 24);
        Play.Frames(1);
        Program.Do("OnUseRefresh");
        Assert.True(Play.NoStarOverAHole());
        // 70 less two refreshes of 20; the refused third took nothing.
        Assert.Equal(30, dm.Star);
    }

    [Fact]
    public void BuyingStarsFailsUnpaidAndAddsTheProductsStarsWhenPaid()
    {
        GameManager game = Play.Start(0);
        Text message = game.GetComponent<listener>().messageText;
        Program.Do("OnShopButton");
        Program.Do("OnClickBuyStar com.lanvitix.mcxxl.50star");
        Assert.Contains("Pay Fail", message.text);
        Assert.Equal(0, dm.Star);

        // Paid mode is static, so the finally block turns it off for the other tests even if an
        // assert fails.
        UnityHelper.paysForTest = true;
        try
        {
            Program.Do("OnClickBuyStar com.lanvitix.mcxxl.50star");
            Assert.Contains("query Pay Succeed", message.text);
            Assert.Equal("50", game.starNumlabel.text);
            Program.Do("OnGiftButton");
            Program.Do("OnClickBuyStar com.lanvitix.mcxxl.200star");
            // 50 from the first purchase plus 200 from the second; a purchase from the gift panel
            // also closes it.
            Assert.Equal(250, dm.Star);
            Assert.False(game.giftPanel.activeSelf);
        }
        finally
        {
            UnityHelper.paysForTest = false;
        }
    }

    [Fact]
    public void PickingALanguageRelabelsTheGame()
    {
        GameManager game = Play.Start();
        Program.Do("OnHelpButton");
        Dropdown dropdown = game.helpPanel.GetComponent<HelpCanvasScript>().languageDropDown;
        // Nine languages are offered; the asserts show that 1 gives English labels and 4 German
        // ones.
        Assert.Equal(9, dropdown.options.Count);

        Program.Do("language 1");
        Assert.Equal("Level：1", game.topLevelLabel.text);
        Assert.Equal("Target：1000", game.midTargetLabel.text);
        Program.Do("language 4");
        Assert.Equal("Stufe：1", game.midLevelLabel.text);
        Assert.Equal("Ziel：1000", game.topTargetLabel.text);
        Assert.StartsWith("Rekord：", game.highestScoreLabel.text);

        game = Play.Start();
        Program.Do("OnHelpButton");
        dropdown = game.helpPanel.GetComponent<HelpCanvasScript>().languageDropDown;
        Assert.Equal("Deutsch", dropdown.options[dropdown.value].text);
    }

    [Fact]
    public void PanelsOpenAndCloseAndExitLeadsToTheMenu()
    {
        GameManager game = Play.Start();
        Program.Do("OnShopButton");
        Assert.True(game.shopPanel.activeSelf);
        Program.Do("OnShopPanelClose");
        Program.Do("OnClickStarInfoBtn");
        Assert.True(game.shopPanel.activeSelf);
        Program.Do("OnPauseButtonClicked");
        Assert.True(game.helpPanel.activeSelf);
        Program.Do("OnHelpPanelClose");
        Assert.False(game.helpPanel.activeSelf);
        Program.Do("OnGiftButton");
        Assert.True(game.giftPanel.activeSelf);
        Program.Do("OnGiftPanelClose");
        Assert.False(game.giftPanel.activeSelf);

        // Leaving a game reloads the scene with a new GameManager; leaving from the help panel on
        // the menu only closes the panel and keeps the same one.
        Program.Do("OnExitToMenu");
        Assert.NotSame(game, GameScene.game);
        game = GameScene.game;
        Assert.True(game.startMenuPanel.activeSelf);
        Program.Do("OnHelpButton");
        Program.Do("OnExitToMenu");
        Assert.False(game.helpPanel.activeSelf);
        Assert.Same(game, GameScene.game);
    }

    [Fact]
    public void SoundButtonStopsAndRestartsTheMusic()
    {
        Play.Start();
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Program.Do("OnSoundButtonClicked");
        Assert.False(music.isPlaying);
        Program.Do("OnSoundButtonClicked");
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void StarBalanceIsKeptBetweenRuns()
    {
        // A fresh temporary folder is the child's working directory, so its preferences file
        // starts empty and is shared by both runs.
        string folder = Directory.CreateTempSubdirectory().FullName;
        // The output is split at the echo of the bomb command: 50 stars before it, 30 after; the
        // second run, with no bomb, starts at 30.
        string[] first = Run(folder, "OnStartButton\nOnUseBomb\n").Split("> OnUseBomb");
        Assert.Contains("starNumlabel: 50", first[0]);
        Assert.Contains("starNumlabel: 30", first[1]);
        Assert.Contains("starNumlabel: 30", Run(folder, "OnStartButton\n"));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void PaymentDemoPageSendsBothPaymentsToUnityObj()
    {
        Host.LoadScene("Pay", GameScene.BuildPay);
        // Taps at x 150 and 350, y 680: each payment button prints its type, and its OnPay_Fail
        // answer finds no receiver on unityObj.
        string printed = Play.Output(delegate { Program.Do("tap 150 680"); Program.Do("tap 350 680"); });
        Assert.Equal("zhifubao\nSendMessage OnPay_Fail has no receiver on unityObj\nweixin\nSendMessage OnPay_Fail has no receiver on unityObj\n", printed);
    }

    private static string Run(string folder, string input)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location);
        start.WorkingDirectory = folder;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        Process process = Process.Start(start);
        process.StandardInput.Write(input);
        // Closing input lets the program see the end of its commands; output is read to the end
        // before WaitForExit so a full pipe cannot stall the child.
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }
}
