/*
 * Drives the main menu against a backend run as its own process. Each test starts a Backend, sets
 * or clears the stored username in PlayerPrefs, and rebuilds the menu through World.Menu. It then
 * clicks buttons or sets fields and steps frames before checking which panels are shown, the
 * texts, and the backend's own answers. The using declaration kills the backend process when each
 * test ends.
 */
using System.Net;
using System.Net.Sockets;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>The menu against the backend stand-in.</summary>
public class MenuTests
{
    [Fact]
    public void RegisterName()
    {
        using Backend backend = new Backend();
        // Clearing the stored prefs before building the menu means no username is known, so the
        // menu must open on the register panel.
        PlayerPrefs.DeleteAll();
        Menu(backend);
        Assert.True(Active("registerPanel"));
        string name = NewName();
        Find<InputField>("registerInput").text = name;
        // The button's interactable state is checked only after a frame has passed since the text
        // changed.
        Frames();
        Assert.True(Find<Button>("registerBtn").interactable);
        Click("registerBtn");
        // The test expects the register request, its reply and the panel change to finish within
        // two frames.
        Frames(2);
        Assert.False(Active("registerPanel"));
        Assert.Equal(name, PlayerPrefs.GetString("username"));
        Assert.Equal("Hello " + name, Text("greetingsText"));
    }

    [Fact]
    public void RegisterButtonTakesSixToNinetyNineCharactersAndAKnownName()
    {
        using Backend backend = new Backend();
        PlayerPrefs.DeleteAll();
        Menu(backend);
        InputField input = Find<InputField>("registerInput");
        // These lengths are the boundaries on both sides: 5 and 100 characters must disable the
        // button, while 6 and 99 must enable it.
        foreach (var (length, allowed) in new[] { (5, false), (6, true), (99, true), (100, false) })
        {
            input.text = new string('a', length);
            Frames();
            Assert.Equal(allowed, Find<Button>("registerBtn").interactable);
        }
        // A name the backend already holds (answer 9) registers too.
        string name = NewName();
        backend.Post("register.php", "username=" + name);
        input.text = name;
        Frames();
        Click("registerBtn");
        Frames(2);
        Assert.False(Active("registerPanel"));
        Assert.Equal(name, PlayerPrefs.GetString("username"));
    }

    [Fact]
    public void LogInAtStart()
    {
        using Backend backend = new Backend();
        string name = NewName();
        backend.Post("register.php", "username=" + name);
        // The stored name matches one the backend holds, so the menu logs in at start without
        // showing the register panel.
        PlayerPrefs.SetString("username", name);
        Menu(backend);
        Assert.False(Active("registerPanel"));
        Assert.Equal("Hello " + name, Text("greetingsText"));

        // A stored name the backend never registered brings the register panel back and leaves the
        // greeting template unfilled.
        PlayerPrefs.SetString("username", NewName());
        Menu(backend);
        Assert.True(Active("registerPanel"));
        Assert.Equal("Hello {playerName}", Text("greetingsText"));
    }

    [Fact]
    public void FindAMatchAndCancel()
    {
        using Backend backend = new Backend();
        string name = NewName();
        backend.Post("register.php", "username=" + name);
        PlayerPrefs.SetString("username", name);
        Menu(backend);
        Click("startMatchBtn");
        Frames(2);
        Assert.True(Active("matchMakingPanel"));
        Assert.Equal("CANCEL", Text("startMatchBtnText"));
        // 61 seconds is 3050 steps of 0.02 s, and the timer shows it as minutes and seconds,
        // "1:01".
        Seconds(61);
        Assert.Equal("1:01", Text("matchMakingTimeTxt"));
        Click("startMatchBtn");
        Frames(2);
        Assert.False(Active("matchMakingPanel"));
        Assert.Equal("START", Text("startMatchBtnText"));
        // Taken out of the queue: a listed match is not handed to it.
        backend.Post("updateAvailableMatch.php", "port=7000&match_type=1");
        // A match is listed on port 7000, yet this name is handed port 0, which proves the cancel
        // took it out of the queue.
        Assert.Equal("{\"connected_port\":0}", backend.Post("updateMenu.php", "username=" + name + "&match_type=1"));
    }

    [Fact]
    public void JoinTheMatchFound()
    {
        using Backend backend = new Backend();
        // Binding port 0 gets a free loopback port, which is listed as the match. Pending later
        // shows that a connection attempt reached it.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        int port = ((IPEndPoint)server.LocalEndpoint).Port;
        backend.Post("updateAvailableMatch.php", "port=" + port + "&match_type=1");
        string name = NewName();
        backend.Post("register.php", "username=" + name);
        PlayerPrefs.SetString("username", name);
        Menu(backend);
        Click("startMatchBtn");
        // A failed poll leaves the menu polling.
        mainMenu menu = Object.FindObjectOfType<mainMenu>();
        // Port 1 on loopback makes the polls fail for 1.5 s. Restoring the URL then checks that
        // polling went on after the failures.
        menu.urlBase = "http://127.0.0.1:1/";
        Seconds(1.5f);
        menu.urlBase = backend.url;
        Assert.True(Until(() => Object.FindObjectOfType<PlayerController>() != null, 3));
        Frames(2);
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        Assert.True(player.isLocalPlayer);
        Assert.True(server.Pending());
        Assert.Equal(name, player.p_name);
        // The control canvas must be bound to the spawned local player, and the address and port
        // must come from the listed match.
        Assert.Same(player, Object.FindObjectOfType<ControlCanvas>().player);
        Assert.Equal("127.0.0.1", Object.FindObjectOfType<NetworkManager>().networkAddress);
        Assert.Equal(port, Object.FindObjectOfType<IgnoranceThreaded>().CommunicationPort);
        Assert.Equal("0 Kills", Text("killsTxt"));
        server.Stop();
    }
}
