/*
 * Scene singleton that hands out task views made from inspector prefabs, pooled per prefab.
 * GetTask reuses a hidden instance or clones a new one. Clear hides every pooled instance and
 * forgets them all, so later requests clone afresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class Match3TaskStorage : ExtMonoBeh
{
	public Match3TaskStorage()
	{
	}

	void Awake()
	{
		// A second storage destroys its own GameObject, and the first one stays as Instance.
		if(_instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}

		_instance = this;
	}

	static public Match3TaskStorage Instance
	{
		get
		{
			return _instance;
		}
	}

	[SerializeField] List<M3TaskView> _tasks = new List<M3TaskView>();
	readonly Dictionary<M3TaskView, List<M3TaskView>> _pool = new Dictionary<M3TaskView, List<M3TaskView>>();

	static Match3TaskStorage _instance;

	static void CleanPool<T>(Dictionary<T, List<T>> dict) where T : ExtMonoBeh
	{
		foreach (var item in dict)
		{
			List<T> views = item.Value;
			for (int i = 0; i < views.Count; i++)
			{
				T view = views[i];
				view.Visible = false;
			}
		}

		// Clearing drops only the references; the hidden instances stay in the scene.
		dict.Clear();
	}

	static public void Clear()
	{
		// Needs an existing instance, because _instance is null until some Awake has run.
		CleanPool(_instance._pool);
	}

	public M3TaskView GetTask(Transform root, M3TaskType type)
	{
		M3TaskView prefab = _tasks.Find(x => x.Type == type);
		// A type with no matching prefab yields null.
		if(prefab == null)
		{
			return null;
		}

		if(!_pool.ContainsKey(prefab))
		{
			_pool.Add(prefab, new List<M3TaskView>());
		}

		List<M3TaskView> inactive = _pool[prefab];
		// The list holds every instance cloned from this prefab, and a hidden one counts as free.
		M3TaskView task = inactive.Find(x => !x.Visible);
		if(task == null)
		{
			task = prefab.Clone<M3TaskView>(root);
			inactive.Add(task);
		}
		else
		{
			// A reused instance moves under the new root and keeps its local transform values.
			task.transform.SetParent(root, false);
		}

		task.Visible = true;
		return task;
	}
}
