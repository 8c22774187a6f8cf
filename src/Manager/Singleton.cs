/*
 * Creates one shared T on the first read of Instance. Destroy clears it, so the next read builds a
 * fresh one.
 */
using UnityEngine;

namespace Valvara.Manager{
	public abstract class Singleton<T> where T : Singleton<T>, new()
	{
		public static T mInstance;

		public static T Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new T();
				}
				return mInstance;
			}
		}

		public virtual void Destroy()
		{
			mInstance = default(T);
		}
	}
}
