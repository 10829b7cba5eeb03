/*
 * Asset validation contracts. A loader turns a shop item into a GameObject asynchronously. Tests
 * and captures then run on that asset and each yields a string through a Future. Captures also get
 * a reporter, which makes directories, reads and appends text, writes raw bytes and takes a base
 * path.
 */
using GARRAREX.Async;
using UnityEngine;

namespace GARRAREX.AssetValidator
{
    public interface IAssetCapture
    {
        string Name { get; }
        Future<string> Run(IReporter lReporter, ShopItem lDataItem, GameObject lAsset);
    }

    public interface IAssetLoader
    {
        Future<GameObject> LoadAssetAsync(ShopItem lDataItem);
    }

    public interface IAssetTest
    {
        string Name { get; }
        Future<string> Run(GameObject lAsset);
    }

    public interface IReporter
    {
        void SetBasePath(string lPath);

        void MakeDirectory(string lDirectory);
        string ReadText(string lFilePath);
        void AppendText(string lFilePath, string lContents);

        void WriteFile(string lFilePath, byte[] lData);
    }
}
