using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared scene loaded the way the host loads it, with the server
/// stand-in on a free port, and reads what was printed (the activity's calls among it).
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected readonly int port = FreePort();
    protected readonly ModelServer server;
    protected readonly GameObject manager;

    protected SceneTest()
    {
        StandIn.Clear();
        UIAnimal.UIAni.AniNumlist.Clear();
        MagruMoving.magruPat = MagruPat.None;
        Application.platform = RuntimePlatform.Android;
        Console.SetOut(output);
        server = new ModelServer(port);
        server.Start();
        manager = new GameObject("Manager");
        manager.AddComponent<Manager>();
        GameObject.Find("Canvas/MousePanel").AddComponent<MousePanel>();
        StandIn.RunFrames(2);
    }

    public void Dispose()
    {
        server.Stop();
        Console.SetOut(console);
    }

    protected static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int free = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return free;
    }

    protected string Output { get { return output.ToString(); } }

    protected MagruMoving Model { get { return Manager.Ins.magruMoving; } }

    /// <summary>The phone app's setup message: a bought-nothing model of 24 segments, changed by changes.</summary>
    protected void Setup(params (string key, string value)[] changes)
    {
        var fields = new Dictionary<string, string>
        {
            ["saveUrl"] = "http://127.0.0.1:" + port + "/save", ["buyUrl"] = "http://127.0.0.1:" + port + "/buy",
            ["userid"] = "u1", ["id"] = "42", ["money"] = "100", ["price"] = "30", ["title"] = "Swan",
            ["categoryId"] = "2", ["colorId"] = "3", ["is_Bought"] = "0", ["isSelf"] = "0", ["isEnglish"] = "0",
            ["guideKey"] = "111", ["magruData"] = "24;;#663300;;2A7A10C14C;;2",
        };
        foreach (var change in changes) fields[change.key] = change.value;
        Send("JsonDataMagru", JsonSerializer.Serialize(fields));
    }

    protected void Send(string method, string arg)
    {
        manager.SendMessage(method, arg);
        StandIn.RunFrames(5);
    }

    protected void Open(string view) { Send("OpenNewUIViewStr", view); }

    protected T Ui<T>(string path) where T : Component { return GameObject.Find("Canvas/UIRoot/" + path).GetComponent<T>(); }

    protected bool Shown(string path) { return GameObject.Find("Canvas/UIRoot/" + path).activeInHierarchy; }

    /// <summary>Clicks a shown button, then runs a few frames.</summary>
    protected void Click(string path, int times = 1)
    {
        Assert.True(Shown(path), path + " is not shown");
        for (int i = 0; i < times; i++) Ui<Button>(path).onClick.Invoke();
        StandIn.RunFrames(5);
    }

    /// <summary>Joint n's turn in degrees, -180..180.</summary>
    protected float Angle(int n) { return (float)Math.Round(Math.IEEERemainder(Model.SelectC(n).localEulerAngles.z, 360)); }
}
