/*
 * Debug tool that steps through three states on each toggle: nothing shown, light-probe spheres,
 * then reflection spheres. Each visible state puts one instance of the matching prefab on every
 * walkable node of every A* pathfinding graph. All instances sit under one named root, which is
 * parented to the apartment scene root. The toggle method is exposed through the debug-tools menu
 * and drives the cycle. It removes the previous root before building the next one, so only one set
 * of spheres exists at a time.
 */
using System.Collections.Generic;
using BrunoMikoski.DebugTools;
using static GARRAREX.Services;
using GARRAREX.Tech;
using Pathfinding;
using UnityEngine;

[DebuggableClass]
public class LightingVisualiser : MonoBehaviour
{
	public GameObject lightProbePrefab;
	public GameObject reflectionPrefab;

	private float sphereScale = 0.2f;
	private float heightOffset = 0.8f;

	private Mode mode;

	private GameObject root;

	private const string GameObjectName = "LightProbeVisualiser";

	private enum Mode
	{
		disabled,
		lightProbe,
		reflection
	};

	[DebuggableMethod(Path = "Lighting Visualiser")]
	public void ToggleVisualisation()
	{
		// Order of states is disabled, then lightProbe, then reflection, then disabled again; the
		// mode advances even when CreateVisualiser returns early.
		switch (mode)
		{
			case Mode.disabled:
				mode = Mode.lightProbe;
				CreateVisualiser(lightProbePrefab);
				break;
			case Mode.lightProbe:
				mode = Mode.reflection;
				RemoveVisualiser();
				CreateVisualiser(reflectionPrefab);
				break;
			case Mode.reflection:
				mode = Mode.disabled;
				RemoveVisualiser();
				break;
		}
	}

	private void RemoveVisualiser()
	{
		// The root is found by name under the scene root, so a root left by an earlier instance is
		// also destroyed, not only the one held in the field.
		var existingRoot = GARRAREX.Services.Apartment.sceneRoot.transform.Find(GameObjectName);
		if (existingRoot != null)
		{
			root = existingRoot.gameObject;
		}

		if (root != null)
		{
			DestroyImmediate(root);
		}
	}

	private void CreateVisualiser(GameObject prefab)
	{
		// Without an active pathfinding object no root is created; the mode still changes, so the
		// next toggle just removes nothing.
		if (AstarPath.active == null)
		{
			return;
		}

		var sceneRoot = GARRAREX.Services.Apartment.sceneRoot;
		root = new GameObject(GameObjectName);
		root.transform.SetParent(sceneRoot.transform);

		foreach (var graph in AstarPath.active.graphs)
		{
			if (graph == null) continue;

			var walkableNodes = new List<GraphNode>();

			graph.GetNodes(x =>
			{
				if (x.Walkable)
				{
					walkableNodes.Add(x);
				}
			});

			foreach (var node in walkableNodes)
			{
				var go = Instantiate(prefab);
				go.transform.parent = root.transform;
				go.transform.localScale = new Vector3(sphereScale, sphereScale, sphereScale);
				// Node positions are integer A* coordinates in thousandths of a unit; for example
				// (1500, 0, -2000) becomes (1.5, 0, -2).
				var position = new Vector3(node.position.x / 1000f, node.position.y / 1000f, node.position.z / 1000f);
				go.transform.localPosition = position;
			}
		}

		// Moving the root after the children are placed lifts every sphere by heightOffset (0.8)
		// while keeping their local layout.
		root.transform.position = new Vector3(0, heightOffset, 0);
	}
}
