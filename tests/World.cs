using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the game as the start does and steps the engine loop with a fixed time step.</summary>
static class World
{
    public const float Dt = 0.02f;

    public static void Frames(int n = 1)
    {
        for (int i = 0; i < n; i++)
            Engine.Step(Dt);
    }

    public static void Seconds(float s) => Frames((int)Math.Round(s / Dt));

    public static bool Until(Func<bool> done, float seconds = 5)
    {
        for (float t = 0; t < seconds && !done(); t += Dt)
            Engine.Step(Dt);
        return done();
    }

    public static bool Active(string name) => GameObject.Find(name) != null;
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static string Text(string name) => Find<Text>(name).text;
    public static void Click(string name) => Find<Button>(name).onClick.Invoke();

    public static void Pointer(string name, EventTriggerType kind, float x, float y)
    {
        EventTrigger trigger = Find<EventTrigger>(name);
        PointerEventData data = new PointerEventData { position = new Vector2(x, y) };
        if (kind == EventTriggerType.PointerDown)
            trigger.OnPointerDown(data);
        else if (kind == EventTriggerType.Drag)
            trigger.OnDrag(data);
        else
            trigger.OnPointerUp(data);
    }

    public static string NewName() => "p" + Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>The menu, as the client build opens it, against the given backend.</summary>
    public static void Menu(Backend backend)
    {
        Engine.Reset();
        Boot.urlBase = backend.url;
        Boot.Start(false);
        Frames(3);
    }

    /// <summary>The game level built as the server, with the player joined through the client carrier.</summary>
    public static PlayerController Host(Backend backend = null)
    {
        Engine.Reset();
        Boot.urlBase = backend?.url ?? "http://127.0.0.1:1/";
        Boot.Start(true);
        Frames();
        Boot.Carrier().portNumber = 7777;
        Frames(3);
        return UnityEngine.Object.FindObjectsOfType<PlayerController>().Single(p => p.isLocalPlayer);
    }

    /// <summary>Another player of the match, as the server holds it.</summary>
    public static PlayerController Other(Vector3 at)
    {
        GameObject go = UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<NetworkManager>().playerPrefab, at, Quaternion.identity);
        Frames();
        return go.GetComponent<PlayerController>();
    }

    public static GunData Gun(PlayerController p, int i) => p.weapons[i].gunData;

    public static int Count(PlayerController p, PickupItem item) => p.lootList.Where(l => l.item == item).Sum(l => l.count);
}

/// <summary>The backend stand-in, run as its own process on a free loopback port.</summary>
public sealed class Backend : IDisposable
{
    readonly Process process;
    public readonly string url;

    public Backend()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        process = Process.Start(new ProcessStartInfo("dotnet", "Backend.dll " + port) { RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory });
        process.StandardOutput.ReadLine();
        url = "http://127.0.0.1:" + port + "/";
    }

    public string Post(string file, string form) =>
        new HttpClient().PostAsync(url + file, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;

    /// <summary>A stored, queued name asks for a match: the port it is handed, or 0.</summary>
    public int Listed()
    {
        string name = World.NewName();
        Post("register.php", "username=" + name);
        Post("requestMatch.php", "username=" + name + "&matchType=1");
        return JsonUtility.FromJson<mainMenuData>(Post("updateMenu.php", "username=" + name + "&match_type=1")).connected_port;
    }

    public void Dispose() => process.Kill();
}
