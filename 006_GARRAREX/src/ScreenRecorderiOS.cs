using GARRAREX;
using UnityEngine;

/// <summary>
/// The iOS screen recorder's side in the game: the recording overlay's buttons arrive here as
/// "record", "stop" and "play" and move the recorder between idle, recording and playing back
/// the last recording (which needs one to have been made).
/// </summary>
public class ScreenRecorderiOS : MonoBehaviour
{
	public enum eState
	{
		Idle,
		Recording,
		Playing
	}

	public static eState State { get; private set; } = eState.Idle;
	public static bool HasRecording { get; private set; }

	public static void RecordOverlayCallback(string command)
	{
		switch (command)
		{
			case "record":
				State = eState.Recording;
				break;
			case "stop":
				if (State == eState.Recording)
				{
					HasRecording = true;
				}
				State = eState.Idle;
				break;
			case "play":
				if (HasRecording)
				{
					State = eState.Playing;
				}
				break;
			default:
				LogService.LogWarning("ScreenRecorderiOS: unknown overlay command " + command);
				return;
		}
		LogService.Log("ScreenRecorderiOS: " + command + " -> " + State);
	}
}
