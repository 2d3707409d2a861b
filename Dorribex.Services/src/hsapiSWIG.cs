/*
 * Managed classes wrap native structures and a native callback object so that C# code can read and
 * write them through the hsapiPINVOKE entry points. Each wrapper holds a HandleRef to the native
 * memory and a flag saying whether it owns that memory. The public constructors allocate native
 * memory and own it. Wrappers built from a raw pointer with cMemoryOwn false, as property getters
 * and callback dispatch build them, only view memory that something else frees. Callback works the
 * other way round: at construction it checks by reflection which of its four virtual handlers a
 * subclass overrides, and hands delegates for those handlers to the native side.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Subclass this and override any of the four virtual handlers to receive log lines and packets;
/// only overridden handlers get a delegate in SwigDirectorConnect, so only those can be reached
/// from native code.
/// </summary>
public class Callback : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// The delegates live in fields rather than locals because the native side keeps function
  /// pointers made from them; a delegate that is unreachable from managed code may be collected
  /// while native code can still call it. Fields left null mean that handler is not overridden.
  /// </summary>
  private SwigDelegateCallback_0 swigDelegate0;
  private SwigDelegateCallback_1 swigDelegate1;
  private SwigDelegateCallback_2 swigDelegate2;
  private SwigDelegateCallback_3 swigDelegate3;

  /// <summary>
  /// Wraps an existing native pointer without allocating. cMemoryOwn decides whether Dispose
  /// deletes the native object. Passing this into HandleRef keeps the wrapper alive for the length
  /// of each P/Invoke call that uses the handle.
  /// </summary>
  internal Callback(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so the native call receives a null pointer instead of
  /// throwing here.
  /// </summary>
  internal static HandleRef getCPtr(Callback obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer reuses Dispose, so owned native memory is still released if the caller never
  /// disposes; Dispose then suppresses any second finalization.
  /// </summary>
  ~Callback() {
    Dispose();
  }

  /// <summary>
  /// Repeated calls are harmless: the handle is zeroed after the first call, so later calls skip
  /// the delete. The ownership flag is cleared before the delete, and the lock keeps an explicit
  /// Dispose and the finalizer from both entering at once. After Dispose every native call on this
  /// object receives a zero handle.
  /// </summary>
  public  virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          hsapiPINVOKE.delete_Callback(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// These signatures carry only int, string, IntPtr and ulong so that the native side can call
  /// them. Handlers 0 and 3 have the same shape but stay separate delegate types so that each slot
  /// in director_connect keeps its own type.
  /// </summary>
  public delegate void SwigDelegateCallback_0(int level, string logtext);
  public delegate void SwigDelegateCallback_1(IntPtr packet, ulong time);
  public delegate void SwigDelegateCallback_2(IntPtr packet, IntPtr time);
  public delegate void SwigDelegateCallback_3(IntPtr packet, ulong time);

  /// <summary>
  /// The native object must exist before SwigDirectorConnect runs, because director_connect
  /// registers the delegates against swigCPtr. The constructor chain guarantees that order, and the
  /// new wrapper owns the allocation.
  /// </summary>
  public Callback() : this(hsapiPINVOKE.new_Callback(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// When the runtime type overrides onLog, the explicit entry point is used, and that is also the
  /// path base.onLog takes from inside an override. The plain entry point is used only when no
  /// override exists. The enum is passed to native code as its int value.
  /// </summary>
  public virtual void onLog(dorribex_log_priority_level_t level, string logtext) {
    if (SwigDerivedClassHasMethod("onLog", swigMethodTypes0)) hsapiPINVOKE.Callback_onLogSwigExplicitCallback(swigCPtr, (int)level, logtext); else hsapiPINVOKE.Callback_onLog(swigCPtr, (int)level, logtext);
  }

  /// <summary>
  /// A null packet is sent to native code as a zero pointer through getCPtr. The same
  /// overridden-or-not choice as in onLog picks the native entry point.
  /// </summary>
  public virtual void onDataPacketReceived(dorribex_pkt_t packet, ulong time) {
    if (SwigDerivedClassHasMethod("onDataPacketReceived", swigMethodTypes1)) hsapiPINVOKE.Callback_onDataPacketReceivedSwigExplicitCallback(swigCPtr, dorribex_pkt_t.getCPtr(packet), time); else hsapiPINVOKE.Callback_onDataPacketReceived(swigCPtr, dorribex_pkt_t.getCPtr(packet), time);
  }

  /// <summary>
  /// Unlike the other two packet handlers, time here is a wrapped pointer-to-pointer rather than a
  /// ulong value, so the native side and any override work through that pointer.
  /// </summary>
  public virtual void onRawDataPacketReceived(dorribex_pkt_t packet, SWIGTYPE_p_p_unsigned_long_long time) {
    if (SwigDerivedClassHasMethod("onRawDataPacketReceived", swigMethodTypes2)) hsapiPINVOKE.Callback_onRawDataPacketReceivedSwigExplicitCallback(swigCPtr, dorribex_pkt_t.getCPtr(packet), SWIGTYPE_p_p_unsigned_long_long.getCPtr(time)); else hsapiPINVOKE.Callback_onRawDataPacketReceived(swigCPtr, dorribex_pkt_t.getCPtr(packet), SWIGTYPE_p_p_unsigned_long_long.getCPtr(time));
  }

  public virtual void onAnnotationPacketReceived(dorribex_pkt_t packet, ulong time) {
    if (SwigDerivedClassHasMethod("onAnnotationPacketReceived", swigMethodTypes3)) hsapiPINVOKE.Callback_onAnnotationPacketReceivedSwigExplicitCallback(swigCPtr, dorribex_pkt_t.getCPtr(packet), time); else hsapiPINVOKE.Callback_onAnnotationPacketReceived(swigCPtr, dorribex_pkt_t.getCPtr(packet), time);
  }

  /// <summary>
  /// Called once, from the public constructor. Each of the four handlers is checked on its own. For
  /// example, a subclass that overrides only onLog passes one delegate and three nulls to
  /// director_connect.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("onLog", swigMethodTypes0)) swigDelegate0 = new SwigDelegateCallback_0(SwigDirectoronLog);
    if (SwigDerivedClassHasMethod("onDataPacketReceived", swigMethodTypes1)) swigDelegate1 = new SwigDelegateCallback_1(SwigDirectoronDataPacketReceived);
    if (SwigDerivedClassHasMethod("onRawDataPacketReceived", swigMethodTypes2)) swigDelegate2 = new SwigDelegateCallback_2(SwigDirectoronRawDataPacketReceived);
    if (SwigDerivedClassHasMethod("onAnnotationPacketReceived", swigMethodTypes3)) swigDelegate3 = new SwigDelegateCallback_3(SwigDirectoronAnnotationPacketReceived);
    hsapiPINVOKE.Callback_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3);
  }

  /// <summary>
  /// GetMethod with the exact parameter types returns the most-derived declaration of the method.
  /// If only Callback declares it, DeclaringType is Callback, and IsSubclassOf returns false
  /// because a type is not a subclass of itself. For class MyCb : Callback that overrides onLog,
  /// DeclaringType is MyCb and the result is true. Because both public and non-public instance
  /// methods are searched, the lookup matches on name and the exact type array.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(Callback));
    return hasDerivedMethod;
  }

  /// <summary>
  /// The int from native code is cast back to the enum unchecked, so a level with no named member
  /// still reaches onLog as a numeric enum value.
  /// </summary>
  private void SwigDirectoronLog(int level, string logtext) {
    onLog((dorribex_log_priority_level_t)level, logtext);
  }

  /// <summary>
  /// A zero pointer becomes null. Otherwise the packet is wrapped with cMemoryOwn false, so
  /// disposing or finalizing the wrapper never deletes the native packet; the native side keeps
  /// ownership.
  /// </summary>
  private void SwigDirectoronDataPacketReceived(IntPtr packet, ulong time) {
    onDataPacketReceived((packet == IntPtr.Zero) ? null : new dorribex_pkt_t(packet, false), time);
  }

  /// <summary>
  /// Both pointers are wrapped without ownership, and each becomes null on its own when zero, so an
  /// override must allow for either argument being null.
  /// </summary>
  private void SwigDirectoronRawDataPacketReceived(IntPtr packet, IntPtr time) {
    onRawDataPacketReceived((packet == IntPtr.Zero) ? null : new dorribex_pkt_t(packet, false), (time == IntPtr.Zero) ? null : new SWIGTYPE_p_p_unsigned_long_long(time, false));
  }

  /// <summary>
  /// Follows the same wrapping rule as onDataPacketReceived: null for a zero pointer, otherwise a
  /// wrapper that does not own the packet.
  /// </summary>
  private void SwigDirectoronAnnotationPacketReceived(IntPtr packet, ulong time) {
    onAnnotationPacketReceived((packet == IntPtr.Zero) ? null : new dorribex_pkt_t(packet, false), time);
  }

  /// <summary>
  /// These arrays must match the handler parameter lists exactly. A mismatch makes GetMethod find
  /// no method, and the override check then fails. Arrays 1 and 3 are identical, and only the
  /// method name tells those two lookups apart.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(dorribex_log_priority_level_t), typeof(string) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(dorribex_pkt_t), typeof(ulong) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(dorribex_pkt_t), typeof(SWIGTYPE_p_p_unsigned_long_long) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(dorribex_pkt_t), typeof(ulong) };
}

/// <summary>
/// Exposes three byte fields of a native struct. Every get and set goes straight to native memory
/// with no caching, so two wrappers around the same pointer see each other's writes at once.
/// </summary>
public class HexNumVersion_t : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// Wraps a native pointer as-is; with cMemoryOwn false, Dispose only zeroes the handle and leaves
  /// the native struct in place.
  /// </summary>
  internal HexNumVersion_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(HexNumVersion_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~HexNumVersion_t() {
    Dispose();
  }

  /// <summary>
  /// Works the same way as Callback.Dispose: idempotent, locked, and the native struct is deleted
  /// only when this wrapper owns it.
  /// </summary>
  public  virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          hsapiPINVOKE.delete_HexNumVersion_t(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Values are bytes, so each part ranges from 0 to 255.
  /// </summary>
  public byte major {
    set {
      hsapiPINVOKE.HexNumVersion_t_major_set(swigCPtr, value);
    } 
    get {
      byte ret = hsapiPINVOKE.HexNumVersion_t_major_get(swigCPtr);
      return ret;
    } 
  }

  public byte minor {
    set {
      hsapiPINVOKE.HexNumVersion_t_minor_set(swigCPtr, value);
    } 
    get {
      byte ret = hsapiPINVOKE.HexNumVersion_t_minor_get(swigCPtr);
      return ret;
    } 
  }

  public byte subminor {
    set {
      hsapiPINVOKE.HexNumVersion_t_subminor_set(swigCPtr, value);
    } 
    get {
      byte ret = hsapiPINVOKE.HexNumVersion_t_subminor_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a new native struct owned by this wrapper, which frees it on Dispose or
  /// finalization.
  /// </summary>
  public HexNumVersion_t() : this(hsapiPINVOKE.new_HexNumVersion_t(), true) {
  }

}

/// <summary>
/// Wraps a native annotation struct that holds a nested session id and a ulong time.
/// </summary>
public class dorribex_annotation_t : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal dorribex_annotation_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(dorribex_annotation_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~dorribex_annotation_t() {
    Dispose();
  }

  public  virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          hsapiPINVOKE.delete_dorribex_annotation_t(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each get builds a new wrapper that does not own the pointer native code returns, so disposing
  /// it frees nothing, and two gets give distinct wrapper objects. Setting null passes a zero
  /// pointer to the native setter.
  /// </summary>
  public dorribex_session_id_t session_id {
    set {
      hsapiPINVOKE.dorribex_annotation_t_session_id_set(swigCPtr, dorribex_session_id_t.getCPtr(value));
    } 
    get {
      IntPtr cPtr = hsapiPINVOKE.dorribex_annotation_t_session_id_get(swigCPtr);
      dorribex_session_id_t ret = (cPtr == IntPtr.Zero) ? null : new dorribex_session_id_t(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// A plain ulong copied to or from the native field on each access.
  /// </summary>
  public ulong time {
    set {
      hsapiPINVOKE.dorribex_annotation_t_time_set(swigCPtr, value);
    } 
    get {
      ulong ret = hsapiPINVOKE.dorribex_annotation_t_time_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Allocates and owns a fresh native annotation struct.
  /// </summary>
  public dorribex_annotation_t() : this(hsapiPINVOKE.new_dorribex_annotation_t(), true) {
  }

}

/// <summary>
/// Wraps a native sample struct: channel and value counts, a pointer-to-pointer for the values, a
/// raw status byte and four nested status structs.
/// </summary>
public class dorribex_data_t : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal dorribex_data_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(dorribex_data_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~dorribex_data_t() {
    Dispose();
  }

  public  virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          hsapiPINVOKE.delete_dorribex_data_t(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The count is a byte, so the range is 0 to 255.
  /// </summary>
  public byte nChannels {
    set {
      hsapiPINVOKE.dorribex_data_t_nChannels_set(swigCPtr, value);
    } 
    get {
      byte ret = hsapiPINVOKE.dorribex_data_t_nChannels_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// The count is a ushort, so the range is 0 to 65535. The wrapper keeps no link between this
  /// count and what values points to.
  /// </summary>
  public ushort nValues {
    set {
      hsapiPINVOKE.dorribex_data_t_nValues_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_data_t_nValues_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Returns a wrapped pointer-to-pointer, not a managed array; no copy or bounds check is made
  /// here. A zero native pointer yields null, and setting null writes a zero pointer.
  /// </summary>
  public SWIGTYPE_p_p_int values {
    set {
      hsapiPINVOKE.dorribex_data_t_values_set(swigCPtr, SWIGTYPE_p_p_int.getCPtr(value));
    } 
    get {
      IntPtr cPtr = hsapiPINVOKE.dorribex_data_t_values_get(swigCPtr);
      SWIGTYPE_p_p_int ret = (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_p_int(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Raw byte field, read and written directly; the wrapper does not derive it from the structured
  /// status properties below.
  /// </summary>
  public byte statusByte {
    set {
      hsapiPINVOKE.dorribex_data_t_statusByte_set(swigCPtr, value);
    } 
    get {
      byte ret = hsapiPINVOKE.dorribex_data_t_statusByte_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Like the other nested-struct getters, this returns a non-owning wrapper around a pointer from
  /// native code, made new on each get.
  /// </summary>
  public dorribex_ecg_status_t ecgStatus {
    set {
      hsapiPINVOKE.dorribex_data_t_ecgStatus_set(swigCPtr, dorribex_ecg_status_t.getCPtr(value));
    } 
    get {
      IntPtr cPtr = hsapiPINVOKE.dorribex_data_t_ecgStatus_get(swigCPtr);
      dorribex_ecg_status_t ret = (cPtr == IntPtr.Zero) ? null : new dorribex_ecg_status_t(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Follows the same rule as ecgStatus: a fresh wrapper that does not own the memory, or null for
  /// a zero pointer.
  /// </summary>
  public dorribex_resp_status_t respStatus {
    set {
      hsapiPINVOKE.dorribex_data_t_respStatus_set(swigCPtr, dorribex_resp_status_t.getCPtr(value));
    } 
    get {
      IntPtr cPtr = hsapiPINVOKE.dorribex_data_t_respStatus_get(swigCPtr);
      dorribex_resp_status_t ret = (cPtr == IntPtr.Zero) ? null : new dorribex_resp_status_t(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Follows the same rule as ecgStatus: a fresh wrapper that does not own the memory, or null for
  /// a zero pointer.
  /// </summary>
  public dorribex_ppg_status_t ppgStatus {
    set {
      hsapiPINVOKE.dorribex_data_t_ppgStatus_set(swigCPtr, dorribex_ppg_status_t.getCPtr(value));
    } 
    get {
      IntPtr cPtr = hsapiPINVOKE.dorribex_data_t_ppgStatus_get(swigCPtr);
      dorribex_ppg_status_t ret = (cPtr == IntPtr.Zero) ? null : new dorribex_ppg_status_t(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Follows the same rule as ecgStatus: a fresh wrapper that does not own the memory, or null for
  /// a zero pointer.
  /// </summary>
  public dorribex_status_t status {
    set {
      hsapiPINVOKE.dorribex_data_t_status_set(swigCPtr, dorribex_status_t.getCPtr(value));
    } 
    get {
      IntPtr cPtr = hsapiPINVOKE.dorribex_data_t_status_get(swigCPtr);
      dorribex_status_t ret = (cPtr == IntPtr.Zero) ? null : new dorribex_status_t(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Allocates and owns a new native struct; nested status getters on it return wrappers that do
  /// not own their memory.
  /// </summary>
  public dorribex_data_t() : this(hsapiPINVOKE.new_dorribex_data_t(), true) {
  }

}

/// <summary>
/// Flat native status struct of ushort counters, enum codes and bool flags, with each property
/// forwarding to one native getter and setter pair.
/// </summary>
public class dorribex_device_sec_status_t : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal dorribex_device_sec_status_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(dorribex_device_sec_status_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~dorribex_device_sec_status_t() {
    Dispose();
  }

  public  virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          hsapiPINVOKE.delete_dorribex_device_sec_status_t(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Counters are ushort, so 0 to 65535. A setter given a C# value outside that range does not
  /// compile without an explicit cast, and an unchecked cast wraps around, for example 65536
  /// becomes 0.
  /// </summary>
  public ushort ecg_missed {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_ecg_missed_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_ecg_missed_get(swigCPtr);
      return ret;
    } 
  }

  public ushort resp_missed {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_resp_missed_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_resp_missed_get(swigCPtr);
      return ret;
    } 
  }

  public ushort acc_missed {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_acc_missed_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_acc_missed_get(swigCPtr);
      return ret;
    } 
  }

  public ushort ppg_missed {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_ppg_missed_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_ppg_missed_get(swigCPtr);
      return ret;
    } 
  }

  public ushort temp_missed {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_temp_missed_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_temp_missed_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Buffer usage values are ushort like the counters above and are read from the native struct on
  /// each access.
  /// </summary>
  public ushort ecg_sample_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_ecg_sample_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_ecg_sample_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort resp_sample_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_resp_sample_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_resp_sample_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort acc_sample_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_acc_sample_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_acc_sample_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort ppg_sample_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_ppg_sample_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_ppg_sample_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort temp_sample_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_temp_sample_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_temp_sample_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort ecg_filter_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_ecg_filter_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_ecg_filter_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort resp_filter_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_resp_filter_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_resp_filter_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort acc_filter_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_acc_filter_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_acc_filter_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort ppg_filter_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_ppg_filter_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_ppg_filter_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort temp_filter_buffer_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_temp_filter_buffer_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_temp_filter_buffer_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort uart_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_uart_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_uart_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort nonin_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_nonin_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_nonin_usage_get(swigCPtr);
      return ret;
    } 
  }

  public ushort stack_usage {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_stack_usage_set(swigCPtr, value);
    } 
    get {
      ushort ret = hsapiPINVOKE.dorribex_device_sec_status_t_stack_usage_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// The enum crosses to native code as int. The getter casts without checking, so a native value
  /// with no named member still comes back as a numeric enum value.
  /// </summary>
  public rst_reason_t rst_reason {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_rst_reason_set(swigCPtr, (int)value);
    } 
    get {
      rst_reason_t ret = (rst_reason_t)hsapiPINVOKE.dorribex_device_sec_status_t_rst_reason_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Bool fields are marshalled by the hsapiPINVOKE declarations; each get is a fresh native read.
  /// </summary>
  public bool sd_fail {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_sd_fail_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_device_sec_status_t_sd_fail_get(swigCPtr);
      return ret;
    } 
  }

  public bool bt_fail {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_bt_fail_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_device_sec_status_t_bt_fail_get(swigCPtr);
      return ret;
    } 
  }

  public bool sec_fs_errors {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_sec_fs_errors_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_device_sec_status_t_sec_fs_errors_get(swigCPtr);
      return ret;
    } 
  }

  public bool sec_bt_errors {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_sec_bt_errors_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_device_sec_status_t_sec_bt_errors_get(swigCPtr);
      return ret;
    } 
  }

  public bool sec_rtc_errors {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_sec_rtc_errors_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_device_sec_status_t_sec_rtc_errors_get(swigCPtr);
      return ret;
    } 
  }

  public bool sec_nonin_errors {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_sec_nonin_errors_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_device_sec_status_t_sec_nonin_errors_get(swigCPtr);
      return ret;
    } 
  }

  public bool sec_acc_errors {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_sec_acc_errors_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_device_sec_status_t_sec_acc_errors_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// These three properties use the same int-to-enum casting as rst_reason, with no range check in
  /// either direction.
  /// </summary>
  public nmi_level_t clk_nmi {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_clk_nmi_set(swigCPtr, (int)value);
    } 
    get {
      nmi_level_t ret = (nmi_level_t)hsapiPINVOKE.dorribex_device_sec_status_t_clk_nmi_get(swigCPtr);
      return ret;
    } 
  }

  public nmi_level_t usb_nmi {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_usb_nmi_set(swigCPtr, (int)value);
    } 
    get {
      nmi_level_t ret = (nmi_level_t)hsapiPINVOKE.dorribex_device_sec_status_t_usb_nmi_get(swigCPtr);
      return ret;
    } 
  }

  public nmi_level_t pwr_nmi {
    set {
      hsapiPINVOKE.dorribex_device_sec_status_t_pwr_nmi_set(swigCPtr, (int)value);
    } 
    get {
      nmi_level_t ret = (nmi_level_t)hsapiPINVOKE.dorribex_device_sec_status_t_pwr_nmi_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Allocates and owns a new native struct, which Dispose or the finalizer deletes.
  /// </summary>
  public dorribex_device_sec_status_t() : this(hsapiPINVOKE.new_dorribex_device_sec_status_t(), true) {
  }

}

/// <summary>
/// Six independent bool flags of a native struct; the wrapper enforces no relation between ok and
/// the other flags.
/// </summary>
public class dorribex_ecg_status_t : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal dorribex_ecg_status_t(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(dorribex_ecg_status_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~dorribex_ecg_status_t() {
    Dispose();
  }

  public  virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          hsapiPINVOKE.delete_dorribex_ecg_status_t(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The flag is read from native memory on each access, so wrappers that share the pointer, such
  /// as those from dorribex_data_t.ecgStatus, see the same value.
  /// </summary>
  public bool ok {
    set {
      hsapiPINVOKE.dorribex_ecg_status_t_ok_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_ecg_status_t_ok_get(swigCPtr);
      return ret;
    } 
  }

  public bool disconnected {
    set {
      hsapiPINVOKE.dorribex_ecg_status_t_disconnected_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_ecg_status_t_disconnected_get(swigCPtr);
      return ret;
    } 
  }

  public bool ecg_50_60Hz {
    set {
      hsapiPINVOKE.dorribex_ecg_status_t_ecg_50_60Hz_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_ecg_status_t_ecg_50_60Hz_get(swigCPtr);
      return ret;
    } 
  }

  public bool ecg_saturated {
    set {
      hsapiPINVOKE.dorribex_ecg_status_t_ecg_saturated_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_ecg_status_t_ecg_saturated_get(swigCPtr);
      return ret;
    } 
  }

  public bool ecg_artifacts {
    set {
      hsapiPINVOKE.dorribex_ecg_status_t_ecg_artifacts_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_ecg_status_t_ecg_artifacts_get(swigCPtr);
      return ret;
    } 
  }

  public bool rr_unreliable {
    set {
      hsapiPINVOKE.dorribex_ecg_status_t_rr_unreliable_set(swigCPtr, value);
    } 
    get {
      bool ret = hsapiPINVOKE.dorribex_ecg_status_t_rr_unreliable_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Allocates and owns a standalone native struct, separate from any struct reached through
  /// dorribex_data_t.
  /// </summary>
  public dorribex_ecg_status_t() : this(hsapiPINVOKE.new_dorribex_ecg_status_t(), true) {
  }

}
