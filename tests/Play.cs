using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's scene as a player would, and reads the board by the stars' colours and cells.
public static class Play
{
    public static GameManager Start(int stars = 100)
    {
        Host.LoadScene("Game", GameScene.Build);
        Program.Settle();
        DataManager.GetInstance().Star = stars;
        Program.Do("OnStartButton");
        return GameScene.game;
    }

    public static void Tap(int i, int j)
    {
        Program.Do("tap " + (j * 48 + 24) + " " + (i * 48 + 24));
    }

    public static Star StarAt(int i, int j)
    {
        foreach (Star star in UnityEngine.Object.FindObjectsOfType<Star>())
        {
            if (star.GetIndexI() == i && star.GetIndexJ() == j)
            {
                return star;
            }
        }
        return null;
    }

    public static int Count()
    {
        return UnityEngine.Object.FindObjectsOfType<Star>().Length;
    }

    // The same-colour group around a cell, by orthogonal steps.
    public static List<int[]> Group(int[,] board, int i, int j)
    {
        List<int[]> group = new List<int[]>();
        bool[,] seen = new bool[10, 10];
        Queue<int[]> queue = new Queue<int[]>();
        queue.Enqueue(new int[] { i, j });
        seen[i, j] = true;
        while (queue.Count > 0)
        {
            int[] cell = queue.Dequeue();
            group.Add(cell);
            foreach (int[] step in new int[][] { new int[] { 1, 0 }, new int[] { -1, 0 }, new int[] { 0, 1 }, new int[] { 0, -1 } })
            {
                int a = cell[0] + step[0];
                int b = cell[1] + step[1];
                if (a >= 0 && a < 10 && b >= 0 && b < 10 && !seen[a, b] && board[a, b] == board[i, j])
                {
                    seen[a, b] = true;
                    queue.Enqueue(new int[] { a, b });
                }
            }
        }
        return group;
    }

    // A cell of a group of two or more, or null when the board has no pair left.
    public static int[] Pair(int[,] board)
    {
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                if (board[i, j] >= 0 && Group(board, i, j).Count > 1)
                {
                    return new int[] { i, j };
                }
            }
        }
        return null;
    }

    // Gives the stars on the board chosen colours.
    public static void Recolour(Func<int, int, int> colour)
    {
        foreach (Star star in UnityEngine.Object.FindObjectsOfType<Star>())
        {
            star.color = colour(star.GetIndexI(), star.GetIndexJ());
        }
    }

    // Leaves a board with one pair at the top right, taps it, and so ends the board with 98 left over.
    public static void EndBoard()
    {
        Recolour(delegate(int i, int j) { return i == 9 && j >= 8 ? 2 : (i + j) % 2; });
        Tap(9, 9);
    }

    // Runs frames without waiting for what is under way to end.
    public static void Frames(int count)
    {
        for (int f = 0; f < count; f++)
        {
            Host.RunFrame(Program.FrameSeconds);
        }
    }

    // Whether every star stands on the bottom row or on another star.
    public static bool NoStarOverAHole()
    {
        int[,] board = Program.Board();
        for (int i = 1; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                if (board[i, j] >= 0 && board[i - 1, j] < 0)
                {
                    return false;
                }
            }
        }
        return true;
    }

    // Colours three in a row at the bottom left, and no other group, among the stars now on the board.
    public static void BottomLeftGroup()
    {
        Recolour(delegate(int i, int j) { return i == 0 && j < 3 ? 4 : (i + j) % 2; });
    }

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
