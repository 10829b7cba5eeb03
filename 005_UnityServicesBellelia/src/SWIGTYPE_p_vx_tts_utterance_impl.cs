/*
 * Wraps an opaque native pointer in a HandleRef, which keeps this wrapper reachable while the
 * pointer is passed to native calls; a null wrapper becomes a zero handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Unity.Services.Bellelia
{

internal class SWIGTYPE_p_vx_tts_utterance_impl {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_vx_tts_utterance_impl(IntPtr cPtr, bool futureUse) {
    // The futureUse flag is not read here.
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_vx_tts_utterance_impl() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_vx_tts_utterance_impl obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Gives the same handle as getCPtr and leaves the stored pointer unchanged.
  /// </summary>
  internal static HandleRef swigRelease(SWIGTYPE_p_vx_tts_utterance_impl obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
