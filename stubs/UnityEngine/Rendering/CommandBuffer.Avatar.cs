// Stand-in for UnityEngine.Rendering.CommandBuffer, CommandBufferPool (URP), Graphics.ExecuteCommandBuffer and Graphics.Blit: the buffer records its copies and blits and runs them when executed; between Texture2Ds the pixels are copied (a blit's material draws nothing here), render textures keep no pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public partial class CommandBuffer : IDisposable
    {
        readonly List<Action> m_Commands = new List<Action>();

        public string name { get; set; } = "";

        public int sizeInBytes => m_Commands.Count;

        public void Clear() => m_Commands.Clear();

        public void CopyTexture(Texture src, Texture dst) => m_Commands.Add(() => CopyPixels(src, dst));

        public void Blit(Texture source, RenderTexture dest, Material mat) => m_Commands.Add(() => CopyPixels(source, dest));

        internal void Execute()
        {
            foreach (Action command in m_Commands) command();
        }

        static void CopyPixels(Texture src, Texture dst)
        {
            if (src is Texture2D source && dst is Texture2D destination && source.width == destination.width && source.height == destination.height)
            {
                destination.SetPixels32(source.GetPixels32());
            }
        }

        public void Release() => m_Commands.Clear();

        public void Dispose() => Release();
    }

    public static partial class CommandBufferPool
    {
        static readonly Stack<CommandBuffer> s_Pool = new Stack<CommandBuffer>();

        public static CommandBuffer Get(string name)
        {
            CommandBuffer buffer = s_Pool.Count > 0 ? s_Pool.Pop() : new CommandBuffer();
            buffer.name = name;
            return buffer;
        }

        public static void Release(CommandBuffer buffer)
        {
            buffer.Clear();
            s_Pool.Push(buffer);
        }
    }
}

namespace UnityEngine
{
    public static partial class Graphics
    {
        public static void ExecuteCommandBuffer(Rendering.CommandBuffer buffer) => buffer.Execute();

        /// <summary>Draws source into dest; render textures keep no pixels here, so nothing is drawn.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }
    }
}
