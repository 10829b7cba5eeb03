/*
 * Disables a button while any owner object holds a lock on it. Owners are tracked by an ObjectLock
 * that is given OnLock and OnUnlock as its callbacks. Those callbacks toggle the button's
 * interactable flag and an optional looping spinner, which hides the listed objects while it
 * spins. Awake creates the lock set, so it must run before Lock, Unlock or IsLocked are used.
 */
using System;
using DG.Tweening;
using GARRAREX.UI.Components;
using UnityEngine;

[RequireComponent(typeof(GARRAREXButton))]
public class GARRAREXButtonLock : MonoBehaviour
{
    private const float SPINNER_ROTATION_PERIOD = 1f;
    private static readonly Vector3 s_Rotation = new Vector3(0.0f, 0.0f, -360f);

    [SerializeField]
    private GARRAREXButton GARRAREXButton;
    [SerializeField]
    private GameObject SpinnerGo;
    [SerializeField]
    private bool ShowSpinner;
    [SerializeField]
    private GameObject[] HideOnSpinner;

    private ObjectLock Locks { get; set; }

    public bool IsLocked
    {
        // The button counts as locked while at least one owner is held.
        get { return Locks.Count > 0; }
    }

    private void Awake()
    {
        if (GARRAREXButton == null)
        {
            GARRAREXButton = GetComponent<GARRAREXButton>();
        }

        GARRAREXButton.AddDisabledCanvasGroup();

        // The spinner is reset to hidden, with the hidden-on-spinner objects shown, before the
        // lock set exists.
        DisableSpinner();
        Locks = new ObjectLock(OnLock, OnUnlock, false);
    }

    private void OnDestroy()
    {
        DisableSpinner();
    }

    public void Lock(object obj)
    {
        // Duplicate owners are skipped, so each owner object is held at most once.
        if (Locks.Objects.Contains(obj) == false)
        {
            Locks.AddObject(obj);
        }
    }

    public void Unlock(object obj)
    {
        Locks.RemoveObject(obj);
    }

    private void OnLock()
    {
        GARRAREXButton.interactable = false;

        EnableSpinner();
    }

    private void OnUnlock()
    {
        GARRAREXButton.interactable = true;

        DisableSpinner();
    }

    private void EnableSpinner()
    {
        // The spinner appears only when ShowSpinner is set and SpinnerGo is assigned. OnLock still
        // makes the button non-interactable when it does not.
        if (ShowSpinner == false) return;
        if (SpinnerGo == null) return;

        SpinnerGo.SetActive(true);

        // Rotates the spinner by -360 degrees around Z once per second at a constant speed. Loops
        // of -1 repeat it forever, until DisableSpinner kills the tween.
        SpinnerGo.transform.DOLocalRotate(s_Rotation, SPINNER_ROTATION_PERIOD, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

        UpdateUIElements(false);
    }

    private void DisableSpinner()
    {
        if (SpinnerGo == null) return;

        // Kills the tweens that target this transform, which stops the endless rotation. OnDestroy
        // also runs this path.
        DOTween.Kill(SpinnerGo.transform);

        SpinnerGo.SetActive(false);

        UpdateUIElements(true);
    }

    private void UpdateUIElements(bool show)
    {
        if (HideOnSpinner == null || HideOnSpinner.Length == 0) return;

        for (var i = 0; i < HideOnSpinner.Length; ++i)
        {
            HideOnSpinner?[i].SetActive(show);
        }
    }
}
