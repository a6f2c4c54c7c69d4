using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>The floats of a block write or read.</summary>
public class vectors_float : List<float> {
  internal static HandleRef getCPtr(vectors_float obj) {
    return new HandleRef(obj, IntPtr.Zero);
  }
}
