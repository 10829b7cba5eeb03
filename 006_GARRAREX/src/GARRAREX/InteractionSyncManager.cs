namespace GARRAREX
{
	/// <summary>
	/// Keeps the interactions of the room in step with the server. Nothing is synced until the scene
	/// says it is ready (LifeClient sets SceneReady once the room has loaded).
	/// </summary>
	public class InteractionSyncManager
	{
		private bool m_SceneReady;

		public bool SceneReady
		{
			get { return m_SceneReady; }
			set { m_SceneReady = value; }
		}
	}
}
