using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>The ints of a block write or read.</summary>
public class vectors_int : List<int> {
  internal static HandleRef getCPtr(vectors_int obj) {
    return new HandleRef(obj, IntPtr.Zero);
  }
}
