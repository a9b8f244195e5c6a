/*
 * Tests UDPConnection on its own. A datagram from the peer reaches OnDataRecieved, and Send
 * reaches the peer. A connection kept across scene loads still receives while a scene connection
 * exists and after it is destroyed. Sends with no address, and batch sends outside a batch, send
 * nothing.
 */
using UnityEngine;
using Xunit;

public class LinkTests : AppTest
{
    [Fact]
    public void DatagramsTravelBothWays()
    {
        var received = "";
        Connect();
        UDPConnection.Instance.OnDataRecieved.AddListener(text => received = text);
        Reply("#hello");
        Assert.Equal("#hello", received);

        UDPConnection.Send(Ip, "#getgames");
        Assert.Equal("#getgames", Next());
    }

    [Fact]
    public void KeptConnectionReceivesBesideAndAfterASceneOne()
    {
        PlayerPrefs.SetString("ip", Ip);
        var kept = new GameObject("Kept");
        // The component is added while the object is inactive, so IsDontDestroyOnLoad is already
        // set when Unity runs its Awake on activation.
        kept.SetActive(false);
        kept.AddComponent<UDPConnection>().IsDontDestroyOnLoad = true;
        kept.SetActive(true);
        // Five rounds check that creating and destroying a scene connection beside the kept one
        // does not stop delivery.
        for (var i = 0; i < 5; i++)
        {
            var scene = new GameObject("UDPConnection");
            scene.AddComponent<UDPConnection>();
            Reply("#in");
            UnityEngine.Object.DestroyImmediate(scene);
            Reply("#after");
        }
    }

    [Fact]
    public void SendWithoutAddressSendsNothing()
    {
        UDPConnection.Send("#getsound");
        NothingSent();
    }

    [Fact]
    public void BatchedSendsReachThePeer()
    {
        // Outside BeginMultSend and EndMultSend, MultSend sends nothing.
        UDPConnection.MultSend("#game:ballsize|1");
        NothingSent();

        UDPConnection.BeginMultSend(Ip);
        UDPConnection.MultSend("#game:ballsize|0.5");
        UDPConnection.MultSend("#game:ballsize|0.6");
        UDPConnection.EndMultSend();
        Assert.Equal("#game:ballsize|0.5", Next());
        Assert.Equal("#game:ballsize|0.6", Next());
    }
}
