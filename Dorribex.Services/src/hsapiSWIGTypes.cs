// Stand-ins for the SWIG-generated wrapper types of the native hsapi library that hsapiSWIG.cs
// uses but the tree lacks: opaque handles (only a constructor and getCPtr) and the three enums,
// whose values pass through as ints.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native pointer in a HandleRef with this object as its wrapper. The runtime then keeps
/// the object alive until a P/Invoke call that receives the handle returns.
/// </summary>
public class dorribex_pkt_t {
  private HandleRef swigCPtr;

  internal dorribex_pkt_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so a null argument reaches the native side as a null
  /// pointer.
  /// </summary>
  internal static HandleRef getCPtr(dorribex_pkt_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// This has the same shape as dorribex_pkt_t: an opaque pointer with only the HandleRef round trip.
/// </summary>
public class dorribex_session_id_t {
  private HandleRef swigCPtr;

  internal dorribex_session_id_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(dorribex_session_id_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class dorribex_status_t {
  private HandleRef swigCPtr;

  internal dorribex_status_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(dorribex_status_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class dorribex_resp_status_t {
  private HandleRef swigCPtr;

  internal dorribex_resp_status_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(dorribex_resp_status_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class dorribex_ppg_status_t {
  private HandleRef swigCPtr;

  internal dorribex_ppg_status_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(dorribex_ppg_status_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// This is an opaque pointer-to-pointer type. It has no fields, and code can only pass it on or
/// turn it back into its handle.
/// </summary>
public class SWIGTYPE_p_p_int {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_int(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_int obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class SWIGTYPE_p_p_unsigned_long_long {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_unsigned_long_long(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_unsigned_long_long obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// An enum with no members still holds any int cast to it, so values read as ints and cast here
/// keep their number. ToString then gives the digits.
/// </summary>
public enum rst_reason_t {
}

public enum nmi_level_t {
}

public enum dorribex_log_priority_level_t {
}
