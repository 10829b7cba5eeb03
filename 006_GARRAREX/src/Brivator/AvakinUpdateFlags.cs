using System;

namespace Brivator
{
	/// <summary>
	/// What one generation changed, so only those parts are rebuilt and integrated. The expression
	/// textures (eyes, eyebrows, mouth) are also tested together as EXPRESSION_TEXTURES.
	/// </summary>
	[Flags]
	public enum AvakinUpdateFlags
	{
		NONE = 0,
		MODEL = 1 << 0,
		MATERIALS = 1 << 1,
		SKIN_TEXTURE = 1 << 2,
		DYNAMIC_TEXTURES = 1 << 3,
		EYE_TEXTURE = 1 << 4,
		EYEBROW_TEXTURE = 1 << 5,
		MOUTH_TEXTURE = 1 << 6,
		HEAD_SCALE = 1 << 7,
		EXPRESSION_TEXTURES = EYE_TEXTURE | EYEBROW_TEXTURE | MOUTH_TEXTURE,
		ALL = MODEL | MATERIALS | SKIN_TEXTURE | DYNAMIC_TEXTURES | EXPRESSION_TEXTURES | HEAD_SCALE
	}
}
