/*
 * Reuses UI objects, keeping one stack per concrete PoolObject type. InitPool creates a type's
 * storage with pre-made disabled copies of a prefab, GetObject takes the most recently returned
 * copy or makes a new one when none remain, and ReturnObject disables, resets and stores an object
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SyleRex.TG.Mediator.Monitoring
{
	public class GameObjectsPool
	{
		private class PoolStorage
		{
			private readonly PoolObject reference;
			private readonly Transform parent;
			private readonly List<PoolObject> objects;

			public PoolStorage(PoolObject reference, Transform parent, int initialCount)
			{
				this.reference = reference;
				this.parent = parent;
				objects = new List<PoolObject>(initialCount);
				for (int i = 0; i < initialCount; i++)
				{
					var obj = UnityEngine.Object.Instantiate(reference, parent);
					obj.Disable();
					objects.Add(obj);
				}
			}

			public PoolObject GetObject()
			{
				PoolObject obj;

				// if no objects to take then add new
				if (objects.Count == 0)
				{
					obj = UnityEngine.Object.Instantiate(reference, parent);
				}
				else
				{
					int lastIndex = objects.Count - 1;
					obj = objects[lastIndex];
					objects.RemoveAt(lastIndex);
				}

				obj.Enable();
				return obj;
			}

			public void AddObject(PoolObject obj)
			{
				obj.Disable();
				obj.ResetState();
				objects.Add(obj);
			}
		}
		
		private Dictionary<Type, PoolStorage> objects = new Dictionary<Type, PoolStorage>();

		public void InitPool(PoolObject reference, Transform transform, int initialCount)
		{
			var type = reference.GetType();
			PoolStorage storage;
			// A type registered twice keeps its first prefab, parent and count.
			if (objects.TryGetValue(type, out storage))
				return;

			objects.Add(type, new PoolStorage(reference, transform, initialCount));
		}

		public T GetObject<T>()
		{
			var type = typeof(T);
			PoolStorage storage;
			// Lookup is by the exact type T, so T must be the prefab's concrete class; an
			// unregistered T yields null.
			if (!objects.TryGetValue(type, out storage))
				return default(T);
			return (T) (object) storage.GetObject();
		}

		public void ReturnObject(PoolObject obj)
		{
			var type = obj.GetType();
			PoolStorage storage;
			// Objects of unregistered types are left untouched.
			if (!objects.TryGetValue(type, out storage))
				return;
			storage.AddObject(obj);
		}
	}
}
