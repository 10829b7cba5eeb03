using System;

/// <summary>
/// Why the player cancelled a subscription, as the store's cancel survey answered (Google Play's
/// subscription purchase): the reason's number and the text the player typed for "other".
/// </summary>
[Serializable]
internal class CancelSurveyResult
{
  public int cancelSurveyReason;
  public string userInputCancelReason;
}
