using System;
using System.Net;
using System.Threading.Tasks;
using Xunit;

/// <summary>Drives CFinsLibUDPForCSHarp against the PLC stand-in.</summary>
public class Tests {
  /// <summary>
  /// Port 0 lets the system pick a free port, which is read back from the bound endpoint.
  /// </summary>
  static readonly FinsPlc Plc = new FinsPlc(0);
  static readonly int Port = ((IPEndPoint)Plc.Udp.Client.LocalEndPoint).Port;

  static Tests() {
    // Serve loops forever on a pool thread, answering every test's requests.
    Task.Run(Plc.Serve);
  }

  static CFinsLibUDPForCSHarp Open() {
    var c = new CFinsLibUDPForCSHarp();
    Assert.True(c.init("127.0.0.1", Port, 2));
    return c;
  }

  [Fact]
  public void Link() {
    using var c = Open();
    Assert.True(c.IsConnected());
    c.close();
    Assert.False(c.IsConnected());
    // With the socket closed, Cmd returns null before sending.
    Assert.False(c.SetSingleRegDataInt(0, 1));
    Assert.False(c.init("127.0.0.2", Port, 2));
    Assert.Throws<ArgumentNullException>(() => c.init(null, Port, 2));
  }

  [Fact]
  public void SingleValues() {
    using var c = Open();
    c.SetSingleRegDataInt(10, -5);
    Assert.Equal(-5, c.GetSingleRegDataInt(10));
    c.SetSingleRegDataFloat(20, 1.1f);
    Assert.Equal(1.1f, c.GetSingleRegDataFloat(20));
    // Word 21 holds the high half of 1.1f's bits 0x3F8CCCCD.
    Assert.Equal(0x3F8C, c.GetSingleRegDataInt(21));
    c.SetSingleRegDataStr(30, 5, "abcdefg");
    Assert.Equal("abcde", c.GetSingleRegDataStr(30, 8));
    Assert.Equal(0x6162, c.GetSingleRegDataInt(30));
  }

  [Fact]
  public void Blocks() {
    using var c = Open();
    var i = new vectors_int { 1, -2, 300 };
    // io starts with a value to show that the read replaces its contents.
    var io = new vectors_int { 9 };
    c.SetMultiRegDataInt(40, 3, i);
    Assert.True(c.GetMutliRegDataInt(40, 3, io));
    Assert.Equal(i, io);
    var f = new vectors_float { 0.5f, -7.3f };
    var fo = new vectors_float();
    c.SetMultiRegDataFloat(50, 2, f);
    Assert.True(c.GetMutliRegDataFloat(50, 2, fo));
    Assert.Equal(f, fo);
    Assert.Throws<ArgumentNullException>(() => c.SetMultiRegDataInt(40, 3, null));
  }

  [Fact]
  public void Refusal() {
    using var c = Open();
    Assert.False(c.SetSingleRegDataInt(40000, 1));
    Assert.Equal(0, c.GetSingleRegDataInt(40000));
  }
}
