/*
 * Carries UDP traffic between this app and the device whose address is stored in PlayerPrefs under
 * "ip". Datagrams go to port 35353 and are received on port 35354 by a background thread. The
 * receiver thread stores the latest datagram in a shared static string, and Update on the main
 * thread takes it and raises OnDataRecieved, so only the last datagram between frames survives.
 * Sending is either one-shot, with a new client per call, or a burst between BeginMultSend and
 * EndMultSend that reuses one client. All state is static, so instances share one receiver, one
 * endpoint and one burst sender.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UDPConnection : MonoBehaviour
{
    /// <summary>
    /// The receiver binds 35354 and each send targets 35353 on the remote address, so both must
    /// match the other side.
    /// </summary>
    private static int localPort = 35354;
    private static int remotePort = 35353;

    private static Thread tRec;
    /// <summary>
    /// The receiver loop runs while this is set; DestroyUDPConnection clears it.
    /// </summary>
    private static bool isRunning = false;

    private static UdpClient receivingUdpClient = null;
    private static UdpClient m_sender;
    /// <summary>
    /// Shared by Send(datagram) and MultSend; BeginMultSend overwrites it with its own ip, so a
    /// later Send(datagram) goes there too.
    /// </summary>
    private static IPEndPoint m_endPoint;

    /// <summary>
    /// Written by the receiver thread and swapped out by Update; it holds at most one pending
    /// datagram, and a newer one replaces an unread one.
    /// </summary>
    private static string receivedData = "";

    [System.Serializable]
    public class DataRecieverEvent : UnityEvent<string> { }

    public static UDPConnection Instance { get; private set; }

    /// <summary>
    /// Set in the inspector; only an instance with this flag set survives scene loads and keeps
    /// Instance against later ones.
    /// </summary>
    public bool IsDontDestroyOnLoad;
    public DataRecieverEvent OnDataRecieved;

    private void Awake()
    {
        // Every instance's Awake restarts the shared receiver thread, even when that instance does
        // not become Instance.
        Init(this);
    }

    /// <summary>
    /// Only the first persistent instance survives scene loads. A later connection becomes Instance
    /// only while no persistent one holds it.
    /// </summary>
    private static void Init(UDPConnection connection)
    {
        if (connection != null)
        {
            if (connection.IsDontDestroyOnLoad) 
            {
                if (Instance == null)
                {
                    DontDestroyOnLoad(connection.gameObject);
                    Instance = connection;
                }
            }
        }

        // IPAddress.Parse throws if the stored text is not an IP address.
        if (PlayerPrefs.HasKey("ip"))
        {
            m_endPoint = new IPEndPoint(IPAddress.Parse(PlayerPrefs.GetString("ip")), remotePort);
        }

        // Set before the new thread starts, so its loop runs.
        isRunning = true;
        //начало приема UDP-пакетов
        // Any earlier receiver's socket is closed and its thread ended before the new one binds the
        // port.
        if (tRec != null)
        {
            if (receivingUdpClient != null) receivingUdpClient.Close();
            tRec.Abort();
            // Join waits for the old thread's finally block, so its Close and its null write to
            // receivingUdpClient happen before the new thread assigns the field.
            tRec.Join();
        }
        tRec = new Thread(Receiver);
        tRec.Start();

        if (Instance == null || !Instance.IsDontDestroyOnLoad) Instance = connection;
    }

    void Update()
    {
        // Raised here on the main thread so listeners can touch the UI. The field is cleared before
        // delivery, so a datagram arriving meanwhile is kept for the next frame.
        if (!string.IsNullOrEmpty(receivedData))
        {
            OnDataRecieved.Invoke(Interlocked.Exchange(ref receivedData, ""));
        }
    }

    private void OnApplicationQuit()
    {
          DestroyUDPConnection();
    }
    
    private void OnDestroy() 
    {
        // Only Instance tears down the shared receiver, so destroying a secondary object leaves it
        // running.
        if (Instance == this) 
        {
            DestroyUDPConnection();
        }
    }

    public static void DestroyUDPConnection()
    {
        // The guard lets repeated calls, e.g. from both OnApplicationQuit and OnDestroy, run the
        // teardown only once.
        if (isRunning && tRec != null)
        {
            Debug.Log("udp destroyed");
            isRunning = false;

            if (PlayerPrefs.HasKey("ip"))
            {
                // Sent before the socket closes, so the device is told the session ends.
                Send(PlayerPrefs.GetString("ip"), "#closeconnection");
            }

            // The two sleeps block the calling thread for about 200 ms in all.
            Thread.Sleep(100);

            if (tRec != null)
            {
                if (receivingUdpClient != null)
                {
                    // Closing the socket makes the blocked Receive throw, which ends the loop even
                    // when no datagram arrives.
                    receivingUdpClient.Close();
                }
                receivingUdpClient = null;

                tRec.Abort();
                Thread.Sleep(100);
                tRec = null;

            }

            Debug.Log("udp destroyed end");
        }
    }

    public static void Send(string datagram)
    {
        // The endpoint is built on first use when Init ran before an ip was saved.
        if (m_endPoint == null && PlayerPrefs.HasKey("ip"))
        {
            m_endPoint = new IPEndPoint(IPAddress.Parse(PlayerPrefs.GetString("ip")), remotePort);
        }

        // With no endpoint and no stored ip, the datagram is dropped without a message.
        if (m_endPoint == null)
        {
            return;
        }

        // A new client per call, closed in finally, so one-shot sends share no socket.
        UdpClient sender = new UdpClient();
        sender.Client.SendBufferSize = 1048576;
        sender.Client.SendTimeout = 2000;

        try
        {
            var bytes = Encoding.UTF8.GetBytes(datagram);

            sender.Send(bytes, bytes.Length, m_endPoint);

            UnityEngine.Debug.Log("[SEND] " + datagram);
        }
        catch (Exception ex)
        {
            Debug.LogError("Возникло исключение передачи клиенту: " + ex.ToString() + "\n  " + ex.Message);

            // Retry calls Send again with the same text, so each new failure offers another retry;
            // Cancel does nothing.
            MessageBox.Show(MessageBox.MessageBoxType.Error, "Ошибка подключения!\n" + ex.Message, MessageBox.MessageBoxButtons.RetryCancel,
                 () => Send(datagram),
                 () => { });
        }
        finally
        {
            sender.Close();
            sender = null;
        }
    }

    /// <summary>
    /// Unlike Send(datagram), this targets the given ip directly and leaves m_endPoint untouched.
    /// </summary>
    public static void Send(string ip, string datagram)
    {
        //локальный конечный адрес точки при отправке 
        IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(ip), remotePort);
        UdpClient sender = new UdpClient();
        sender.Client.SendBufferSize = 1048576;
        sender.Client.SendTimeout = 2000;

        try
        {
            var bytes = Encoding.UTF8.GetBytes(datagram); 

            sender.Send(bytes, bytes.Length, endPoint);

            UnityEngine.Debug.Log("[SEND] " + datagram);
        }
        catch (Exception ex)
        {
            Debug.LogError("Возникло исключение передачи клиенту: " + ex.ToString() + "\n  " + ex.Message);

            MessageBox.Show(MessageBox.MessageBoxType.Error, "Ошибка подключения!\n" + ex.Message, MessageBox.MessageBoxButtons.RetryCancel,
                 () => Send(ip, datagram),
                 () => { });
        }
        finally
        {
            sender.Close();
            sender = null;
        }
    }

    public static void BeginMultSend(string ip)
    {
        // A burst left open is closed first with a warning, so at most one burst sender exists.
        if (m_sender != null) 
        {
            Debug.LogWarning("Please use before 'EndMultSend()'");
            EndMultSend();
        }

        // This method also repoints the shared m_endPoint at ip, so one-shot Send(datagram) calls
        // that follow go to this address.
        m_sender = new UdpClient();
        m_sender.Client.SendBufferSize = 1048576;
        m_sender.Client.SendTimeout = 2000;
        //локальный конечный адрес точки при отправке 
        m_endPoint = new IPEndPoint(IPAddress.Parse(ip), remotePort);
    }

    public static void MultSend(string datagram)
    {
        // Without BeginMultSend, the datagram is logged as an error and dropped.
        if (m_sender == null) 
        {
            Debug.LogError("Please use before 'BeginMultSend(ip)'");
            return;
        }

        try
        {
            var bytes = Encoding.UTF8.GetBytes(datagram); 

            m_sender.Send(bytes, bytes.Length, m_endPoint);

            UnityEngine.Debug.Log("[M_SEND] " + datagram);
        }
        catch (Exception ex)
        {
            Debug.LogError("Возникло исключение передачи клиенту: " + ex.ToString() + "\n  " + ex.Message);

            // Unlike the one-shot sends, no retry is offered, and the failed datagram is not sent
            // again.
            MessageBox.Show(MessageBox.MessageBoxType.Error, "Ошибка подключения!\n" + ex.Message, MessageBox.MessageBoxButtons.OkCancel);
        }
    }

    public static void EndMultSend() 
    {
        // With no open burst this only logs an error, which is why the panels track their own
        // change flag.
        if (m_sender == null) 
        {
            Debug.LogError("m_sender is null");
            return;
        }

        m_sender.Close();
        m_sender = null;
    }

    private static void Receiver()
    {
        try
        {
            // If the port is still bound, the constructor throws, the catch logs, and the thread
            // ends.
            receivingUdpClient = new UdpClient(localPort);
            receivingUdpClient.Client.ReceiveBufferSize = 1048576;

            //удаленный конечный адрес в точке приема
            IPEndPoint RemoteIpEndPoint = null;

            while (isRunning)
            {
                // Blocks until a datagram arrives, then fills RemoteIpEndPoint with the sender's
                // address.
                byte[] receiveBytes = receivingUdpClient.Receive(ref RemoteIpEndPoint);
                //конвертируем байты в строку
                string returnData = Encoding.UTF8.GetString(receiveBytes);
                //возвращаемся в основной поток
                receivedData = returnData;
            }
        }
        catch (Exception ex)
        {
            // Also reached on shutdown, when Close or Abort interrupts Receive, so this log
            // appears then too.
            Debug.LogError("Возникло исключение: " + ex.ToString() + "\n  " + ex.Message);
        }
        finally
        {
            if (receivingUdpClient != null) receivingUdpClient.Close();
            receivingUdpClient = null;
        }
    }

    public static void UpdateIP() 
    {
        // Rebuilds the receiver and m_endPoint from the ip now stored, using the current Instance.
        DestroyUDPConnection();
        Init(Instance);
    }
}
