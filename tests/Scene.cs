using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene from here: an empty scene and no listeners left from an earlier test.
public class Scene
{
	public Scene()
	{
		Engine.Clear();
		((IDictionary)typeof(OVRMessenger).GetField("eventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	public static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
	{
		var gameObject = new GameObject(name);
		gameObject.transform.position = new Vector3(x, y, z);
		if (parent)
			gameObject.transform.parent = parent.transform;
		return gameObject;
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
			Engine.Frame();
	}
}
