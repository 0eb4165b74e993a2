using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays through the start as a player would: the host on a prefs file, fed commands, with what it prints.
/// </summary>
public static class Play
{
    public const string ToMainMenu = "wait 1|press PopUpCenterButtonOkMainMenu|wait 1.5";
    public const string ToMap = ToMainMenu + "|press ButtonMenuStart|wait 3";

    // On the map the camera stands on the level to play, so its tap is the middle of the screen
    public const string MainMenuToLevel = "press ButtonMenuStart|wait 3|tap 540 960|wait 4";
    public const string ToLevel = ToMainMenu + "|" + MainMenuToLevel;

    // Closes a level's start message
    public const string Ok = "press ButtonPopUpBottomGameOk|wait 1";

    /// <summary>
    /// A prefs file of a player who has unlocked and last played the given level, plus any extra
    /// "type key value" lines.
    /// </summary>
    public static string Returning(int Level, params string[] Extra)
    {
        string Path = System.IO.Path.GetTempFileName();
        string Text = "i\tLanguageIndex\t0\ni\tDifficulty\t0\ns\tPlayer Name\tAnna\ni\tPlayer ID\t5\n";
        foreach (string Difficulty in new string[] { "Easy", "Hard" })
        {
            Text += "i\tEnableNewLevel" + Difficulty + "\t0\ni\tLastLevelUnlocked" + Difficulty + "\t" + Level +
                "\ni\tLastLevelPlayed" + Difficulty + "\t" + Level + "\ni\tSelectedLevel" + Difficulty + "\t" + Level + "\n";
        }
        // Later lines win, so an extra line can replace a seed; the key may hold spaces
        foreach (string Line in new string[] { "f Version ID 1.2" }.Concat(Extra))
        {
            int First = Line.IndexOf(' ');
            int Last = Line.LastIndexOf(' ');
            Text += Line.Substring(0, First) + "\t" + Line.Substring(First + 1, Last - First - 1) + "\t" + Line.Substring(Last + 1) + "\n";
        }
        File.WriteAllText(Path, Text);
        return Path;
    }

    public static string Empty()
    {
        string Path = System.IO.Path.GetTempFileName();
        File.Delete(Path);
        return Path;
    }

    /// <summary>
    /// Starts the host and runs the commands, split by '|'; returns all that it printed.
    /// </summary>
    public static string Start(string Prefs, string Commands, string Device = "Phone")
    {
        Host.Start(Prefs, Device);
        return Run(Commands);
    }

    public static string Run(string Commands)
    {
        TextWriter Old = Console.Out;
        StringWriter Out = new StringWriter();
        Console.SetOut(Out);
        try
        {
            foreach (string Line in Commands.Split('|'))
                Host.Command(Line);
        }
        finally
        {
            Console.SetOut(Old);
        }
        return Out.ToString();
    }

    /// <summary>
    /// The line that show prints for the named object.
    /// </summary>
    public static string Show(string Name)
    {
        return Host.Show(Name).Split('\n')[0];
    }

    /// <summary>
    /// The world position that show prints for the named object.
    /// </summary>
    public static float[] Position(string Name)
    {
        string[] Parts = Show(Name).Split('(', ')')[1].Split(',');
        return new float[] { float.Parse(Parts[0], CultureInfo.InvariantCulture), float.Parse(Parts[1], CultureInfo.InvariantCulture) };
    }

    public static float Y(string Name)
    {
        return Position(Name)[1];
    }

    /// <summary>
    /// The lines that show prints for the level's foreground tiles.
    /// </summary>
    public static string Tiles()
    {
        return string.Join("\n", Host.Show("Grp_Level").Split('\n').Where(Line => Line.StartsWith("  FG_")));
    }

    /// <summary>
    /// The screen pixel of a level's cell, with the camera centred on a level of that size at its zoom.
    /// </summary>
    public static string Cell(int Level, float X, float Y)
    {
        string[] Data = LevelFile(Level);
        int Columns = int.Parse(Data[0]);
        int Rows = int.Parse(Data[1]);
        float Size = int.Parse(Data[4]) / 10f;
        float Pixels = Screen.height / (2f * Size);
        float PixelX = Screen.width / 2f + (X - (Columns - 1) / 2f) * Pixels;
        float PixelY = Screen.height / 2f + (Y - (Rows - 1) / 2f) * Pixels;
        return PixelX.ToString("0", CultureInfo.InvariantCulture) + " " + PixelY.ToString("0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A drag of the cell by whole cells along x or y.
    /// </summary>
    public static string Drag(int Level, float X, float Y, float CellsX, float CellsY)
    {
        return "drag " + Cell(Level, X, Y) + " " + Cell(Level, X + CellsX, Y + CellsY) + "|wait 0.3";
    }

    public static string[] LevelFile(int Level)
    {
        return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Level" + Level + ".txt"));
    }

    public static string Pref(string Prefs, string Key)
    {
        foreach (string Line in File.ReadAllLines(Prefs))
        {
            string[] Parts = Line.Split('\t');
            if (Parts[1] == Key)
                return Parts[2];
        }
        return null;
    }
}
