// Stand-in for the sandbox host: answers the app's UDP commands on 127.0.0.1:35353 and always
// refuses its activation.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class Sandbox
{
    public static void Main(string[] args)
    {
        var games = File.ReadAllText(args.Length > 0 ? args[0] : "games.xml");
        var mute = false;
        using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 35353)))
            while (true)
            {
                IPEndPoint from = null;
                var command = Encoding.UTF8.GetString(udp.Receive(ref from));
                Console.WriteLine(command);
                string reply = null;
                if (command == "#getactivation")
                    reply = "#activation|needactivation";
                else if (command.StartsWith("#registration|"))
                    reply = "#activation|Ключ не подходит";
                else if (command == "#getgames")
                    reply = "#games|" + games;
                else if (command == "#getsound")
                    reply = "#sound_mute|" + (mute ? "true" : "false");
                else if (command.StartsWith("#sound_mute|"))
                    mute = command.EndsWith("|0");
                if (reply == null)
                    continue;
                var bytes = Encoding.UTF8.GetBytes(reply);
                udp.Send(bytes, bytes.Length, new IPEndPoint(from.Address, 35354));
            }
    }
}
