using System;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using UnityEngine;
using ZXing;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Decodes one camera frame's QR code off the main thread. The pixel buffer is read, not
    /// copied, so the caller waits for the task (it is a Future) before refilling it.
    /// DecodeResult stays null when the frame holds no code.
    /// </summary>
    public sealed class BarReaderTask : Future<Result>, ITask
    {
        private readonly BarcodeReader m_BarcodeReader;
        private readonly Color32[] m_Pixels;
        private readonly int m_Width;
        private readonly int m_Height;

        public BarReaderTask(BarcodeReader barcodeReader, Color32[] pixels, int width, int height) : base(null)
        {
            m_BarcodeReader = barcodeReader;
            m_Pixels = pixels;
            m_Width = width;
            m_Height = height;
        }

        public Result DecodeResult => IsSuccess ? Get() : null;

        public string OriginStackTrace => string.Empty;

        public string GetName()
        {
            return "BarReaderTask";
        }

        public void Execute()
        {
            try
            {
                Resolve(m_BarcodeReader.Decode(m_Pixels, m_Width, m_Height));
            }
            catch (Exception e)
            {
                Reject(e);
            }
        }
    }
}
