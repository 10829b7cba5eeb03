/*
 * Switches two images between two paired colour setups. Passing true applies setup A and passing
 * false applies setup B. The first colour of the chosen setup goes to image A and the second to
 * image B. Nothing changes unless both images are assigned.
 */
using UnityEngine;
using GARRAREX.UI.Components;

public class GARRAREXColorSwitch : MonoBehaviour
{
    [SerializeField]
    private GARRAREXImage _imageA;
    [SerializeField]
    private GARRAREXImage _imageB;

    [SerializeField]
    private ColorSetup _setupA;
    [SerializeField]
    private ColorSetup _setupB;

    [System.Serializable]
    private struct ColorSetup
    {
        public Color _colorA;
        public Color _colorB;
    }

    public void SetColor(bool styleA)
    {
        if (_imageA == null || _imageB == null) return;

        _imageA.color = styleA? _setupA._colorA: _setupB._colorA;
        _imageB.color = styleA? _setupA._colorB: _setupB._colorB;
    }
}
