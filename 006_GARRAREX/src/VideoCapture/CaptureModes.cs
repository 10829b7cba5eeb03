namespace VideoCapture
{
	/// <summary>How a capture's resolution is chosen: worked out from the screen, or Specified by the caller.</summary>
	public enum ResolutionMode
	{
		Auto,
		AutoPortrait,
		AutoLandscape,
		Native,
		Specified
	}

	/// <summary>How a capture's bitrate is chosen: worked out from the resolution, or a fixed rate.</summary>
	public enum BitrateMode
	{
		Auto,
		Mbps0_5,
		Mbps4,
		Mbps8,
		Specified
	}
}
