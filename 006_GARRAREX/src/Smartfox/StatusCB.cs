namespace Smartfox
{
	/// <summary>lParams is set with AUTHORIZED (the server the zone handed out), else null.</summary>
	public delegate void StatusCB(StatusEvent lEvent, ServerParams lParams);
}
