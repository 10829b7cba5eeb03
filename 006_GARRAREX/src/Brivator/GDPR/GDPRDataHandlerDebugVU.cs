/*
 * Shows three GDPRDataHandler actions as buttons in the debug panel under "GDPR"; the constructor
 * registers the instance so that its DebuggableMethod entries appear.
 */
using BrunoMikoski.DebugTools;
using Cysharp.Threading.Tasks;
using GARRAREX;

namespace Brivator.GDPR
{
	/// <summary>
	/// Debug panel entries for the consents GDPRDataHandler keeps, under "GDPR".
	/// </summary>
	[DebuggableClass(Path = "GDPR")]
	[ServiceImplementation]
	public class GDPRDataHandlerDebugVU
	{
		public GDPRDataHandlerDebugVU()
		{
			DebugPanel.RegisterDebuggable(this);
		}

		[DebuggableMethod(Path = "Delete Accepted Consents")]
		public void DeleteAcceptedConsents()
		{
			GDPRDataHandler.DeleteAcceptedConsents();
			LogService.Log("[GDPR] DebugVU: accepted consents deleted.");
		}

		[DebuggableMethod(Path = "Refresh Actionable Consents")]
		public void RefreshActionableConsents()
		{
			// Forget starts the refresh without awaiting it, so the button returns before the
			// refresh ends.
			GDPRDataHandler.RefreshActionableConsents().Forget();
		}

		[DebuggableMethod(Path = "Delete Player DOB")]
		public void DeletePlayerDOB()
		{
			GDPRDataHandler.DeletePlayerDOB();
		}
	}
}
