/*
 * Wraps a native object reached through a handle and forwards each call to a static interop
 * function: init, single-register reads and writes of int, float and string values, multi-register
 * reads and writes through int and float vectors, a connection check, and close. Every method
 * shares the one handle and the ownership flag. Dispose deletes the native object at most once,
 * and only when this wrapper owns it. The init, string-write and vector methods check for a
 * pending native exception after the call and rethrow it; the other methods return the native
 * result as is.
 */
using System;
using System.Runtime.InteropServices;

public class CFinsLibUDPForCSHarp : IDisposable {
  /// <summary>
  /// Handle to the native instance; Dispose replaces it with a zero handle, so later calls pass a
  /// null pointer.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native instance; it is cleared before the delete so a
  /// repeated Dispose cannot delete twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal CFinsLibUDPForCSHarp(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so the native side receives a null pointer instead of
  /// throwing here.
  /// </summary>
  internal static HandleRef getCPtr(CFinsLibUDPForCSHarp obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was never called, releasing the native object without touching other
  /// managed objects.
  /// </summary>
  ~CFinsLibUDPForCSHarp() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    // The native object is already released, so the finalizer is skipped.
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          FinsLibUDPForCSHarpPINVOKE.delete_CFinsLibUDPForCSHarp(swigCPtr);
        }
        // The handle is zeroed even when not owned, so the wrapper stops referring to memory it
        // did not free.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Creates a fresh native instance and takes ownership of it.
  /// </summary>
  public CFinsLibUDPForCSHarp() : this(FinsLibUDPForCSHarpPINVOKE.new_CFinsLibUDPForCSHarp(), true) {
  }

  public bool init(string ipAddr, int portNum, int localIp) {
    bool ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_init(swigCPtr, ipAddr, portNum, localIp);
    // A native error recorded during the call surfaces here as a managed exception instead of the
    // return value.
    if (FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Pending) throw FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool SetSingleRegDataInt(int RegAddr, int RegData) {
    bool ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_SetSingleRegDataInt(swigCPtr, RegAddr, RegData);
    return ret;
  }

  public int GetSingleRegDataInt(int RegAddr) {
    int ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_GetSingleRegDataInt(swigCPtr, RegAddr);
    return ret;
  }

  public bool SetSingleRegDataFloat(int RegAddr, float RegData) {
    bool ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_SetSingleRegDataFloat(swigCPtr, RegAddr, RegData);
    return ret;
  }

  public float GetSingleRegDataFloat(int RegAddr) {
    float ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_GetSingleRegDataFloat(swigCPtr, RegAddr);
    return ret;
  }

  public bool SetSingleRegDataStr(int RegAddr, int setlen, string RegData) {
    bool ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_SetSingleRegDataStr(swigCPtr, RegAddr, setlen, RegData);
    if (FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Pending) throw FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public string GetSingleRegDataStr(int RegAddr, int getlen) {
    string ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_GetSingleRegDataStr(swigCPtr, RegAddr, getlen);
    return ret;
  }

  public bool SetMultiRegDataInt(int RegAddr, int RegLen, vectors_int dataValue) {
    bool ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_SetMultiRegDataInt(swigCPtr, RegAddr, RegLen, vectors_int.getCPtr(dataValue));
    if (FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Pending) throw FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The native side fills dataOutValue; passing null sends a zero handle.
  /// </summary>
  public bool GetMutliRegDataInt(int RegAddr, int RegLen, vectors_int dataOutValue) {
    bool ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_GetMutliRegDataInt(swigCPtr, RegAddr, RegLen, vectors_int.getCPtr(dataOutValue));
    if (FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Pending) throw FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool SetMultiRegDataFloat(int RegAddr, int RegLen, vectors_float dataValue) {
    bool ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_SetMultiRegDataFloat(swigCPtr, RegAddr, RegLen, vectors_float.getCPtr(dataValue));
    if (FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Pending) throw FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool GetMutliRegDataFloat(int RegAddr, int RegLen, vectors_float dataOutValue) {
    bool ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_GetMutliRegDataFloat(swigCPtr, RegAddr, RegLen, vectors_float.getCPtr(dataOutValue));
    if (FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Pending) throw FinsLibUDPForCSHarpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool IsConnected() {
    bool ret = FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_IsConnected(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Only forwards to the native close; the handle stays valid, so Dispose is still needed to free
  /// the object.
  /// </summary>
  public void close() {
    FinsLibUDPForCSHarpPINVOKE.CFinsLibUDPForCSHarp_close(swigCPtr);
  }

}
