/*
 * These tests cover the server side of a match: a dedicated server, the countdown, listing with a
 * matchmaking backend and the gas zone. Each test starts a server or host, often against a backend
 * object whose Listed result reports the advertised port or 0. Extra players join through raw TCP
 * connections to port 7777 or Other, and time advances through World's Seconds, Frames and Until.
 */
using System.Linq;
using System.Net.Sockets;
using Mirror;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The match server, the match's lifecycle and the gas zone.</summary>
public class MatchTests
{
    /// <summary>
    /// A dedicated start should serve on port 7777. One raw TCP connection counts as one connection
    /// and is dropped within a second of closing.
    /// </summary>
    [Fact]
    public void RunAMatchServer()
    {
        using Backend backend = new Backend();
        Engine.Reset();
        Boot.urlBase = backend.url;
        Boot.Start(true);
        Frames(2);
        Assert.True(NetworkServer.active);
        Assert.Equal(7777, Object.FindObjectOfType<IgnoranceThreaded>().CommunicationPort);
        using (TcpClient c = new TcpClient("127.0.0.1", 7777))
        {
            Frames();
            Assert.Single(NetworkServer.connections);
        }
        Assert.True(Until(() => NetworkServer.connections.Count == 0, 1));

        // Ten seconds later, a renderer and mesh filter added to a new object are expected to be
        // gone.
        GameObject rock = new GameObject("rock", typeof(MeshRenderer), typeof(MeshFilter));
        Seconds(10);
        Assert.Null(rock.GetComponent<MeshRenderer>());
        Assert.Null(rock.GetComponent<MeshFilter>());

        Assert.Equal(7777, backend.Listed());
        // With no players present, a 12-second timeout must make the server quit within 3 seconds
        // and remove its listing.
        Object.FindObjectOfType<serverOpt>().playersTimeout = 12;
        Assert.True(Until(() => Engine.quit, 3));
        Assert.Equal(0, backend.Listed());
    }

    [Fact]
    public void MatchLifecycle()
    {
        using Backend backend = new Backend();
        PlayerController p = Host(backend);
        matchManager match = Object.FindObjectOfType<matchManager>();
        // A lone host leaves the countdown unchanged and the match listed.
        match.matchStartCountdown = 2;
        Seconds(1.5f);
        Assert.Equal(2, match.matchStartCountdown);
        Assert.Equal(7777, backend.Listed());

        using TcpClient other = new TcpClient("127.0.0.1", 7777);
        // The seed is set before the match starts, so the spawn points asserted below are
        // repeatable.
        Random.InitState(3);
        Seconds(0.5f);
        Assert.True(Active("countdownUI"));
        Assert.Equal("2", Text("countdownText"));
        // With two players the countdown runs out within 2 seconds. The match is then delisted,
        // the zone starts, and at least three pickups spawn, including a gun. Every spawned gun's
        // ammo is among the items.
        Assert.True(Until(() => match.matchProgress == 1, 2));
        Frames();
        Assert.Equal(0, backend.Listed());
        Assert.True(match.Zone.started);
        Assert.Equal(new Vector3(-30, 0, -30), p.transform.position);
        Assert.Equal(new Vector3(30, 0, -30), Object.FindObjectsOfType<PlayerController>().Single(o => o != p).transform.position);
        Assert.False(Active("countdownUI"));
        pickupObject[] items = Object.FindObjectsOfType<pickupObject>();
        weaponPickup[] guns = Object.FindObjectsOfType<weaponPickup>();
        Assert.True(items.Length + guns.Length >= 3);
        Assert.NotEmpty(guns);
        foreach (weaponPickup gun in guns)
            Assert.Contains(items, i => i.item == gun.gun.ammoType);
    }

    [Fact]
    public void CountdownWaitsForPlayersAndDelistsPastMaxPlayers()
    {
        using Backend backend = new Backend();
        Host(backend);
        matchManager match = Object.FindObjectOfType<matchManager>();
        // With two players, a minimum of 3 keeps the countdown at 60 and hidden. Already exceeding
        // a maximum of 1 removes the listing.
        match.minPlayersToStart = 3;
        match.maxPlayers = 1;
        using TcpClient other = new TcpClient("127.0.0.1", 7777);
        Seconds(2.5f);
        Assert.Equal(60, match.matchStartCountdown);
        Assert.False(Active("countdownUI"));
        Assert.Equal(0, backend.Listed());
    }

    [Fact]
    public void GasZone()
    {
        PlayerController p = Host();
        PlayerController other = Other(new Vector3(-200, 0, 0));
        matchManager match = Object.FindObjectOfType<matchManager>();
        zone gas = match.Zone;
        // Zone settings are forced so that the gas hurts after one second and then shrinks over
        // one second.
        match.matchProgress = 1;
        match.zoneTimer = 1;
        gas.timeToShrink = 1;
        gas.started = true;
        p.transform.position = new Vector3(200, 0, 0);
        // Both players stand far outside, and each loses about 1 health in that second.
        Seconds(1);
        Assert.InRange(p.health, 98.9f, 99.1f);
        // The server takes the gas damage off a joined player too.
        Assert.InRange(other.health, 98.9f, 99.1f);
        Assert.True(Active("zonePanel"));

        Assert.True(Until(() => gas.shrinking, 1));
        Assert.True(Until(() => !gas.shrinking, 1.5f));
        Assert.InRange(gas.transform.localScale.x, 197f, 200.5f);
        Vector3 c = gas.transform.position;
        // The new centre must move off the origin by at most 200 / 3 × 1.5 = 100 units. Standing
        // on it clears the zone warning.
        Assert.InRange(new Vector2(c.x, c.z).magnitude, 0.001f, 200 / 3f * 1.5f);
        p.transform.position = new Vector3(c.x, 0, c.z);
        Frames();
        Assert.False(Active("zonePanel"));
    }
}
