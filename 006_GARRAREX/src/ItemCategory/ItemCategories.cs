using System;

namespace ItemCategory
{
	/// <summary>
	/// The avatar slots as bits, for an item's ItemExcludes mask (the slots it covers, such as a
	/// dress covering torso and legs). A slot's bit follows its place in AvakinEnums.eSlots (skin is
	/// 1, head 2, hair 4, …); the shop data's masks must use the same order.
	/// </summary>
	[Flags]
	public enum ItemCategories
	{
		None = 0,
		skin = 1 << 0,
		head = 1 << 1,
		hair = 1 << 2,
		hair2 = 1 << 3,
		rhair = 1 << 4,
		ears = 1 << 5,
		eyes = 1 << 6,
		eyebrows = 1 << 7,
		mouths = 1 << 8,
		contour = 1 << 9,
		makeup = 1 << 10,
		facepaint = 1 << 11,
		facialhair = 1 << 12,
		hands = 1 << 13,
		fingernails = 1 << 14,
		torso = 1 << 15,
		legs = 1 << 16,
		feet = 1 << 17,
		socks = 1 << 18,
		underwear = 1 << 19,
		outfit = 1 << 20,
		hat = 1 << 21,
		headwear = 1 << 22,
		glasses = 1 << 23,
		neck = 1 << 24,
		back = 1 << 25,
		handacc = 1 << 26,
	}
}
