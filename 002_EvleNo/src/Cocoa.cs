/*
 * Talks to the macOS Objective-C runtime directly to find the application's window, report its
 * style mask and sizes, and resize it. Window picks the window, and both Describe and
 * SetContentSize start from it. Each objc_msgSend import gives the marshaller the argument and
 * return shape that one selector expects.
 */
using System;
using System.Runtime.InteropServices;

namespace EvleNo {
  static class Cocoa {
    const string ObjC = "/usr/lib/libobjc.A.dylib";

    [DllImport(ObjC)] static extern IntPtr objc_getClass(string name);
    [DllImport(ObjC)] static extern IntPtr sel_registerName(string name);
    /// <summary>
    /// The same objc_msgSend entry point is bound under several managed signatures, one per
    /// selector shape: no argument, a long index, an unsigned result, a rect result, and rect
    /// arguments.
    /// </summary>
    [DllImport(ObjC, EntryPoint = "objc_msgSend")] static extern IntPtr Send(IntPtr r, IntPtr s);
    [DllImport(ObjC, EntryPoint = "objc_msgSend")] static extern IntPtr SendL(IntPtr r, IntPtr s, long i);
    [DllImport(ObjC, EntryPoint = "objc_msgSend")] static extern ulong SendU(IntPtr r, IntPtr s);
    [DllImport(ObjC, EntryPoint = "objc_msgSend")] static extern CGRect SendRect(IntPtr r, IntPtr s);
    [DllImport(ObjC, EntryPoint = "objc_msgSend")] static extern CGRect SendRectRect(IntPtr r, IntPtr s, CGRect f);
    [DllImport(ObjC, EntryPoint = "objc_msgSend")] static extern void SendSetFrame(IntPtr r, IntPtr s, CGRect f, [MarshalAs(UnmanagedType.I1)] bool display);

    /// <summary>
    /// Field order is origin x, y, then width and height, all doubles.
    /// </summary>
    public struct CGRect { public double x, y, w, h; }

    /// <summary>
    /// Tries mainWindow, then keyWindow, then the first entry of the windows array, and returns
    /// IntPtr.Zero when all three give nothing.
    /// </summary>
    public static IntPtr Window() {
      IntPtr app = Send(objc_getClass("NSApplication"), sel_registerName("sharedApplication"));
      IntPtr window = Send(app, sel_registerName("mainWindow"));
      if (window == IntPtr.Zero) window = Send(app, sel_registerName("keyWindow"));
      if (window == IntPtr.Zero) {
        IntPtr windows = Send(app, sel_registerName("windows"));
        if (SendU(windows, sel_registerName("count")) > 0) window = SendL(windows, sel_registerName("objectAtIndex:"), 0);
      }
      return window;
    }

    public static string Describe() {
      IntPtr window = Window();
      if (window == IntPtr.Zero) return "native window=null";
      ulong mask = SendU(window, sel_registerName("styleMask"));
      CGRect frame = SendRect(window, sel_registerName("frame"));
      CGRect content = SendRectRect(window, sel_registerName("contentRectForFrameRect:"), frame);
      // Prints the mask in hex and whether bits 0x8 and 0x4000 are set, followed by the outer
      // frame size and the content size.
      return "native mask=" + mask.ToString("x") + " full=" + ((mask & 8ul) != 0) + " simple=" + ((mask & 0x4000ul) != 0)
        + " frame=" + frame.w + "x" + frame.h + " content=" + content.w + "x" + content.h;
    }

    public static void SetContentSize(double width, double height) {
      IntPtr window = Window();
      if (window == IntPtr.Zero) throw new Exception("native window=null");
      CGRect frame = SendRect(window, sel_registerName("frame"));
      CGRect content = SendRectRect(window, sel_registerName("contentRectForFrameRect:"), frame);
      // The height the frame adds around the content. For example, a frame of 800 high with 772 of
      // content gives 28, so a 1280x720 request becomes a frame 748 high.
      double titleHeight = frame.h - content.h;
      // The origin is at the bottom-left, so the top edge is kept fixed. For example, with a top
      // of 900 the new frame's y is 900 - 748 = 152.
      double top = frame.y + frame.h;
      CGRect next = new CGRect { x = frame.x, w = width, h = height + titleHeight };
      next.y = top - next.h;
      SendSetFrame(window, sel_registerName("setFrame:display:"), next, true);
    }
  }
}
