using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
	public static class ObjectVectorExtension
	{
		/// <summary>A server value [x, y, z] (numbers of any kind) as a vector; zero when it is not one.</summary>
		public static Vector3 GetVector3(this object value)
		{
			return LifeClient.GetVector3(value);
		}
	}
}
