/*
 * Serializable data holders: named, toggleable sets of GameObjects, collected in a base list that
 * a ScriptableObject wraps so it can live as an asset. The constructors create the lists, so a
 * fresh instance never has null lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class ObjectPainterSet
{
	public string caption;
	public bool use;
	public List<GameObject> objects;

	public ObjectPainterSet()
	{
		objects = new List<GameObject>();
	}
}

[System.Serializable]
public class ObjectPainterBase
{
	public List<ObjectPainterSet> sets;

	public ObjectPainterBase()
	{
		sets = new List<ObjectPainterSet>();
	}
}

public class ObjectPainterBaseWrapper : ScriptableObject
{
	public ObjectPainterBase objectPainterBase;
}
