using System;

namespace GARRAREX
{
	/// <summary>
	/// A failure of the layer between the game and its web services, with the code shown to the
	/// player (as a number in error texts) so support can tell failures apart.
	/// </summary>
	public class ServiceLayerException : Exception
	{
		public enum ErrorCode
		{
			Unknown = 0,
			ErrorParsingJson = 1,
		}

		public ErrorCode Code { get; }

		public ServiceLayerException(ErrorCode code, string message, Exception innerException = null)
			: base(message, innerException)
		{
			Code = code;
		}
	}
}
