// The start: does the host's part, as the Unity player would, and no more. Builds the game scene (or,
// with the argument "pay", the payment demo page), runs the frame loop, turns each typed command into
// a tap or a button press, and prints what the screen shows.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const float FrameSeconds = 1f / 30f;
    private const float SettleSeconds = 120f;

    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "pay")
        {
            Host.LoadScene("Pay", GameScene.BuildPay);
        }
        else
        {
            Host.LoadScene("Game", GameScene.Build);
        }
        Settle();
        Console.Write(ScreenText());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                Do(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
            Console.Write(ScreenText());
        }
    }

    // tap X Y, toggle, language N, wait S, or the name of a UI button's method and its argument.
    public static void Do(string command)
    {
        string[] words = command.Trim().Split(' ');
        string rest = words.Length > 1 ? command.Trim().Substring(words[0].Length + 1) : null;
        if (words[0] == "tap")
        {
            Host.Press(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
        }
        else if (words[0] == "toggle")
        {
            GameScene.clickModeToggle.isOn = !GameScene.clickModeToggle.isOn;
        }
        else if (words[0] == "language")
        {
            GameScene.game.helpPanel.GetComponent<HelpCanvasScript>().languageDropDown.value = int.Parse(words[1]);
        }
        else if (words[0] == "wait")
        {
            for (float t = 0f; t < float.Parse(words[1], CultureInfo.InvariantCulture); t += FrameSeconds)
            {
                Host.RunFrame(FrameSeconds);
            }
        }
        else if (!Press(words[0], rest))
        {
            Console.WriteLine("unknown command: " + command);
        }
        Settle();
    }

    // Runs frames until nothing is under way any more.
    public static void Settle()
    {
        float t = 0f;
        do
        {
            Host.RunFrame(FrameSeconds);
            t += FrameSeconds;
        }
        while (Host.Busy && t < SettleSeconds);
    }

    // The board by cell, [row, column], row 0 at the bottom; -1 where no star stands.
    public static int[,] Board()
    {
        int[,] board = new int[10, 10];
        for (int i = 0; i < 100; i++)
        {
            board[i / 10, i % 10] = -1;
        }
        foreach (Star star in UnityEngine.Object.FindObjectsOfType<Star>())
        {
            board[star.GetIndexI(), star.GetIndexJ()] = star.color;
        }
        return board;
    }

    public static string ScreenText()
    {
        StringBuilder screen = new StringBuilder();
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas)
        {
            screen.Append("panels:");
            for (int i = 0; i < canvas.transform.childCount; i++)
            {
                GameObject panel = canvas.transform.GetChild(i).gameObject;
                screen.Append(panel.activeSelf ? " " + panel.name : "");
            }
            screen.AppendLine();
        }
        foreach (Text label in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            screen.AppendLine(label.name + ": " + label.text);
        }
        foreach (Dropdown dropdown in UnityEngine.Object.FindObjectsOfType<Dropdown>())
        {
            screen.AppendLine(dropdown.name + ": " + (dropdown.options.Count > 0 ? dropdown.options[dropdown.value].text : ""));
        }
        int[,] board = Board();
        if (UnityEngine.Object.FindObjectsOfType<Star>().Length > 0)
        {
            for (int i = 9; i >= 0; i--)
            {
                for (int j = 0; j < 10; j++)
                {
                    screen.Append(board[i, j] < 0 ? "." : board[i, j].ToString());
                }
                screen.AppendLine();
            }
        }
        return screen.ToString();
    }

    // A UI button: the public method of that name on the scene's components.
    private static bool Press(string name, string argument)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (method != null)
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = new object[parameters.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = argument == null ? parameters[i].DefaultValue : Convert.ChangeType(argument, parameters[i].ParameterType, CultureInfo.InvariantCulture);
                }
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
                return true;
            }
        }
        return false;
    }
}
