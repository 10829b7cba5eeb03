// Stand-in for the engine's before-render event (UnityEngine.Application.onBeforeRender); RenderPipelineManager.Render raises it once a frame.
namespace UnityEngine
{
    public partial class Application
    {
        public static event Events.UnityAction onBeforeRender;

        private static int s_BeforeRenderFrame = -1;

        internal static void BeforeRender()
        {
            if (s_BeforeRenderFrame == Time.frameCount)
                return;
            s_BeforeRenderFrame = Time.frameCount;
            onBeforeRender?.Invoke();
        }
    }
}
