/*
 * Runs a looping slideshow of two polaroid cards on the login welcome screen and forwards its
 * login and new-user buttons to outside handlers. Initialise loads the first picture into one
 * card, and that load's callback starts AnimationPolaroids. Each cycle loads the next path into
 * the offscreen card, waits while paused, then flies it in as the other card flies out. Once both
 * tweens finish, the cards swap roles and a new cycle starts with a two-second hold. Each cycle
 * gets a fresh CancellationTokenSource, and OnDestroy cancels it, kills both sequences and
 * releases every loaded texture.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GARRAREX.Async;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GARRAREX.UI.Panels
{
	public class Panel_LoginWelcome : Panel
	{
		/// <summary>
		/// Pairs a card's RectTransform with its image. The image stays hidden from construction
		/// until a load completes, so an empty card is never shown.
		/// </summary>
		private class Polaroid
		{
			private const string BasePath = "cdn://content/signup/polaroids/";
            
            public RectTransform Rect { get; }
            public GARRAREXImage CardImage { get; }

            // *** Constructors *************************************************
            
            public Polaroid(RectTransform rect, GARRAREXImage imgCard)
            {
                Rect = rect;
                CardImage = imgCard;

                CardImage.enabled = false;
            }
            
            public void Dispose()
            {
                // Cards built with no image are skipped here, so Dispose is harmless before any
                // load.
                if (CardImage == null)
                {
                    return;
                }

                // This panel needs to lazy initialise and unload all images
                CardImage.Dispose();
            }
            
            public Future LoadImage(string path, Action<Future> callback = null)
            {
	            // We ensure old images are unloaded before loading new ones
                Dispose();
                
	            // The returned future completes from the image's load callback. That callback's
	            // argument is not inspected, so the card is shown and the future completed
	            // whenever the callback fires.
	            Future future = Future.Create(callback);
                CardImage.LoadImage(BasePath + path, a =>
                {
                    CardImage.enabled = true;
                    future.Complete();
                });
                return future;
            }
		}
	    
        // For animation go back to vertical
	    private static readonly Vector3 PolaroidRot = new(0, 0, 150);
	    /// <summary>
	    /// Offscreen pose: cards enter tilted 150 degrees at 60% size and straighten and grow to
	    /// full size in the center. The outgoing card tweens back to this same pose.
	    /// </summary>
	    private static readonly Vector3 PolaroidScale = new(0.6f, 0.6f, 0);
	    
	    /// <summary>
	    /// Paths are appended to the card's CDN base path. The list is static, so its order and any
	    /// reordering are shared by every panel instance.
	    /// </summary>
	    private static readonly List<string> PolaroidPaths = new()
	    {
            "Polaroids01.webp",
            "Polaroids02.webp",
            "Polaroids03.webp",
            "Polaroids04.webp",
            "Polaroids05.webp",
            "Polaroids06.webp",
            "Polaroids07.webp",
            "Polaroids08.webp",
            "Polaroids09.webp",
            "Polaroids10.webp",
            "Polaroids11.webp",
            "Polaroids12.webp",
            "Polaroids13.webp"
        };
	    
        private const string CornerPath = "Login/PolaroidCorners";
        private const float TweenTime = 0.5f;

        [Header("Polaroids")]
        [SerializeField] private RectTransform m_PanelRect;
        [Space]
        [SerializeField] private RectTransform m_PolaroidARect;
        [SerializeField] private GARRAREXImage m_PolaroidAImg;
        [Space]
        [SerializeField] private RectTransform m_PolaroidBRect;
        [SerializeField] private GARRAREXImage m_PolaroidBImg;
        
        [Header("Corner Pieces")]
        [SerializeField] private List<GARRAREXImage> m_ImgCornerPieceList;

        [Header("GDPR")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtWarning;
        
        /// <summary>
        /// A always refers to the card that will fly in next and B to the card on screen.
        /// MovePolaroidBegin swaps the two references after each transition.
        /// </summary>
        private Polaroid m_PolaroidA;
        private Polaroid m_PolaroidB;
        
        /// <summary>
        /// Index of the next path to load, wrapped by IncrementPathIndex. It is per instance, while
        /// the list it indexes is static.
        /// </summary>
        private int m_PolaroidPathIndex;
        
        private Sequence m_PhotoMoveIn;
        private Sequence m_PhotoMoveOut;
        
        private bool m_PolaroidPaused;
        private CancellationTokenSource m_CancelToken;
        
        public Action OnLoginChoicePressed;
        public Action OnNewUserPressed;

        private Texture m_TextureCornerPiece;

        protected override void OnDestroy()
        {
	        base.OnDestroy();

	        if (m_TextureCornerPiece != null)
	        {
		        Resources.UnloadAsset(m_TextureCornerPiece);
	        }

	        m_PolaroidA?.Dispose();
	        m_PolaroidB?.Dispose();

	        DOTween.Kill(m_PhotoMoveIn, false);
	        DOTween.Kill(m_PhotoMoveOut, false);
	        
	        // Cancelling stops any pending load wait, the two-second hold or the pause loop, so no
	        // new transition starts on a destroyed panel.
	        m_CancelToken?.Cancel();
        }

        // *** PublicMethods ************************************************************

        public void Initialise()
        {
	        // Polaroids are set up before the corner pieces and warning text, so the first image
	        // request starts before the other setup.
	        InitialisePolaroids();
	        
	        InitialiseCornerPieces();

            m_TxtWarning.gameObject.SetActive(GDPRDataHandler.IsGDPRExtraUIEnabled());
            EvleNo.InviteLanding.OnWelcome(this);
        }
        
        private void InitialiseCornerPieces()
        {
	        if ((m_ImgCornerPieceList == null) || (m_ImgCornerPieceList.Count == 0))
	        {
		        return;
	        }

	        m_TextureCornerPiece = Resources.Load(CornerPath) as Texture2D;
	        if (m_TextureCornerPiece == null)
	        {
		        return;
	        }
	        
	        foreach (GARRAREXImage corner in m_ImgCornerPieceList)
	        {
		        corner.SetTexture(m_TextureCornerPiece);
	        }
        }

        public void OnBtnLoginChoicePressed()
        {
	        // Taps are ignored while the login choice panel is already showing, so the event can't
	        // open it twice.
	        if (Services.UIManager.IsActive<Panel_LoginChoice>()) return;
	        
            OnLoginChoicePressed.AttemptInvoke();
        }

        public void OnBtnNewUserPressed()
        {
	        // A true result from EvleNo.InviteLanding.OnNewUser stops the event here, so
	        // OnNewUserPressed is only raised when that call returns false.
	        if (EvleNo.InviteLanding.OnNewUser()) return;
	        
            OnNewUserPressed.AttemptInvoke();
        }

        public void OnPolaroidPaused(bool paused)
        {
	        // The flag is only polled by PausedPolaroids before a transition starts. A tween
	        // already running still plays to its end.
	        m_PolaroidPaused = paused;
        }
        
        private void InitialisePolaroids()
        {
	        m_PolaroidA = new Polaroid(m_PolaroidARect, m_PolaroidAImg);
	        m_PolaroidB = new Polaroid(m_PolaroidBRect, m_PolaroidBImg);
	        // The first picture is read before Shuffle runs, so it is whichever entry sat at index
	        // 0 at that moment. The completion callback starts the animation loop.
	        m_PolaroidB.LoadImage(PolaroidPaths[m_PolaroidPathIndex], InitialPolaroidLoaded);
	        IncrementPathIndex();
	        
	        PolaroidPaths.Shuffle();
        }
        
        private void IncrementPathIndex()
        {
	        m_PolaroidPathIndex++;
	        // Wraps at the list length: with 13 paths, the index goes 11, 12, then back to 0.
	        if (m_PolaroidPathIndex >= PolaroidPaths.Count)
	        {
		        m_PolaroidPathIndex = 0;
	        }
        }
        
        private void InitialPolaroidLoaded(Future future)
        {
	        // The token is created only after the first card has loaded. Before that,
	        // m_CancelToken is null, and OnDestroy's null-conditional Cancel covers that case.
	        m_CancelToken = new CancellationTokenSource();
	        AnimationPolaroids(false).AttachExternalCancellation(m_CancelToken.Token).Forget();
        }

        // *** PrivateMethods ***********************************************************

        private async UniTask AnimationPolaroids(bool delay)
        {
	        // The token is captured once per run, so this run keeps checking its own source even
	        // after the swap callback assigns a new one.
	        CancellationToken token = m_CancelToken.Token;
	        m_PolaroidA.Dispose();
	        Future loadFuture = m_PolaroidA.LoadImage(PolaroidPaths[m_PolaroidPathIndex]);
	        IncrementPathIndex();
	        await loadFuture;
	        // Cancellation during the load ends this run without animating.
	        if (token.IsCancellationRequested) return;

	        if (delay)
	        {
		        // The hold keeps the centered card on screen for two seconds between transitions.
		        // SuppressCancellationThrow lets cancellation end the wait without throwing, and
		        // the checks below then stop the run.
		        await UniTask.Delay(TimeSpan.FromSeconds(2), cancellationToken: token).SuppressCancellationThrow();
	        }

	        await PausedPolaroids();
	        if (token.IsCancellationRequested) return;

	        MovePolaroidBegin();
        }

        private async UniTask PausedPolaroids()
        {
	        CancellationToken token = m_CancelToken.Token;
	        // Polls every two seconds, so resuming can take up to two seconds to show effect.
	        // Cancellation also ends the loop.
	        while (m_PolaroidPaused && !token.IsCancellationRequested)
	        {
		        await UniTask.Delay(TimeSpan.FromSeconds(2), cancellationToken: token).SuppressCancellationThrow();
	        }
        }
        
        private void MovePolaroidBegin()
        {
	        // Both tweens report to this Task through Increment; it was created with a count of 2
	        // and the swap callback. The swap turns the centered card into B and the offscreen
	        // card into A before the next cycle loads into A.
	        Task tasks = new(2, () =>
	        {
		        (m_PolaroidA, m_PolaroidB) = (m_PolaroidB, m_PolaroidA);
		        m_CancelToken = new CancellationTokenSource();
		        AnimationPolaroids(true).AttachExternalCancellation(m_CancelToken.Token).Forget();
	        });
	        
	        MovePolaroidToCenter(m_PolaroidA.Rect, tasks.Increment);
	        MovePolaroidToOffscreen(m_PolaroidB.Rect, tasks.Increment);
        }
        
        private void MovePolaroidToCenter(RectTransform rect, TweenCallback callback)
        {
	        Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshOut);
	        rect.localRotation = Quaternion.Euler(PolaroidRot);
	        rect.localScale = PolaroidScale;
	        // Starts just past the panel's right edge: with a 1080-wide panel, x is 540 + 300 =
	        // 840. The integer Random.Range gives y from -250 to 249.
	        rect.anchoredPosition = new Vector2((m_PanelRect.rect.width / 2f) + 300f, Random.Range(-250, 250));
	        m_PhotoMoveIn = DOTween.Sequence();
	        // All three tweens are inserted at time 0, so they run together over TweenTime, and
	        // the appended callback fires after all of them.
	        m_PhotoMoveIn.Insert(0f, rect.DOAnchorPos(Vector2.zero, TweenTime));
	        m_PhotoMoveIn.Insert(0f, rect.DORotate(Vector3.zero, TweenTime));
	        m_PhotoMoveIn.Insert(0f, rect.DOScale(Vector3.one, TweenTime));
	        m_PhotoMoveIn.SetTarget(rect);
	        m_PhotoMoveIn.SetEase(Ease.InSine);
	        m_PhotoMoveIn.AppendCallback(callback);
	        m_PhotoMoveIn.SetLoops(1);
	        m_PhotoMoveIn.Play();
        }
        
        private void MovePolaroidToOffscreen(RectTransform rect, TweenCallback callback)
        {
	        // The outgoing card is snapped to the center first, then tweened to the mirrored
	        // position past the left edge with its own random height.
	        rect.anchoredPosition = new Vector2(0f, 0f);

	        m_PhotoMoveOut = DOTween.Sequence();
	        m_PhotoMoveOut.Insert(0f, rect.DOAnchorPos(new Vector2(-((m_PanelRect.rect.width / 2f) + 300f), Random.Range(-250, 250)), TweenTime));
	        m_PhotoMoveOut.SetTarget(rect);
	        m_PhotoMoveOut.Insert(0f, rect.DORotate(PolaroidRot, TweenTime));
	        m_PhotoMoveOut.Insert(0f, rect.DOScale(PolaroidScale, TweenTime));
	        m_PhotoMoveOut.AppendCallback(callback);
	        m_PhotoMoveOut.SetEase(Ease.InSine);
	        m_PhotoMoveOut.SetLoops(1);
	        m_PhotoMoveOut.Play();
        }
	}
}
