using System;

namespace GARRAREX.Downloading
{
	/// <summary>
	/// Result of one load: address, outcome state, checksum, ETag and body. The outcome fields can
	/// be set only inside this assembly.
	/// </summary>
	public class Download
	{
		public enum State
		{
			INITIAL,				// Download entry created, not yet ready to be downloaded

			QUEUED,					// Download queued, waiting for a free download thread
			WAITING,				// Waiting for server response
			SUCCESS,				// File downloaded successfully

			LENGTH_MISMATCH,		// Content length in response header does not match content (content is corrupt)
			CRC_MISMATCH,			// CRC32 does not match content (content is corrupt)
			AMZ_MD5_MISMATCH,		// ETag/AMZ-MD5 does not match content (content is corrupt)
			NOT_MODIFIED,			// Content has not changed since last download
			NOT_FOUND,				// File not found on server
			NOT_PERMITTED,			// User is not authorized to access the file
			SERVER_ERROR,			// Server could not process request
			CONNECTION_ERROR,		// Server offline, network down, host not found, timeout
			UNKNOWN_ERROR,			// Some other error occurred.  Check status code.

			// The resource managers' names for the same outcomes (V1, V2, and the panels'); the
			// three below them no downloader here produces.
			ERROR_HTTP_STATUS_NOT_FOUND = NOT_FOUND,
			ERROR_HTTP_STATUS_SERVER_ERROR = SERVER_ERROR,
			ERROR_HTTP_STATUS_OTHER = NOT_PERMITTED,
			ERROR_CONNECTION_ERROR = CONNECTION_ERROR,
			ERROR_UNHANDLED_EXCEPTION = UNKNOWN_ERROR,
			RESULT_NOT_MODIFIED = NOT_MODIFIED,
			Success_Downloaded = SUCCESS,
			Success_Cached = NOT_MODIFIED,
			Error_AssetNotFound = NOT_FOUND,
			Error_InvalidStatusCode = NOT_PERMITTED,
			Error_HttpException = SERVER_ERROR,
			Error_FileMalformed = CRC_MISMATCH,
			Error_ConnectionException = CONNECTION_ERROR,
			Error_UnknownException = UNKNOWN_ERROR,
			Loaded = SUCCESS,
			Succeeded = SUCCESS,
			ERROR_BAD_URL = UNKNOWN_ERROR + 1,
			ERROR_DNS_FAILED,
			ERROR_NETWORK_UNAVAILABLE,
			Error_UnityException,
			Error_ConnectionTimeout
		}

		private Uri m_URI;
		private State m_State;
		private uint m_CRC32;
		private string m_ETag;
		private byte[] m_Data;

		public Uri URI { get { return m_URI; } set { m_URI = value; } }
		/// <summary>
		/// Throws if URI is null; AbsoluteUri also throws for a relative URI.
		/// </summary>
		public string URL { get { return m_URI.AbsoluteUri; } }
		public string ETag { get { return m_ETag; } internal set { m_ETag = value; } }
		public uint CRC32 { get { return m_CRC32; } internal set { m_CRC32 = value; } }
		public string ErrorMsg { get; internal set; } = "";
		public State DownloadState { get { return m_State; } internal set { m_State = value; } }
		public byte[] Data { get { return m_Data; } internal set { m_Data = value; } }

		/// <summary>
		/// A malformed string throws UriFormatException here.
		/// </summary>
		internal Download(string lURL ) : this( new System.Uri (lURL), false) { }
		internal Download(System.Uri lURI) : this(lURI, false) { }

		internal Download(System.Uri lURI, bool isHeadRequestOnly)
		{
			m_URI = lURI;
			m_State = State.INITIAL;
			// Data stays null until a downloader stores a body.
			m_Data = null;
		}

	}
}
