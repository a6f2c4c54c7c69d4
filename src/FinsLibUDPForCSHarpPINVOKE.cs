/*
 * Keeps one UDP link per wrapper object behind a GCHandle and turns each register call into one
 * FINS memory-area read or write of DM words. Values become 16-bit words, Cmd sends the request
 * and matches the answer by request counter, then checks its length and end code, and the words
 * are decoded back. Failures return false, 0 or an empty string, while null arguments queue an
 * ArgumentNullException instead. Transfers fail until init has opened a socket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>Managed glue behind CFinsLibUDPForCSHarp: FINS memory area read and write of DM words over UDP.</summary>
class FinsLibUDPForCSHarpPINVOKE {
  /// <summary>The exception queued for the calling thread.</summary>
  public class SWIGPendingException {
    /// <summary>
    /// ThreadStatic, so each thread sees only what its own call queued; Retrieve hands it over once
    /// and clears it.
    /// </summary>
    [ThreadStatic] internal static Exception pending;

    public static bool Pending {
      get { return pending != null; }
    }

    public static Exception Retrieve() {
      Exception e = pending;
      pending = null;
      return e;
    }
  }

  /// <summary>One link: socket, controller node (DA1), own node (SA1), request counter.</summary>
  class Client {
    public UdpClient udp;
    public byte da1, sa1, sid;
  }

  static Client C(HandleRef h) {
    return (Client)GCHandle.FromIntPtr(h.Handle).Target;
  }

  static bool Null(string name) {
    SWIGPendingException.pending = new ArgumentNullException(name);
    return false;
  }

  // Reads n words at addr when data is null, else writes data there; returns the answer's data, or null.
  static byte[] Cmd(HandleRef h, int addr, int n, byte[] data) {
    Client c = C(h);
    if (c.udp == null) return null;
    // Byte 9 carries the counter, which wraps from 255 to 0; byte 11 is 1 to read and 2 to write;
    // then come the area, the word address high and low, bit 0 and the word count.
    byte[] q = { 0x80, 0, 2, 0, c.da1, 0, 0, c.sa1, 0, ++c.sid, 1, (byte)(data == null ? 1 : 2), 0x82, (byte)(addr >> 8), (byte)addr, 0, (byte)(n >> 8), (byte)n };
    try {
      c.udp.Send(q.Concat(data ?? q[..0]).ToArray());
      IPEndPoint ep = null;
      byte[] r;
      // Answers with another counter, such as late replies to a timed-out request, are dropped;
      // the 1000 ms receive timeout or another socket error ends in null.
      do r = c.udp.Receive(ref ep); while (r.Length > 9 && r[9] != c.sid);
      // A good answer is 14 bytes, plus 2n for a read, with end code bytes 12 and 13 both zero; a
      // write gets back an empty array, which callers count as success.
      if (r.Length == 14 + (data == null ? 2 * n : 0) && r[12] == 0 && r[13] == 0) return r[14..];
    } catch (SocketException) {
    }
    return null;
  }

  // Words go high byte first; a word reads back as a signed 16-bit int.
  static bool Write(HandleRef h, int addr, IEnumerable<int> w) {
    // Example: -1234 is 0xFB2E, sent as 0xFB then 0x2E; Read turns 0xFB2E back into -1234 through
    // short.
    byte[] b = w.SelectMany(x => new[] { (byte)(x >> 8), (byte)x }).ToArray();
    return Cmd(h, addr, b.Length / 2, b) != null;
  }

  static int[] Read(HandleRef h, int addr, int n) {
    return Cmd(h, addr, n, null)?.Chunk(2).Select(x => (int)(short)(x[0] << 8 | x[1])).ToArray();
  }

  // A float's 32 bits take two words, the low half first.
  static IEnumerable<int> Words(IEnumerable<float> f) {
    // Example: 1.1f has bits 0x3F8CCCCD, written as 0xCCCD then 0x3F8C because Write keeps each
    // value's low 16 bits; Floats masks off the sign that Read gives the low word.
    return f.Select(BitConverter.SingleToInt32Bits).SelectMany(x => new[] { x, x >> 16 });
  }

  static float[] Floats(int[] w) {
    return w?.Chunk(2).Select(x => BitConverter.Int32BitsToSingle(x[0] & 0xFFFF | x[1] << 16)).ToArray();
  }

  static bool Fill<T>(HandleRef v, T[] w) {
    // After a failed read the caller's list keeps its old contents.
    if (w == null) return false;
    ((List<T>)v.Wrapper).Clear();
    ((List<T>)v.Wrapper).AddRange(w);
    return true;
  }

  public static IntPtr new_CFinsLibUDPForCSHarp() {
    return GCHandle.ToIntPtr(GCHandle.Alloc(new Client()));
  }

  public static void delete_CFinsLibUDPForCSHarp(HandleRef h) {
    CFinsLibUDPForCSHarp_close(h);
    GCHandle.FromIntPtr(h.Handle).Free();
  }

  public static bool CFinsLibUDPForCSHarp_init(HandleRef h, string ipAddr, int portNum, int localIp) {
    if (ipAddr == null) return Null("ipAddr");
    if (!IPAddress.TryParse(ipAddr, out IPAddress ip)) return false;
    Client c = C(h);
    CFinsLibUDPForCSHarp_close(h);
    c.udp = new UdpClient(ip.AddressFamily);
    c.udp.Client.ReceiveTimeout = 1000;
    c.udp.Connect(ip, portNum);
    c.da1 = ip.GetAddressBytes()[^1];
    c.sa1 = (byte)localIp;
    // A one-word read of address 0 probes the controller; without a valid answer the socket is
    // closed and init returns false.
    if (Read(h, 0, 1) == null) CFinsLibUDPForCSHarp_close(h);
    return c.udp != null;
  }

  public static bool CFinsLibUDPForCSHarp_SetSingleRegDataInt(HandleRef h, int RegAddr, int RegData) {
    return Write(h, RegAddr, new[] { RegData });
  }

  public static int CFinsLibUDPForCSHarp_GetSingleRegDataInt(HandleRef h, int RegAddr) {
    return Read(h, RegAddr, 1)?[0] ?? 0;
  }

  public static bool CFinsLibUDPForCSHarp_SetSingleRegDataFloat(HandleRef h, int RegAddr, float RegData) {
    return Write(h, RegAddr, Words(new[] { RegData }));
  }

  public static float CFinsLibUDPForCSHarp_GetSingleRegDataFloat(HandleRef h, int RegAddr) {
    return Floats(Read(h, RegAddr, 2))?[0] ?? 0f;
  }

  // setlen characters padded with zero bytes, two a word, the first in the high byte.
  public static bool CFinsLibUDPForCSHarp_SetSingleRegDataStr(HandleRef h, int RegAddr, int setlen, string RegData) {
    if (RegData == null) return Null("RegData");
    // Example: setlen 5 and "abcdefg" give the bytes abcde and a zero, three words, the first
    // 0x6162.
    byte[] b = new byte[setlen + setlen % 2];
    Encoding.Latin1.GetBytes(RegData, 0, Math.Min(setlen, RegData.Length), b, 0);
    return Cmd(h, RegAddr, b.Length / 2, b) != null;
  }

  public static string CFinsLibUDPForCSHarp_GetSingleRegDataStr(HandleRef h, int RegAddr, int getlen) {
    byte[] b = Cmd(h, RegAddr, (getlen + 1) / 2, null);
    // The text is cut at the first zero byte; a failed read gives an empty string.
    return b == null ? "" : Encoding.Latin1.GetString(b, 0, getlen).Split('\0')[0];
  }

  public static bool CFinsLibUDPForCSHarp_SetMultiRegDataInt(HandleRef h, int RegAddr, int RegLen, HandleRef v) {
    // At most RegLen values are written, fewer if the list is shorter.
    return v.Wrapper == null ? Null("dataValue") : Write(h, RegAddr, ((vectors_int)v.Wrapper).Take(RegLen));
  }

  public static bool CFinsLibUDPForCSHarp_GetMutliRegDataInt(HandleRef h, int RegAddr, int RegLen, HandleRef v) {
    return v.Wrapper == null ? Null("dataOutValue") : Fill(v, Read(h, RegAddr, RegLen));
  }

  public static bool CFinsLibUDPForCSHarp_SetMultiRegDataFloat(HandleRef h, int RegAddr, int RegLen, HandleRef v) {
    return v.Wrapper == null ? Null("dataValue") : Write(h, RegAddr, Words(((vectors_float)v.Wrapper).Take(RegLen)));
  }

  public static bool CFinsLibUDPForCSHarp_GetMutliRegDataFloat(HandleRef h, int RegAddr, int RegLen, HandleRef v) {
    return v.Wrapper == null ? Null("dataOutValue") : Fill(v, Floats(Read(h, RegAddr, 2 * RegLen)));
  }

  public static bool CFinsLibUDPForCSHarp_IsConnected(HandleRef h) {
    // Stays true after later failed transfers; only close and a failed init probe clear it.
    return C(h).udp != null;
  }

  public static void CFinsLibUDPForCSHarp_close(HandleRef h) {
    Client c = C(h);
    c.udp?.Close();
    c.udp = null;
  }
}
