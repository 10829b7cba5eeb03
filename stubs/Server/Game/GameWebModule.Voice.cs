// Stand-in for the game's private server (Valmetix.PrivateServer.ApiBase): the chat's voice memos (Valmetix.VoiceMemo).
// POST /voice/v1/upload takes a recording (16-bit PCM WAV), keeps it in memory under a new 32-character id and answers
// {"id", "ms"} (its length, from the WAV's own header); GET /voice/v1/memos/<id>?kind=wav serves it back. Only the
// WAV is kept: "kind=ogg" is not found (the game then asks for the WAV).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        /// <summary>The voice memos by id: the WAV as uploaded.</summary>
        private readonly Dictionary<string, byte[]> m_VoiceMemos = new Dictionary<string, byte[]>();

        private void RegisterVoiceRoutes()
        {
            m_App.MapPost("/voice/v1/upload", (HttpRequest request) => VoiceUploadAsync(request));
            m_App.MapGet("/voice/v1/memos/{id}", (string id, string kind) => VoiceMemoGet(id, kind));
        }

        private async Task<IResult> VoiceUploadAsync(HttpRequest request)
        {
            using var body = new MemoryStream();
            await request.Body.CopyToAsync(body);
            byte[] wav = body.ToArray();
            int ms = WavMilliseconds(wav);
            if (ms <= 0)
            {
                return Results.Json(new Dictionary<string, object> { ["error"] = "not a WAV recording" }, statusCode: 400);
            }
            string id = Guid.NewGuid().ToString("N");
            lock (m_VoiceMemos)
            {
                m_VoiceMemos[id] = wav;
            }
            return Results.Json(new Dictionary<string, object> { ["id"] = id, ["ms"] = ms });
        }

        private IResult VoiceMemoGet(string id, string kind)
        {
            lock (m_VoiceMemos)
            {
                return kind == "wav" && m_VoiceMemos.TryGetValue(id, out byte[] wav) ? Results.File(wav, "audio/wav") : Results.NotFound();
            }
        }

        /// <summary>The length of a 16-bit PCM WAV from its fmt and data chunks; 0 for anything else.</summary>
        private static int WavMilliseconds(byte[] wav)
        {
            if (wav.Length < 44 || wav[0] != 'R' || wav[1] != 'I' || wav[2] != 'F' || wav[3] != 'F' || wav[8] != 'W' || wav[9] != 'A')
            {
                return 0;
            }
            int channels = 0, rate = 0, bits = 0;
            for (int offset = 12; offset + 8 <= wav.Length;)
            {
                string name = System.Text.Encoding.ASCII.GetString(wav, offset, 4);
                int size = BitConverter.ToInt32(wav, offset + 4);
                if (size < 0)
                {
                    return 0;
                }
                if (name == "fmt " && offset + 24 <= wav.Length)
                {
                    channels = BitConverter.ToInt16(wav, offset + 10);
                    rate = BitConverter.ToInt32(wav, offset + 12);
                    bits = BitConverter.ToInt16(wav, offset + 22);
                }
                else if (name == "data")
                {
                    if (bits != 16 || channels < 1 || rate < 1000)
                    {
                        return 0;
                    }
                    long bytes = Math.Min(size, wav.Length - offset - 8);
                    return (int)(bytes * 1000L / (rate * channels * 2L));
                }
                offset += 8 + size + (size & 1);
            }
            return 0;
        }
    }
}
