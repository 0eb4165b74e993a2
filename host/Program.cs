using System;

/// <summary>
/// The start: dotnet run --project host [--prefs FILE] [--device MODEL], then one command a line.
/// </summary>
public static class Program
{
    public static void Main(string[] Args)
    {
        string PrefsPath = "playerprefs.txt";
        string DeviceModel = "Phone";
        for (int i = 0; i + 1 < Args.Length; i += 2)
        {
            if (Args[i] == "--prefs")
                PrefsPath = Args[i + 1];
            if (Args[i] == "--device")
                DeviceModel = Args[i + 1];
        }

        Host.Start(PrefsPath, DeviceModel);

        string Line;
        while ((Line = Console.ReadLine()) != null && Host.Command(Line))
        {
        }
    }
}
