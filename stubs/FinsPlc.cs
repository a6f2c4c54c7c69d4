// Stand-in for the PLC, which these machines don't have: a FINS/UDP controller on 127.0.0.1 with 32768 DM words.
using System;
using System.Net;
using System.Net.Sockets;

new FinsPlc(args.Length > 0 ? int.Parse(args[0]) : 9600).Serve();

/// <summary>Answers DM reads and writes; end code 0x1103 past its memory.</summary>
public class FinsPlc {
  public readonly UdpClient Udp;
  byte[] dm = new byte[65536];

  public FinsPlc(int port) {
    Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
  }

  public void Serve() {
    for (;;) {
      IPEndPoint ep = null!;
      byte[] q = Udp.Receive(ref ep);
      int a = 2 * (q[13] << 8 | q[14]), n = 2 * (q[16] << 8 | q[17]);
      bool read = q[11] == 1, ok = a + n <= dm.Length;
      byte[] r = new byte[ok && read ? 14 + n : 14];
      Array.Copy(q, r, 12);
      Array.Copy(q, 6, r, 3, 3);
      Array.Copy(q, 3, r, 6, 3);
      r[0] = 0xC0;
      if (!ok) {
        r[12] = 0x11;
        r[13] = 3;
      } else if (read) {
        Array.Copy(dm, a, r, 14, n);
      } else {
        Array.Copy(q, 18, dm, a, n);
      }
      Udp.Send(r, r.Length, ep);
    }
  }
}
