// Stand-in for the native hsapi library (the P/Invoke class SWIG generates for it; the native
// library is not available): plain managed code, no DllImport. new_X hands out a handle from a
// counter, X_field_set/X_field_get keep and return that handle's field values (a field never set
// reads as its default), delete_X frees the handle, Callback_director_connect keeps the delegates,
// and the Callback_on* calls do nothing.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// The native calls of hsapiSWIG.cs, played by a managed store of handles and their fields.
/// </summary>
static class hsapiPINVOKE {
  private static readonly object _lock = new object();
  private static long _lastHandle;
  private static readonly Dictionary<IntPtr, Dictionary<string, object>> _fields = new Dictionary<IntPtr, Dictionary<string, object>>();

  private static IntPtr New() {
    // Handles are 1, 2, 3 and so on from the counter, never addresses of native memory as the
    // generated class returns. Here they serve only as keys into _fields.
    IntPtr handle = new IntPtr(Interlocked.Increment(ref _lastHandle));
    lock (_lock) _fields[handle] = new Dictionary<string, object>();
    return handle;
  }

  private static void Delete(HandleRef h) {
    // After delete, a get or set on the same handle throws KeyNotFoundException from the
    // dictionary. The generated class instead frees native memory.
    lock (_lock) _fields.Remove(h.Handle);
  }

  // A value is kept under the setter's name; X_field_get reads what X_field_set kept.
  private static void Set(HandleRef h, object value, [CallerMemberName] string member = null) {
    lock (_lock) _fields[h.Handle][member] = value;
  }

  private static T Get<T>(HandleRef h, [CallerMemberName] string member = null) {
    object value;
    lock (_lock) return _fields[h.Handle].TryGetValue(member.Substring(0, member.Length - 4) + "_set", out value) ? (T)value : default(T);
  }

  public static IntPtr new_Callback() { return New(); }
  public static void delete_Callback(HandleRef h) { Delete(h); }
  /// <summary>
  /// The delegates are only stored, and nothing here ever invokes them. SWIG's generated connect
  /// passes them to the native director, which calls them back when the native library raises the
  /// matching virtual method.
  /// </summary>
  public static void Callback_director_connect(HandleRef h, Callback.SwigDelegateCallback_0 d0, Callback.SwigDelegateCallback_1 d1, Callback.SwigDelegateCallback_2 d2, Callback.SwigDelegateCallback_3 d3) { Set(h, new Delegate[] { d0, d1, d2, d3 }); }
  /// <summary>
  /// In SWIG's generated class, these calls enter the native library, and the explicit variant runs
  /// the base class's own method. Here neither variant reaches any code, so a call has no effect
  /// and raises no callback.
  /// </summary>
  public static void Callback_onLog(HandleRef h, int level, string logtext) { }
  public static void Callback_onLogSwigExplicitCallback(HandleRef h, int level, string logtext) { }
  public static void Callback_onDataPacketReceived(HandleRef h, HandleRef packet, ulong time) { }
  public static void Callback_onDataPacketReceivedSwigExplicitCallback(HandleRef h, HandleRef packet, ulong time) { }
  public static void Callback_onRawDataPacketReceived(HandleRef h, HandleRef packet, HandleRef time) { }
  public static void Callback_onRawDataPacketReceivedSwigExplicitCallback(HandleRef h, HandleRef packet, HandleRef time) { }
  public static void Callback_onAnnotationPacketReceived(HandleRef h, HandleRef packet, ulong time) { }
  public static void Callback_onAnnotationPacketReceivedSwigExplicitCallback(HandleRef h, HandleRef packet, ulong time) { }

  public static IntPtr new_HexNumVersion_t() { return New(); }
  public static void delete_HexNumVersion_t(HandleRef h) { Delete(h); }
  public static IntPtr new_dorribex_annotation_t() { return New(); }
  public static void delete_dorribex_annotation_t(HandleRef h) { Delete(h); }
  public static IntPtr new_dorribex_data_t() { return New(); }
  public static void delete_dorribex_data_t(HandleRef h) { Delete(h); }
  public static IntPtr new_dorribex_device_sec_status_t() { return New(); }
  public static void delete_dorribex_device_sec_status_t(HandleRef h) { Delete(h); }
  public static IntPtr new_dorribex_ecg_status_t() { return New(); }
  public static void delete_dorribex_ecg_status_t(HandleRef h) { Delete(h); }

  public static void HexNumVersion_t_major_set(HandleRef h, byte value) { Set(h, value); }
  public static byte HexNumVersion_t_major_get(HandleRef h) { return Get<byte>(h); }
  public static void HexNumVersion_t_minor_set(HandleRef h, byte value) { Set(h, value); }
  public static byte HexNumVersion_t_minor_get(HandleRef h) { return Get<byte>(h); }
  public static void HexNumVersion_t_subminor_set(HandleRef h, byte value) { Set(h, value); }
  public static byte HexNumVersion_t_subminor_get(HandleRef h) { return Get<byte>(h); }
  public static void dorribex_annotation_t_session_id_set(HandleRef h, HandleRef value) { Set(h, value.Handle); }
  public static IntPtr dorribex_annotation_t_session_id_get(HandleRef h) { return Get<IntPtr>(h); }
  public static void dorribex_annotation_t_time_set(HandleRef h, ulong value) { Set(h, value); }
  public static ulong dorribex_annotation_t_time_get(HandleRef h) { return Get<ulong>(h); }
  public static void dorribex_data_t_nChannels_set(HandleRef h, byte value) { Set(h, value); }
  public static byte dorribex_data_t_nChannels_get(HandleRef h) { return Get<byte>(h); }
  public static void dorribex_data_t_nValues_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_data_t_nValues_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_data_t_values_set(HandleRef h, HandleRef value) { Set(h, value.Handle); }
  public static IntPtr dorribex_data_t_values_get(HandleRef h) { return Get<IntPtr>(h); }
  public static void dorribex_data_t_statusByte_set(HandleRef h, byte value) { Set(h, value); }
  public static byte dorribex_data_t_statusByte_get(HandleRef h) { return Get<byte>(h); }
  public static void dorribex_data_t_ecgStatus_set(HandleRef h, HandleRef value) { Set(h, value.Handle); }
  public static IntPtr dorribex_data_t_ecgStatus_get(HandleRef h) { return Get<IntPtr>(h); }
  public static void dorribex_data_t_respStatus_set(HandleRef h, HandleRef value) { Set(h, value.Handle); }
  public static IntPtr dorribex_data_t_respStatus_get(HandleRef h) { return Get<IntPtr>(h); }
  public static void dorribex_data_t_ppgStatus_set(HandleRef h, HandleRef value) { Set(h, value.Handle); }
  public static IntPtr dorribex_data_t_ppgStatus_get(HandleRef h) { return Get<IntPtr>(h); }
  public static void dorribex_data_t_status_set(HandleRef h, HandleRef value) { Set(h, value.Handle); }
  public static IntPtr dorribex_data_t_status_get(HandleRef h) { return Get<IntPtr>(h); }
  public static void dorribex_device_sec_status_t_ecg_missed_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_ecg_missed_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_resp_missed_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_resp_missed_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_acc_missed_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_acc_missed_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_ppg_missed_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_ppg_missed_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_temp_missed_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_temp_missed_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_ecg_sample_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_ecg_sample_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_resp_sample_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_resp_sample_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_acc_sample_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_acc_sample_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_ppg_sample_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_ppg_sample_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_temp_sample_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_temp_sample_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_ecg_filter_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_ecg_filter_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_resp_filter_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_resp_filter_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_acc_filter_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_acc_filter_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_ppg_filter_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_ppg_filter_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_temp_filter_buffer_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_temp_filter_buffer_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_uart_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_uart_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_nonin_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_nonin_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_stack_usage_set(HandleRef h, ushort value) { Set(h, value); }
  public static ushort dorribex_device_sec_status_t_stack_usage_get(HandleRef h) { return Get<ushort>(h); }
  public static void dorribex_device_sec_status_t_rst_reason_set(HandleRef h, int value) { Set(h, value); }
  public static int dorribex_device_sec_status_t_rst_reason_get(HandleRef h) { return Get<int>(h); }
  public static void dorribex_device_sec_status_t_sd_fail_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_device_sec_status_t_sd_fail_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_device_sec_status_t_bt_fail_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_device_sec_status_t_bt_fail_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_device_sec_status_t_sec_fs_errors_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_device_sec_status_t_sec_fs_errors_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_device_sec_status_t_sec_bt_errors_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_device_sec_status_t_sec_bt_errors_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_device_sec_status_t_sec_rtc_errors_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_device_sec_status_t_sec_rtc_errors_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_device_sec_status_t_sec_nonin_errors_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_device_sec_status_t_sec_nonin_errors_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_device_sec_status_t_sec_acc_errors_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_device_sec_status_t_sec_acc_errors_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_device_sec_status_t_clk_nmi_set(HandleRef h, int value) { Set(h, value); }
  public static int dorribex_device_sec_status_t_clk_nmi_get(HandleRef h) { return Get<int>(h); }
  public static void dorribex_device_sec_status_t_usb_nmi_set(HandleRef h, int value) { Set(h, value); }
  public static int dorribex_device_sec_status_t_usb_nmi_get(HandleRef h) { return Get<int>(h); }
  public static void dorribex_device_sec_status_t_pwr_nmi_set(HandleRef h, int value) { Set(h, value); }
  public static int dorribex_device_sec_status_t_pwr_nmi_get(HandleRef h) { return Get<int>(h); }
  public static void dorribex_ecg_status_t_ok_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_ecg_status_t_ok_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_ecg_status_t_disconnected_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_ecg_status_t_disconnected_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_ecg_status_t_ecg_50_60Hz_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_ecg_status_t_ecg_50_60Hz_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_ecg_status_t_ecg_saturated_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_ecg_status_t_ecg_saturated_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_ecg_status_t_ecg_artifacts_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_ecg_status_t_ecg_artifacts_get(HandleRef h) { return Get<bool>(h); }
  public static void dorribex_ecg_status_t_rr_unreliable_set(HandleRef h, bool value) { Set(h, value); }
  public static bool dorribex_ecg_status_t_rr_unreliable_get(HandleRef h) { return Get<bool>(h); }
}
