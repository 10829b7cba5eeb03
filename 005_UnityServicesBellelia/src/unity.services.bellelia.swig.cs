/*
 * Wraps raw native addresses in small typed C# classes so that one kind of address cannot be
 * passed where another is expected. Each class stores its address in a HandleRef. Two static
 * helpers, getCPtr and swigRelease, turn a wrapper, or a null reference, back into a HandleRef for
 * native calls. All 28 classes have the same shape and differ only in their type name. None of
 * them reads, writes or frees the memory behind the address, and none defines a finalizer or
 * Dispose, so freeing stays with whatever code produced the address.
 */
namespace Unity.Services.Bellelia {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Used only as a typed holder. Code receives an instance from a native call and later hands it
/// back through getCPtr or swigRelease. Nothing in the class interprets the address.
/// </summary>
internal class SWIGTYPE_p_p_vx_req_session_set_participant_volume_for_me {
  /// <summary>
  /// Holds the native address together with the wrapper object. It is assigned only in the two
  /// constructors and never changed afterwards, so every later read sees the value fixed at
  /// construction.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// Stores cPtr exactly as given, with no check for IntPtr.Zero. Passing this as the HandleRef
  /// wrapper keeps the instance reachable for the duration of any platform invoke call that
  /// receives swigCPtr, so the object cannot be collected mid-call.
  /// </summary>
  internal SWIGTYPE_p_p_vx_req_session_set_participant_volume_for_me(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Protected and parameterless, so only derived classes can use it. It leaves the wrapper slot
  /// null and the address zero. getCPtr on such an instance therefore yields the same value as
  /// getCPtr(null).
  /// </summary>
  protected SWIGTYPE_p_p_vx_req_session_set_participant_volume_for_me() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// Passing null is allowed and gives a HandleRef whose Wrapper is null and whose Handle is
  /// IntPtr.Zero. For a live instance built from some address A, the result carries Wrapper = that
  /// instance and Handle = A. HandleRef is a struct, so the caller gets a copy of the stored field.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_session_set_participant_volume_for_me obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Returns exactly what getCPtr would return for the same argument. The stored field is left as
  /// it was, so the instance still reports the same address after this call.
  /// </summary>
  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_session_set_participant_volume_for_me obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// No Equals or GetHashCode override is defined. Two instances made from the same address therefore
/// compare unequal with == and act as separate keys in dictionaries.
/// </summary>
internal class SWIGTYPE_p_p_vx_req_session_set_presence_custom_metadata {
  private HandleRef swigCPtr;

  /// <summary>
  /// Like every constructor of this kind, it is internal, so only code in this assembly can wrap a
  /// raw IntPtr in this type.
  /// </summary>
  internal SWIGTYPE_p_p_vx_req_session_set_presence_custom_metadata(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_req_session_set_presence_custom_metadata() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_session_set_presence_custom_metadata obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_session_set_presence_custom_metadata obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// Keeping a separate class per native type means the compiler rejects passing, for example, a
/// SWIGTYPE_p_p_vx_req_session_terminate where a SWIGTYPE_p_p_vx_req_session_set_voice_font is
/// expected, even though both hold only an IntPtr.
/// </summary>
internal class SWIGTYPE_p_p_vx_req_session_set_voice_font {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_req_session_set_voice_font(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_req_session_set_voice_font() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// Callers should compare the returned Handle against IntPtr.Zero, not the wrapper argument
  /// against null. A non-null wrapper can still carry a zero address when it was constructed from
  /// IntPtr.Zero.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_session_set_voice_font obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_session_set_voice_font obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// The class is not sealed, so the protected constructor can be reached from a subclass. A subclass
/// inherits no extra behaviour beyond the private field it cannot see.
/// </summary>
internal class SWIGTYPE_p_p_vx_req_session_terminate {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_req_session_terminate(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_req_session_terminate() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_session_terminate obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Because the field stays intact, native code that takes ownership through this call and frees
  /// the address leaves this instance holding a dangling value. The instance should not be passed
  /// on again afterwards.
  /// </summary>
  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_session_terminate obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_req_session_text_connect {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_req_session_text_connect(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_req_session_text_connect() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_session_text_connect obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_session_text_connect obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_req_session_text_disconnect {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_req_session_text_disconnect(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_req_session_text_disconnect() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_session_text_disconnect obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_session_text_disconnect obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_req_session_transcription_control {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_req_session_transcription_control(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_req_session_transcription_control() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_session_transcription_control obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_session_transcription_control obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// Like its siblings, it is a plain reference type with one field. Creating it allocates only a
/// managed object and copies the address, with no native work.
/// </summary>
internal class SWIGTYPE_p_p_vx_state_account {
  private HandleRef swigCPtr;

  /// <summary>
  /// If the same address is wrapped twice, two independent managed objects result. Each one keeps
  /// itself, and not the other, alive during native calls.
  /// </summary>
  internal SWIGTYPE_p_p_vx_state_account(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_state_account() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_state_account obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_state_account obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_state_buddy {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_state_buddy(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_state_buddy() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_state_buddy obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_state_buddy obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_state_buddy_contact {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_state_buddy_contact(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_state_buddy_contact() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_state_buddy_contact obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_state_buddy_contact obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_state_buddy_group {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_state_buddy_group(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_state_buddy_group() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_state_buddy_group obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_state_buddy_group obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// The state-related wrappers from here on follow the same pattern as the request-related ones
/// above. They hold an address and return it on request, without caching or validating anything.
/// </summary>
internal class SWIGTYPE_p_p_vx_state_connector {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_state_connector(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_state_connector() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// The null branch avoids a NullReferenceException on obj.swigCPtr. Optional native arguments can
  /// therefore be expressed by passing null.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_state_connector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_state_connector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_state_participant {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_state_participant(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_state_participant() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_state_participant obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_state_participant obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_state_session {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_state_session(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_state_session() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_state_session obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_state_session obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_state_sessiongroup {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_state_sessiongroup(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_state_sessiongroup() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_state_sessiongroup obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_state_sessiongroup obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// The GC-lifetime guarantee of HandleRef covers only the managed instance, not the native memory
/// it points to. Keeping this object alive does not stop native code from releasing the address.
/// </summary>
internal class SWIGTYPE_p_p_vx_translated_text {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_translated_text(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_translated_text() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_translated_text obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_translated_text obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_tts_utterance {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_tts_utterance(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_tts_utterance() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_tts_utterance obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_tts_utterance obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// The lifetime of the native object is never tied to this wrapper. Dropping the last reference to
/// an instance releases only the managed object.
/// </summary>
internal class SWIGTYPE_p_p_vx_tts_voice_info {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_tts_voice_info(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_tts_voice_info() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_tts_voice_info obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_tts_voice_info obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_user_channel {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_user_channel(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_user_channel() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_user_channel obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_user_channel obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_p_vx_voice_font {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_voice_font(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_voice_font() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_voice_font obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_voice_font obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// Same shape as the others. The name is used as it stands, and nothing in the class depends on
/// what the underlying native type holds.
/// </summary>
internal class SWIGTYPE_p_p_vx_vxd {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_p_vx_vxd(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_p_vx_vxd() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_vxd obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_vxd obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// Wrappers for scalar-named types such as SWIGTYPE_p_short carry no value of their own. Reading or
/// writing the pointed-to data must happen through native calls that accept the HandleRef from
/// getCPtr.
/// </summary>
internal class SWIGTYPE_p_short {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_short(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_short() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_short obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_short obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// Holds an address only. Its size in memory is that of one HandleRef, whatever the pointed-to type
/// is.
/// </summary>
internal class SWIGTYPE_p_size_t {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_size_t(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_size_t() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_size_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_size_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// As with the other scalar-named wrappers, the instance gives no managed access to the pointed-to
/// value, only to its address.
/// </summary>
internal class SWIGTYPE_p_time_t {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_time_t(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_time_t() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_time_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_time_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// The most general of the wrappers. Any address can be stored here, so the type check it provides
/// is weaker than that of the more specific classes.
/// </summary>
internal class SWIGTYPE_p_void {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// Returning a HandleRef instead of a bare IntPtr lets the marshaller extend the instance's
  /// lifetime across the call. An IntPtr alone would not keep obj reachable.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// Same shape as the others. The level value itself stays on the native side, and this class
/// exposes only where it lives.
/// </summary>
internal class SWIGTYPE_p_vx_noise_reduction_webrtcns_level {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_vx_noise_reduction_webrtcns_level(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_vx_noise_reduction_webrtcns_level() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_vx_noise_reduction_webrtcns_level obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_vx_noise_reduction_webrtcns_level obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

internal class SWIGTYPE_p_vx_noise_suppression_level {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_vx_noise_suppression_level(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_vx_noise_suppression_level() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_vx_noise_suppression_level obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal static HandleRef swigRelease(SWIGTYPE_p_vx_noise_suppression_level obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

/// <summary>
/// The last wrapper follows the same contract: construction copies the address, getCPtr and
/// swigRelease return it, null maps to a zero handle, and nothing is freed here.
/// </summary>
internal class SWIGTYPE_p_vx_participant_diagnostic_state_t {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_vx_participant_diagnostic_state_t(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_vx_participant_diagnostic_state_t() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_vx_participant_diagnostic_state_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Kept identical to getCPtr, as in every class above. Callers may use either helper, and neither
  /// changes the instance.
  /// </summary>
  internal static HandleRef swigRelease(SWIGTYPE_p_vx_participant_diagnostic_state_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
