// Starts the game as the host does, in a fresh data folder of the test's own, and drives it with
// the host's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    protected readonly string data = Directory.CreateTempSubdirectory("farm").FullName;
    protected string Books => Path.Combine(data, "cloud");

    protected Game()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Environment.SetEnvironmentVariable("CLOUD_BOOKS_PATH", Books);
        Scenes.Register();
    }

    public void Dispose() => Directory.Delete(data, true);

    protected static string Run(string commands)
    {
        var output = "";
        foreach (var line in commands.Split('\n')) output += Commands.Run(line.Trim());
        return output;
    }

    protected static void Frames(int count, float seconds = Commands.FrameLength)
    {
        for (int i = 0; i < count; i++) Runtime.Frame(seconds);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static bool Shown(string name) => GameObject.Find(name) != null;
    protected static GameManager GM => Find<GameManager>("GameManager");
    protected static AllCellsManager ACM => Find<AllCellsManager>("GameManager");

    /// <summary>Places the current vehicle on shop k and runs a frame, so the shop's button shows.</summary>
    protected static void AtShop(int k)
    {
        GM.CurrentVehicle.transform.position = GM.Shops[k].transform.position;
        Frames(1);
    }

    /// <summary>A new farm, past the first frame, with time running and the first tutorial panel closed.</summary>
    protected static void NewFarm()
    {
        Runtime.Start(1);
        Frames(1);
        Run("click TutorialOk0");
    }
}
