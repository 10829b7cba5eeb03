/*
 * Loads a vector model from a local SVGSO's bytes or from a remote URL fetched through
 * ResourceManager, and tracks progress with a four-value state. Load stores the callback but
 * starts work only from INITIAL. Both paths end in LoadBundle, which opens the bytes as a bundle,
 * reads an aspect ratio from the model file's first tag, builds the LockwoodModel, then fires and
 * clears the stored callbacks. Unload drops the mesh and resets the state so Load can run again.
 */
using UnityEngine;
using System;
using System.Globalization;
using GARRAREX;
using GARRAREX.Core;
using GARRAREX.Streaming;
using GARRAREX.Data.Resources;
using GARRAREX.Utils.Extensions;
using GARRAREX.Async;

using Cysharp.Text;
using static GARRAREX.Services;
using static Globals;
public class SVGHandler
{
	public enum eState
	{
		INITIAL = 0,
		LOADING = 1,
		READY   = 2,
		FAILED  = 3
	}

	private eState                  m_State         = eState.INITIAL;
	private LockwoodModel           m_Mesh;
	private Vector3                 m_TargetBoxScale= Vector3.one;
	private SVGSO                   m_LocalResource;
	private Vector2                 m_SourceAspect  = Vector2.one;
	private Vector4                 m_Padding       = Vector4.zero;
	private bool                    m_IsLocal       = false;
	private string                  m_RemoteURL;
	private ushort                  m_FileVersion;
	private Action<SVGHandler>      m_OnLoadedEvent;

	public eState State
	{
		get { return m_State; }
	}

	public SVGSO LocalResource
	{
		get { return m_LocalResource; }
	}

	public LockwoodModel Mesh 
	{
		get { return m_Mesh; }
	}

	public Vector2 SourceAspect
	{
		get { return m_SourceAspect; }
	}

	public Vector4 Padding
	{
		get { return m_Padding; }
	}

	public SVGHandler( SVGSO localResource ) 
	{ 
		m_IsLocal       = true;
		m_LocalResource = localResource;
		m_Padding       = localResource.Padding;
	}
	public SVGHandler( string url, int fileVersion = 0 ) 
	{ 
		m_IsLocal       = false;
		m_RemoteURL     = url;
		// Negative versions are made positive before the cast, so -3 gives 3.
		m_FileVersion   = (ushort)Mathf.Abs(fileVersion);
	}

	public void Load(Action<SVGHandler> callback = null)
	{
		m_OnLoadedEvent += callback;
		// Callbacks added while already LOADING are fired together with the first one when loading
		// finishes.
		if (m_State >= eState.LOADING)
		{
			return;
		}
		m_State = eState.LOADING;
		if ( m_IsLocal )
		{
			if( m_LocalResource != null )
			{
				LoadBundle( m_LocalResource.Bytes );
			}
		}
		else if (string.IsNullOrEmpty(m_RemoteURL) == false )
		{
			ResourceManager.Get<byte[]>(EvaluateCDNUrl(m_RemoteURL), ResourceOptions.Default().SetVersion(m_FileVersion), OnRemoteResourceLoaded);
		}
	}

	public void Unload()
	{
		UnloadAsset();
	}

	private void LoadBundle(byte[] lResourceRequest)
	{
		// The state starts as FAILED, so empty input, a missing file or an exception all leave it
		// FAILED. Only a parsed model sets READY.
		m_State = eState.FAILED;
		if (lResourceRequest != null && lResourceRequest.Length > 0)
		{
			try
			{
				using (LockwoodBundle bundle = LockwoodBundle.CreateFromMemory(lResourceRequest))
				{
					LockwoodModel   model = null;
					LockwoodBundleFile file = GetBundleFile(bundle);

					if (file != null)
					{
						if (file.Tags.Length > 0)
						{
							string tag = file.Tags[0];
							if (tag.Contains("AR"))
							{
								// For a tag such as "AR=16,9", LastIndexOf("R")+2 skips the R and
								// one separator, leaving "16,9", which gives x=16 and y=9.
								int index = tag.LastIndexOf("R") + 2;
								string[] split = tag.Substring(index).Split(new char[] { ',' });
								m_SourceAspect.x = float.Parse(split[0], CultureInfo.InvariantCulture);
								m_SourceAspect.y = float.Parse(split[1], CultureInfo.InvariantCulture);
							}
						}

						using (NativeMemoryStream mem = new NativeMemoryStream(file.DataPtr, file.Size))
						{
							model           = new LockwoodModel();
							model.LoadModel(mem);
							m_Mesh          = model;
							m_State         = eState.READY;
						}
					}
					else
					{
						LogService.LogError($"LKWDSVG::LoadBundle - Primary/Target File within bundle could not be found {m_RemoteURL}");
					}
				}
			}
			catch (Exception e)
			{
				LogService.LogError($"LKWDSVG::LoadBundle - Failed to load bundle: {e.Message}");
			}
		}

		// Callbacks fire on both success and failure, so listeners must check State. Clearing the
		// list afterwards makes each callback fire once.
		m_OnLoadedEvent.AttemptInvoke(this);
		m_OnLoadedEvent = null;
	}

	private void OnRemoteResourceLoaded(Future<byte[]> request)
	{
		if (request.IsSuccess)
		{
			LoadBundle(request.Get());
		}
		else
		{
			LogService.LogError($"LKWDSVG::LoadRemoteResource - Primary/Target File within bundle could not be found @ {m_RemoteURL}");
			// Passing null routes the failed download through LoadBundle, so the state becomes
			// FAILED and waiting callbacks still fire.
			LoadBundle(null);
		}
	}

	private static LockwoodBundleFile GetBundleFile(LockwoodBundle bundle, string bundleFileName = null)
	{
		LockwoodBundleFile result = null;

		if (bundleFileName == null)
		{
			// When no name is given, the file named "model" is looked up.
			LockwoodBundleFile file = bundle.FindFile("model");
			if (file != null)
			{
				result = file;
			}
		}
		else
		{
			result = bundle.FindFile(bundleFileName);
		}

		return result;
	}
	
	private void UnloadAsset()
	{
		// Returns to INITIAL so a later Load starts over. The local resource, padding and URL are
		// kept.
		m_Mesh          = null;
		m_SourceAspect  = Vector2.one;
		m_State         = eState.INITIAL;
	}
}
