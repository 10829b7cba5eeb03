using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
	public static class GameObjectColliderExtension
	{
		/// <summary>
		/// The world bounds around every collider of the object and its children (inactive ones
		/// too); an object without colliders gives empty bounds at its position.
		/// </summary>
		public static Bounds GetColliderBounds(this GameObject gameObject)
		{
			Collider[] colliders = gameObject.GetComponentsInChildren<Collider>(true);
			if (colliders.Length == 0)
			{
				return new Bounds(gameObject.transform.position, Vector3.zero);
			}

			Bounds bounds = colliders[0].bounds;
			for (int i = 1; i < colliders.Length; ++i)
			{
				bounds.Encapsulate(colliders[i].bounds);
			}

			return bounds;
		}
	}
}
