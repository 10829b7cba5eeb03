using System;
using GARRAREX;

/// <summary>A bundle store row holding one bundle.</summary>
public class BundleCellSingle : BaseCellData
{
	public const string Identifier = "BundleSingle";

	public ShopItem Bundle { get; }

	public Action<ShopItem> OnPressed { get; }

	public BundleCellSingle(string id, ShopItem bundle, Action<ShopItem> onPressed) : base(id, 520f, Identifier)
	{
		Bundle = bundle;
		OnPressed = onPressed;
	}
}

/// <summary>A bundle store row holding two bundles side by side.</summary>
public class BundleCellDouble : BaseCellData
{
	public const string Identifier = "BundleDouble";

	public ShopItem BundleA { get; }

	public ShopItem BundleB { get; }

	public Action<ShopItem> OnPressed { get; }

	public BundleCellDouble(string id, ShopItem bundleA, ShopItem bundleB, Action<ShopItem> onPressed) : base(id, 520f, Identifier)
	{
		BundleA = bundleA;
		BundleB = bundleB;
		OnPressed = onPressed;
	}
}
