/*
 * Runs the game from the console. Main boots the menu, or with -server or -host the game level as
 * server, and starts a background thread that queues each standard-input line. Engine.Run's
 * per-frame callback does the rest, so scene objects are only touched on the engine's thread.
 * Under -host, the callback waits until the server is active, then makes one client carrier with
 * the transport's port. It then drains the queue, splitting each line into a verb, an object name
 * for GameObject.Find, and the rest.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host: builds the start (the menu; with -server the game level as the match server; with
/// -host that server with a player of its own joined through the client carrier), runs the
/// engine loop in real time until Application.Quit, and reads standard input as the screen's input.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        bool join = args.Contains("-host");
        Boot.Start(join || args.Contains("-server"));
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
                lines.Enqueue(line);
        }) { IsBackground = true }.Start();
        Engine.Run(() =>
        {
            if (join && NetworkServer.active)
            {
                // Cleared first so the carrier is made on one frame only, the first frame on which
                // the server is active.
                join = false;
                Boot.Carrier().portNumber = UnityEngine.Object.FindObjectOfType<IgnoranceThreaded>().CommunicationPort;
            }
            while (lines.TryDequeue(out string line))
                Handle(line.Trim().Split(' ', 3));
        });
    }

    static void Handle(string[] w)
    {
        GameObject target = w.Length > 1 ? GameObject.Find(w[1]) : null;
        switch (w[0])
        {
            // When a guard fails, the switch falls through to default, so a missing target or a
            // non-interactable control prints "Cannot do".
            case "type" when target?.GetComponent<InputField>() is InputField field && field.interactable:
                field.text = w.Length > 2 ? w[2] : "";
                break;
            case "click" when target?.GetComponent<Button>() is Button button && button.interactable:
                button.onClick.Invoke();
                break;
            case "down" or "drag" or "up" when target?.GetComponent<EventTrigger>() is EventTrigger trigger:
                string[] xy = w[2].Split(' ');
                PointerEventData data = new PointerEventData { position = new Vector2(float.Parse(xy[0]), float.Parse(xy[1])) };
                if (w[0] == "down")
                    trigger.OnPointerDown(data);
                else if (w[0] == "drag")
                    trigger.OnDrag(data);
                else
                    trigger.OnPointerUp(data);
                break;
            case "axis":
                // Joining the second and third words and splitting again yields the two values:
                // "axis 0.5 -1" sets Horizontal to 0.5 and Vertical to -1.
                string[] hv = (w[1] + " " + w[2]).Split(' ');
                Input.axes["Horizontal"] = float.Parse(hv[0]);
                Input.axes["Vertical"] = float.Parse(hv[1]);
                break;
            case "screen":
                foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                    Console.WriteLine(text.name + ": " + text.text);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Cannot do: " + string.Join(" ", w));
                break;
        }
    }
}
