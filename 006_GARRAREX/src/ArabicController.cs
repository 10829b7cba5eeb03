/*
 * Pushes Panel_Arabic through UIManager as soon as this object wakes.
 */
using DG.Tweening;
using GARRAREX;
using UnityEngine;
using UnityEngine.UI;
using static GARRAREX.Services;

public class ArabicController : MonoBehaviour
{
    private void Awake()
    {
        UIManager.Push<Panel_Arabic>();
    }
}
