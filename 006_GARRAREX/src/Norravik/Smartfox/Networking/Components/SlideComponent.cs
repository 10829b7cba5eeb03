using DG.Tweening;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Norravik.Smartfox.Networking.Components
{
	/// <summary>
	/// This class is a NetActorComponent that can render an array of images in a slideshow.
	/// </summary>
	[NetActorComponent("slide")]
	public class SlideComponent : NetActorComponent
	{
		private const string ACTION_SET_MATERIAL = "set_material";
		private const string ACTION_SETUP_SLIDE_SHOW = "setup";
		private const string ACTION_PLAY = "play";
		private const string ACTION_STOP = "stop";
		private const string m_MaterialRef = "_MainTex";
		private int m_SlideShowDelayMS = 5000;
		private Color FadeInColor = Color.white;
		private Color FadeOutColor = Color.black;

		private string[] m_SlideShowImages = new string[0];
		private Dictionary<int, Texture> m_SlideShowTextures = new();

		public Material imageMaterial;
		private bool m_TransitionComplete = false;
		private bool m_LoadTexturesTimeout = false;
		private float m_FadeTime = 0f;
		private int m_FadeTimeMS = 0;
		private bool m_SlideShowPlaying = false;
		private int m_SlideShowSize = 0;
		private int m_StartDelay = 0;
		private long m_StartTime = 0;

		private CancellationTokenSource m_CancelSlideToken;

		protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
		{
			// Each component builds its own material. If the shader is missing, imageMaterial
			// stays null and the setup and set_material actions refuse to run.
			Shader imageShader = Shader.Find("Avakin/SolidAlphaTexture");
			if (imageShader == null)
			{
				LogService.LogError("Slide Show - Maplebrook/SolidAlphaTexture shader cannot be found.");
				yield break;
			}
			
			imageMaterial = new Material(imageShader);
			imageMaterial.name = "ImageComponentMaterial";
		}

		[NetActionProcessor(ACTION_SET_MATERIAL)]
		private IEnumerator ActionSetMaterialScene(ExecutionContext context, LifeAction lAction)
		{
			if (imageMaterial == null)
			{
				LogService.LogError("Slide Show - A shared material has not been initialized.");
				yield break;
			}
			lAction.m_Params.GetValidEntry("renderer_path", out string inMaterialRendererPath);
			if (inMaterialRendererPath == null)
			{
				LogService.LogError("Slide Show - renderer_path is missing from "+ACTION_SET_MATERIAL);
				yield break;
			}
			int uriIdx = inMaterialRendererPath.IndexOf("://");
			// An index above 0 requires a non-empty scheme. The +3 skips the "://".
			if (uriIdx > 0)
			{
				string transformPath = inMaterialRendererPath.Substring(uriIdx + 3);
				Transform rendererTransform;
				if (inMaterialRendererPath.CustomStartsWith("scene://"))
				{
					// Wait until the apartment exists and is Idle, so sceneRoot and its children
					// are loaded before the lookup.
					while (Services.Apartment == null || Services.Apartment.State != Apartment.eApartmentState.Idle)
					{
						yield return null;
					}

					GameObject sceneGameObject = Services.Apartment.sceneRoot;
					if (sceneGameObject == null)
					{
						LogService.LogError($"Slide Show - sceneRoot was not found in apartment when trying to set_material on: {transformPath}");
						yield break;
					}

					rendererTransform = sceneGameObject.transform.Find(transformPath);
					if (rendererTransform == null)
					{
						LogService.LogError($"Slide Show - Transform was not found at: {transformPath}  when trying to {ACTION_SET_MATERIAL}");
						yield break;
					}
				} 
				else if (inMaterialRendererPath.CustomStartsWith("actor://"))
				{
					if (!lAction.m_Params.GetValidEntry("actor_id", out string actorID))
					{
						LogService.LogError($"Slide Show - No actor_id is missing from {ACTION_SET_MATERIAL}");
						yield break;
					}

					// Access actors.
					NetActor targetActor = Services.LifeClient.NetActorSystem.GetActor(actorID);
					if (targetActor == null)
					{
						LogService.LogError($"Slide Show - Actor: {actorID} was not found when trying to {ACTION_SET_MATERIAL}");
						yield break;
					}
					
					// Wait for the actor and its model to finish initialising, because MeshGo is
					// looked up only after that.
					while (targetActor.HasInitialized == false)
					{
						yield return null;
					}
					
					// Sometimes the target actor doesn't have an AssetBundle Component.
					// ModelComponent(s) should have an AssetBundle so access the model components and stop rendering if they can't be found.
					GameObject targetGo = targetActor.gameObject;
					ModelComponent lModelComponent = targetGo.GetComponent<ModelComponent>();
					if (!lModelComponent)
					{
						LogService.LogError($"Slide Show - ModelComponent was not found on GameObject: {targetGo.name} on Actor: {actorID} when trying to {ACTION_SET_MATERIAL}");
						yield break;
					}
					while (!lModelComponent.IsInitialized)
					{
						yield return null;
					}
					
					if (lModelComponent.MeshGo == null)
					{
						LogService.LogError($"Slide Show - ModelComponent has a null MeshGo on Path: {transformPath} on Actor: {actorID} when trying to {ACTION_SET_MATERIAL}");
						yield break;
					}
					
					rendererTransform = lModelComponent.MeshGo.transform.Find(transformPath);
					if (rendererTransform == null)
					{
						LogService.LogError($"Slide Show - Transform was not found on Path: {transformPath} on Actor: {actorID} when trying to {ACTION_SET_MATERIAL}");
						yield break;
					}
				}
				else
				{
					LogService.LogError($"Slide Show - renderer_path has to start with either scene:// or actor://");
					yield break;
				}
				
				Renderer rRenderer = rendererTransform.GetComponent<Renderer>();

				// Renderer.sharedMaterials returns a copy of the array, so the edited array must be
				// assigned back.
				if (lAction.m_Params.GetValidEntry("material_index", out int materialIndex))
				{
					Material[] rendererMaterials = rRenderer.sharedMaterials;
					if (materialIndex >= 0 && materialIndex < rendererMaterials.Length && rendererMaterials[materialIndex] != null)
					{
						rendererMaterials[materialIndex] = imageMaterial;
						rRenderer.sharedMaterials = rendererMaterials;
					}
					else
						LogService.LogError($"Slide Show - Material of index: {materialIndex} not found on transform: {rendererTransform.name} when trying to {ACTION_SET_MATERIAL}");
				}
				else
				{
					// With no material_index, the image material replaces the first shared slot
					// without instancing.
					rRenderer.sharedMaterial = imageMaterial;
				}
			}
			else
			{
				LogService.LogError("Slide Show - renderer_path does not contain a path");
			}
		}
		
		[NetActionProcessor(ACTION_PLAY)]
		private IEnumerator ActionPlay(ExecutionContext context, LifeAction lAction)
		{
			// A size of 0 means setup never completed.
			if(m_SlideShowSize == 0)
			{
				// Nothing to play
				LogService.LogWarning("Slide show - cannot play slide show as it has not been setup first.");
			}
			else if (!m_SlideShowPlaying)
			{
				if(lAction.m_Params.GetValidEntry("start_time", out long lStartTime))
				{
					// Start time is used to sync slide shows
					m_StartTime = lStartTime;
				}
				
				StartSlideShow(context, lAction);
			}
			yield break;
		}

		[NetActionProcessor(ACTION_STOP)]
		private IEnumerator ActionStop(ExecutionContext context, LifeAction lAction)
		{
			StopSlideShow();
			yield break;
		}

		/// <summary>
		/// Set up the slide show images and settings
		/// </summary>
		[NetActionProcessor(ACTION_SETUP_SLIDE_SHOW)]
		private IEnumerator SetSlideShow(ExecutionContext context, LifeAction lAction)
		{
			if (imageMaterial == null)
			{
				LogService.LogError("Slide Show - A shared material has not been initialized.");
				yield break;
			}
			
			// Only set a slide show if one isn't already playing.
			// There is an edge case where someone can be teleported into an actor with slide show enabled so
			// always check the image array, which is reset when an object is unloaded.
			if(m_SlideShowImages.Length > 0) yield break;
			
			if (imageMaterial == null)
			{
				LogService.LogError("Slide show - 'set_slide_show' cannot be performed as the shared material has not been initialised.");
				yield break;
			}

			// This will log an error if it doesn't exist.
			if (!lAction.m_Params.GetValidEntry("start_time", out long lStartTime))
			{
				LogService.LogError("Slide show - start_time is required to sync slide shows between players.");
			}

			if (lAction.m_Params.GetValidEntry("delay", out float lDisplayTimeS))
			{
				// The value arrives in seconds. For example, 2.5 becomes 2500 ms.
				m_SlideShowDelayMS = (int)(lDisplayTimeS * 1000);
				LogService.Log("Slide show - delay set to 5 seconds.");
			}
			
			// Retrieve the images which will be in an array
			if (!lAction.m_Params.GetValidEntry("images", out string[] lImages))
			{
				LogService.LogError("Slide show - images are required to play the slide show.");
				yield break;
			}
			
			m_SlideShowTextures.Clear();
			for (int i = 0; i < lImages.Length; i++)
			{
				// The loads run unawaited and may finish in any order. Keying by index keeps each
				// texture matched to its position in the images array.
				GetTexture(lImages[i], i);
			}

			m_LoadTexturesTimeout = false;
			Coroutine lTimeoutRoutine = StartCoroutine(Timeout(10));
			
			// Failed loads never add an entry, so with any failure only the 10 second timeout ends
			// this wait.
			yield return new WaitUntil(() => m_SlideShowTextures.Count == lImages.Length || m_LoadTexturesTimeout);
			StopCoroutine(lTimeoutRoutine);

			if (m_LoadTexturesTimeout)
			{
				LogService.LogError("Slide show - Texture loading timed out.");
				yield break;
			}
			
			if (lAction.m_Params.GetValidEntry("fade_time", out float lFadeTimeS))
			{
				// The fade must fit inside the dwell. For example, 1.5 s becomes 1500 ms, which is
				// checked against the delay.
				int lFadeTimeMS = (int)(lFadeTimeS * 1000);
				if (lFadeTimeMS > m_SlideShowDelayMS)
				{
					LogService.LogError("Slide show - fade_time cannot be greater than delay.");
					yield break;
				}
				m_FadeTime = lFadeTimeS;
				m_FadeTimeMS = lFadeTimeMS;
				LogService.Log($"Slide show - fade_time has been set to {lFadeTimeS}");
			}
			
			if (lAction.m_Params.GetValidEntry("transparency", out float lTransparency))
			{
				// Only alpha is set, on both colours. Fades then move RGB between white and black
				// at a fixed transparency.
				FadeInColor.a = lTransparency;
				FadeOutColor.a = lTransparency;
				LogService.Log($"Slide show - Transparency has been set to {lTransparency}");
			}
			
			// Start dark so no image shows before playback.
			SetTextureColor(FadeOutColor, 0f);

			// This check runs after loading, so a single image is still fetched before it is
			// rejected.
			if (lImages.Length <= 1)
			{
				LogService.LogError($"Slide show - more than 1 image is required to play a slide show.");
				yield break;
			}

			m_SlideShowImages = lImages;
			m_SlideShowSize = lImages.Length;
			m_StartTime = lStartTime;

			// A start delay / offsets all slideshows to sync up
			if ((lAction.m_Params.GetValidEntry("start_delay", out int lStartDelay)) &&
			    (context.Mode.Value != eNetActionExecutionMode.FASTFORWARD))
			{
				yield return new WaitForSeconds(lStartDelay);
				m_StartDelay = lStartDelay * 1000;
			}

			// Autoplay
			if (!lAction.m_Params.GetValidEntry("auto_play", out bool autoPlay) || autoPlay)
			{
				if(!m_SlideShowPlaying)
					StartSlideShow(context, lAction);
			}
		}

		private void StartSlideShow(ExecutionContext context, LifeAction lAction)
		{
			// A fresh source per start, because a cancelled source cannot be reused.
			m_CancelSlideToken = new CancellationTokenSource();
			SlideShowLoop(m_CancelSlideToken.Token);
		}
		
		/// <summary>
		/// Run the set image loop until cancellation
		/// Based on a common start time, work out where in the loop you need to be
		/// </summary>
		private async Cysharp.Threading.Tasks.UniTask SlideShowLoop(CancellationToken cancellationToken)
		{
			m_SlideShowPlaying = true;
			while(m_SlideShowImages != null && m_SlideShowPlaying && !cancellationToken.IsCancellationRequested)
			{
				bool hasStarted = false;
				int newPosition = 0;
				int newDelay = 0;
				int startDelay = 0;
				float newFadeInDelay = 0;
				// One slide's cycle is fade in, dwell and fade out. With a 5000 ms delay and a
				// 1000 ms fade, each slide lasts 7000 ms.
				int lStandardDwell = m_SlideShowDelayMS + m_FadeTimeMS * 2;
				
				long currTimeL = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				System.DateTime utcTime = System.DateTimeOffset.FromUnixTimeMilliseconds(currTimeL).DateTime;
				LogService.Log($"Slide show - Client Date Time is {utcTime}");
				System.DateTime serverTime = System.DateTimeOffset.FromUnixTimeMilliseconds(m_StartTime).DateTime;
				LogService.Log($"Slide show - Server Date Time is {serverTime}");
				
				// Work out how much time has elapsed from the timestamp
				long elapsedTime = currTimeL - m_StartTime;
				// Elapsed time is global so deduct the player start time as well.
				elapsedTime -= m_StartDelay;
				
				if (elapsedTime > lStandardDwell)
				{
					// Calculate how far over the standard delay you are to work out if you're part of the next standard delay, eg the image just gone past
					int numSlides = (int)Mathf.Floor(elapsedTime / lStandardDwell) + 1;
					newPosition = numSlides % m_SlideShowSize;
					// Deduct one as this case starts at a new image
					newPosition = newPosition == 0 ? m_SlideShowSize - 1 : newPosition - 1;
				}

				// Work out time since last modified
				long timeDelta = elapsedTime % lStandardDwell;
				long timeLeft = lStandardDwell - timeDelta;

				// Base the time left off the position the image is in the cycle
				if (timeDelta >= m_FadeTimeMS + m_SlideShowDelayMS)
				{
					// In the case where you're in the end fade and then have a new delay period
					// Wait the remaining dwell time and then fade in
					startDelay = (int) timeLeft;
					newPosition++;
					if (newPosition >= m_SlideShowSize)
					{
						newPosition = 0;
					}
				}
				else if (timeDelta >= m_FadeTimeMS)
				{
					// In the case where you're in the delay, wait however long is left and then fade in/out
					newDelay = (int) (timeLeft - m_FadeTimeMS);
				}
				else if (m_FadeTimeMS - timeDelta > 0)
				{
					// In the case where you're in the fade out, wait until the fade ends and the then wait the delay
					newFadeInDelay = (float) (m_FadeTimeMS - timeDelta) / 1000;
				}
				
				LogService.Log($"Slide show - Server Time is {m_StartTime}");
				LogService.Log($"Slide show - Client Time is {currTimeL}");
				LogService.Log($"Slide show - Elapsed Time is {elapsedTime}");
				LogService.Log($"Slide show - startDelay is {startDelay}");
				LogService.Log($"Slide show - newStartPosition is {newPosition}");
				LogService.Log($"Slide show - newDelay is {newDelay}");

				if (startDelay != 0)
				{
					await Cysharp.Threading.Tasks.UniTask.Delay(startDelay, cancellationToken: cancellationToken);
				}

				// Each pass runs from the computed slide to the last one. The outer while then
				// recomputes the position from the clock, so every lap re-syncs with the shared
				// start time.
				for (int i = newPosition; i < m_SlideShowSize; i++)
				{
					imageMaterial.SetTexture(m_MaterialRef, m_SlideShowTextures[i]);
					LogService.Log($"Slide show - Set image to {m_SlideShowImages[i]}");
					// Before starting the transition again do a break check, 
					// if the cancellation token has been cancelled then leave the loop.
					if (cancellationToken.IsCancellationRequested)
					{
						break;
					}
				
					if (m_FadeTime != 0)
					{
						// The partial fade and dwell times apply only to the first slide shown
						// after a join. Later slides use the full times.
						if (hasStarted)
						{
							await SetTextureColor(FadeInColor, m_FadeTime);
						}
						else
						{
							if (newDelay != 0)
							{
								await SetTextureColor(FadeInColor, 0f);
							}
							else
							{
								if (newFadeInDelay == 0)
								{
									await SetTextureColor(FadeInColor, m_FadeTime);
								}
								else
								{
									await SetTextureColor(FadeInColor, newFadeInDelay);
								}
							}
						}
					}
					else if (!hasStarted)
					{
						await SetTextureColor(FadeInColor, 0f);
					}
					
					// newDelay replaces the normal dwell only for the first slide, when it joined
					// mid-dwell.
					if (newDelay == 0 || hasStarted)
					{
						await Cysharp.Threading.Tasks.UniTask.Delay(m_SlideShowDelayMS, cancellationToken: cancellationToken);
					}
					else
					{
						await Cysharp.Threading.Tasks.UniTask.Delay(newDelay, cancellationToken: cancellationToken);
					}

					// Before starting the transition again do a break check, 
					// if the cancellation token has been cancelled then leave the loop.
					if (cancellationToken.IsCancellationRequested)
					{
						break;
					}
				
					if (m_FadeTime != 0)
					{
						await SetTextureColor(FadeOutColor, m_FadeTime);
					}

					hasStarted = true;
				}
			}
		}

		private void TransitionComplete()
		{
			m_TransitionComplete = true;
		}

		private void StopSlideShow()
		{
			// Clearing the flag ends the outer while, and cancelling ends any pending delay.
			m_SlideShowPlaying = false;
			if (m_CancelSlideToken != null)
			{
				m_CancelSlideToken.Cancel();
			}
			
			// Reset to dark with no texture, so a stopped show leaves nothing visible.
			if (imageMaterial != null)
			{
				SetTextureColor(FadeOutColor, 0f);
				imageMaterial.SetTexture(m_MaterialRef, null);
			}
		}
		
		private async Cysharp.Threading.Tasks.UniTask SetTextureColor(Color color, float fadeTime)
		{
			// The flag is set by the tween's OnComplete, so callers that await return only after
			// the fade has finished.
			m_TransitionComplete = false;
			imageMaterial.DOColor(color, "_Color", fadeTime).SetEase(Ease.Linear).OnComplete(TransitionComplete);
			await Cysharp.Threading.Tasks.UniTask.WaitUntil(() => m_TransitionComplete);
		}
		
		private void SetTextureImageCallback(Future<Texture2D> result, string imageURL, int index)
		{
			if (result.IsSuccess)
			{
				Texture2D loadedTexture2D = result.Get();
				if (loadedTexture2D != null)
				{
					m_SlideShowTextures[index] = loadedTexture2D;
				}
				else
				{
					LogService.LogError($"Slide Show - Unable to load texture: {imageURL}");
				}
			}
			else
			{
				LogService.LogError($"Slide Show - Unable to load texture: {imageURL}");
			}
		}
		
		private async Cysharp.Threading.Tasks.UniTask GetTexture(string imageURL, int index)
		{
			LogService.Log($"Slide show - Get texture image: {imageURL}");
			string url = Globals.EvaluateCDNUrl(imageURL);
			Services.ResourceManager.Get<Texture2D>(url, null, 
				delegate(Future<Texture2D> result)
				{
					SetTextureImageCallback(result, url, index);
				});
		}
		
		private IEnumerator Timeout(int waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			m_LoadTexturesTimeout = true;
		}
		
		private void OnDestroy()
		{
			// Stops the loop so it no longer drives the material after this component is
			// destroyed.
			StopSlideShow();
			if (imageMaterial != null)
			{
				Destroy(imageMaterial);
			}
		}
	}
}
