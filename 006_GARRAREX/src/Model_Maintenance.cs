using System;
using GARRAREX.WebService;

/// <summary>
/// What State_Maintenance shows and does: the availability the server reported, whether the
/// maintenance was emulated for testing, and what Retry and Back do (a null BackAction leaves Retry
/// as the only way out).
/// </summary>
public class Model_Maintenance
{
	public WebServices.AvailabilityData AvailabilityData;
	public bool loginWasEmulated;
	public bool registerWasEmulated;
	public Action RetryAction;
	public Action BackAction;
	public bool HideBackButton;
}
