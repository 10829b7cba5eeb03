using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
	public static class TransformSearchExtension
	{
		/// <summary>The first object below this one (any depth, breadth first) with that name; null when none has it.</summary>
		public static GameObject FindChildDeep(this Transform root, string name)
		{
			if (root == null)
			{
				return null;
			}
			var queue = new System.Collections.Generic.Queue<Transform>();
			queue.Enqueue(root);
			while (queue.Count > 0)
			{
				Transform current = queue.Dequeue();
				for (int i = 0; i < current.childCount; i++)
				{
					Transform child = current.GetChild(i);
					if (child.name == name)
					{
						return child.gameObject;
					}
					queue.Enqueue(child);
				}
			}
			return null;
		}
	}
}
