/*
 * Shows a reconversion offer button when remote configuration enables it, the store's coin packs
 * are ready and the on-demand manager allows the placement, and otherwise hides it. Show fetches
 * the config once and checks availability. It then loads the remote icon or, if already loaded,
 * replays the pop-in. While the store is still initialising, StoreInitialised is queued as a
 * one-shot callback that calls Show again. Pressing opens the placement and calls Show again once
 * the on-demand panel is destroyed.
 */
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using Brivator;
using UnityEngine;
using DG.Tweening;

public class Button_FE_Reconversion : MonoBehaviour
{
    private const OnDemandManager.ePlacement ReconversionPlacement = OnDemandManager.ePlacement.ReconversionOffer;

    [SerializeField] private GARRAREXImage iconImg;
    [SerializeField] private Transform animationTransform;

    private bool IsLoaded { get; set; }
    private Sequence _introSequence;

    private ReconversionConfig _config;

    private void OnDestroy()
    {
        // The intro sequence is targeted at animationTransform, so killing by that target also
        // stops sequences that Animate replaced.
        DOTween.Kill(_introSequence);
        DOTween.Kill(animationTransform);
        iconImg.Dispose(true, true, true, true, true, true);

        if (Services.StoreFront != null)
        {
            Services.StoreFront.OnInitialiseCallback -= StoreInitialised;
        }
    }

    public void Show()
    {
        GetReconversionConfig();

        if (IsAvailable())
        {
            if (IsLoaded)
            {
                Animate();
            }
            else
            {
                Load(_config.image_url);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void GetReconversionConfig()
    {
        if (_config == null)
        {
            // Cached after the first successful lookup; a null result is retried on the next Show.
            Services.Configuration.GetValue("ReconversionConfig", out _config);
        }
    }

    private bool IsAvailable()
    {
        if (_config == null)
        {
            return false;
        }

        if (!_config.enabled)
        {
            return false;
        }

        if (!Services.StoreFront.IsCoinPacksInitialised())
        {
            if (Services.StoreFront.IsInitialising())
            {
                // Removing before adding keeps repeated Show calls from stacking duplicate
                // handlers.
                Services.StoreFront.OnInitialiseCallback -= StoreInitialised;
                Services.StoreFront.OnInitialiseCallback += StoreInitialised;
            }

            return false;
        }

        return Services.Main.OnDemandManager.CanShowPlacement(ReconversionPlacement);
    }

    private void StoreInitialised()
    {
        // Unsubscribes first so the handler fires once per registration.
        Services.StoreFront.OnInitialiseCallback -= StoreInitialised;

        if (Services.StoreFront.IsCoinPacksInitialised())
        {
            Show();
        }
    }

    private void Load(string urlPath)
    {
        // Set before the asynchronous load, so a Show arriving meanwhile animates instead of
        // starting a second load.
        IsLoaded = true;
        iconImg.LoadImage(urlPath, success =>
        {
            // A failed image load hides the button and lets the next Show load it again.
            IsLoaded = success;
            gameObject.SetActive(success);
            Animate();
        });
    }

    private void Animate()
    {
        animationTransform.localScale = Vector2.zero;
        _introSequence = DOTween.Sequence();
        _introSequence.AppendInterval(0.5f);
        _introSequence.SetTarget(animationTransform);
        _introSequence.Append(animationTransform.DOScale(1, 0.5f).SetEase(Ease.OutBack));
    }

    public void OnPressed()
    {
        // When the placement opens, the panel's destroyedEvent brings the button back through
        // Show, which rechecks availability. Otherwise the button hides.
        if (Services.Main.OnDemandManager.ShowPlacement(ReconversionPlacement, false))
        {
            Services.UIManager.Get<Panel_OnDemand>().destroyedEvent += OnDemandCompleted;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDemandCompleted(Panel panel)
    {
        if (panel is Panel_OnDemand)
        {
            Show();
        }
    }
}
