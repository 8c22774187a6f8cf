/*
 * Holds the most recently constructed T as CurrentInstance. Each construction replaces it, and a
 * log line is written if the earlier one was never cleared by Destroy.
 */
using UnityEngine;

using Valvara;




namespace Valvara.Manager
{	
	public abstract class TransientSingleton<T> where T:TransientSingleton<T>
	{
		private static T mCurrentInstance;

		public static T CurrentInstance
		{
			get
			{
				return mCurrentInstance;
			}
		}
		public TransientSingleton()
		{
			if (mCurrentInstance != null)
			{
				Debug.Log("Transient singleton is probably not calling destroy on the base class: " + this.GetType().Name);
			}
			mCurrentInstance = (T)this;
		}

		public virtual void Destroy()
		{
			mCurrentInstance = default(T);
		}
	}
}
