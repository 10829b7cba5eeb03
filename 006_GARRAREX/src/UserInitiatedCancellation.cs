/*
 * Serializable record that pairs a cancel survey result with its cancel time string.
 */
using System;

[Serializable]
internal class UserInitiatedCancellation
{
  public CancelSurveyResult cancelSurveyResult;
  public string cancelTime;
}
