using System;

namespace AvakinBody
{
	/// <summary>
	/// The limits of the placement sliders of one body slot for one gender: x, y, scale, rotation
	/// and alpha, each a min and a max (EditableAvakin.DetailType, in that order). A slot without
	/// an entry gets the default value, with no body part and all limits zero.
	/// </summary>
	public struct AvakinBodySetting
	{
		public AvakinEnums.eSlots m_BodyPartName;
		public float m_MinX;
		public float m_MaxX;
		public float m_MinY;
		public float m_MaxY;
		public float m_MinScale;
		public float m_MaxScale;
		public float m_MinRotation;
		public float m_MaxRotation;
		public float m_MinAlpha;
		public float m_MaxAlpha;

		public AvakinBodySetting(AvakinEnums.eSlots bodyPartName, float minX, float maxX, float minY, float maxY, float minScale, float maxScale, float minRotation, float maxRotation, float minAlpha, float maxAlpha)
		{
			m_BodyPartName = bodyPartName;
			m_MinX = minX;
			m_MaxX = maxX;
			m_MinY = minY;
			m_MaxY = maxY;
			m_MinScale = minScale;
			m_MaxScale = maxScale;
			m_MinRotation = minRotation;
			m_MaxRotation = maxRotation;
			m_MinAlpha = minAlpha;
			m_MaxAlpha = maxAlpha;
		}

	}
}
