/*
 * Base class for the xUnit tests. Each test starts with empty PlayerPrefs, a reset UDPConnection
 * and a loopback UDP socket on port 35353 that acts as the app's peer, and it runs the app's
 * frames itself through PlayerLoop.RunFrame. Helpers send text to the app and wait until it
 * arrives, read back what the app sent, open the games menu through its request sequence and click
 * widgets by path. Dispose destroys every scene root and the connection and closes the socket.
 * Parallel runs are off because all tests share the port and the static state.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the sandbox on 127.0.0.1:35353 and runs the app's frames itself.
/// </summary>
public abstract class AppTest : IDisposable
{
    protected const string Ip = "127.0.0.1";
    /// <summary>
    /// Each test instance binds this socket once, and Dispose closes it, which frees the port for
    /// the next test; two tests running at once would clash on it.
    /// </summary>
    protected readonly UdpClient Peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 35353));

    protected AppTest()
    {
        PlayerPrefs.DeleteAll();
        // The static m_endPoint and Instance are cleared through reflection so that a connection
        // left by an earlier test is not reused by this one.
        typeof(UDPConnection).GetField("m_endPoint", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(UDPConnection).GetProperty("Instance").SetValue(null, null);
        // With this timeout, Next throws after three seconds with nothing received, so the test
        // fails instead of blocking.
        Peer.Client.ReceiveTimeout = 3000;
        _ = Prefabs.MenuPref;
    }

    public void Dispose()
    {
        // Every root object is destroyed immediately rather than at the end of a frame, so nothing
        // from this test is still alive when the next one starts.
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            UnityEngine.Object.DestroyImmediate(root);
        UDPConnection.DestroyUDPConnection();
        Peer.Close();
    }

    protected static void Connect()
    {
        // The address is stored before the component is added, so the new component finds it
        // already in PlayerPrefs.
        PlayerPrefs.SetString("ip", Ip);
        new GameObject("UDPConnection").AddComponent<UDPConnection>();
    }

    /// <summary>
    /// Each frame advances by deltaTime; with the default 0.05, thirty frames cover 1.5 seconds of
    /// frame time.
    /// </summary>
    protected static void Frames(int count = 1, float deltaTime = 0.05f)
    {
        for (var i = 0; i < count; i++)
            PlayerLoop.RunFrame(deltaTime);
    }

    /// <summary>
    /// The next datagram that the app sent.
    /// </summary>
    protected string Next()
    {
        IPEndPoint from = null;
        return Encoding.UTF8.GetString(Peer.Receive(ref from));
    }

    protected void NothingSent()
    {
        // The app sends a marker to the peer; if the next datagram read is that marker, nothing
        // else had been sent ahead of it.
        UDPConnection.Send(Ip, "-");
        Assert.Equal("-", Next());
    }

    /// <summary>
    /// Sends text to the app's port 35354 and runs frames until it has been delivered, then one more.
    /// </summary>
    protected void Reply(string text)
    {
        var got = false;
        // The listener only records whether this exact text came in; any other datagram received
        // meanwhile is ignored.
        UnityEngine.Events.UnityAction<string> seen = s => got |= s == text;
        UDPConnection.Instance.OnDataRecieved.AddListener(seen);
        var bytes = Encoding.UTF8.GetBytes(text);
        var clock = Stopwatch.StartNew();
        // Frames run with zero deltaTime, so waiting for delivery adds no frame time. The text is
        // sent again at 1000 ms, 2000 ms and so on, in case a datagram is lost or the app is not
        // listening yet, and the loop gives up after 5000 ms.
        for (long resend = 0; !got && clock.ElapsedMilliseconds < 5000; Frames(1, 0))
        {
            if (clock.ElapsedMilliseconds >= resend)
            {
                Peer.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, 35354));
                resend += 1000;
            }
            Thread.Sleep(1);
        }
        // The listener is removed before the assert, so a failed wait does not leave it attached.
        UDPConnection.Instance.OnDataRecieved.RemoveListener(seen);
        Assert.True(got);
        // One more frame lets the app act on what it received.
        Frames();
    }

    /// <summary>
    /// A menu showing one game a setup ("" for none), named "Игра N" with scene "SN" and arg "aN".
    /// </summary>
    protected GameObject OpenMenu(params string[] setups)
    {
        Connect();
        var menu = UnityEngine.Object.Instantiate(Prefabs.MenuPref);
        Frames();
        // Opening the menu produces two #getgames requests; the menu asks for #getsound only after
        // the games list arrives.
        Assert.Equal("#getgames", Next());
        Assert.Equal("#getgames", Next());
        // Game i gets the name "Игра i", the scene "Si" with the arg "ai", and setups[i] as extra
        // content. For example, OpenMenu("", "<Setup>X</Setup>") makes the second game Игра 1 on
        // S1 with a1 and that Setup.
        Reply("#games|<Root><Title><Ru>Игры</Ru></Title><Games>" + string.Concat(setups.Select((setup, i) =>
            $"<Game><Name><Ru>Игра {i}</Ru></Name><Scene arg=\"a{i}\">S{i}</Scene>{setup}</Game>")) + "</Games></Root>");
        Assert.Equal("#getsound", Next());
        // A frame after the sound request lets the menu fill its grid.
        Frames();
        return menu;
    }

    protected static void Tap(GameObject menu, int index)
    {
        // index counts the children of Grid, which holds only the games of the current page.
        Click(menu.transform.Find("Grid").GetChild(index).gameObject, "Button");
        Frames();
    }

    protected static T Get<T>(GameObject root, string path) => root.transform.Find(path).GetComponent<T>();

    protected static void Click(GameObject root, string path) => Get<Button>(root, path).onClick.Invoke();

    /// <summary>
    /// Of several roots with the same name, the one latest in the scene's root list is returned;
    /// null when none matches.
    /// </summary>
    protected static GameObject Root(string name) => Array.FindLast(SceneManager.GetActiveScene().GetRootGameObjects(), r => r.name == name);
}
