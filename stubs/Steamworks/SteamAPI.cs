// Stand-in for Steamworks.NET's SteamAPI and callback dispatch: Init answers as a running Steam client would, RunCallbacks delivers what the client posted.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Steamworks
{
	public static class SteamAPI
	{
		internal static bool initialized;

		public static bool Init()
		{
			initialized = true;
			return true;
		}

		public static void Shutdown()
		{
			initialized = false;
			CallbackDispatcher.Clear();
		}

		public static void RunCallbacks()
		{
			CallbackDispatcher.Run();
		}
	}

	[AttributeUsage(AttributeTargets.Struct, AllowMultiple = false)]
	public class CallbackIdentityAttribute : Attribute
	{
		public int Identity { get; set; }

		public CallbackIdentityAttribute(int callbackNum)
		{
			Identity = callbackNum;
		}
	}

	public abstract class Callback
	{
		internal abstract Type ParamType { get; }

		internal abstract void OnRunCallback(object param);
	}

	public sealed class Callback<T> : Callback
	{
		public delegate void DispatchDelegate(T param);

		private readonly DispatchDelegate m_Func;

		internal override Type ParamType => typeof(T);

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}

		public Callback(DispatchDelegate func)
		{
			m_Func = func;
			CallbackDispatcher.Register(this);
		}

		internal override void OnRunCallback(object param)
		{
			m_Func((T)param);
		}
	}

	/// <summary>
	/// Callbacks the client posted, by callback id with their field values, until RunCallbacks hands them to the handlers
	/// registered for the struct of that id (its CallbackIdentity), as the client's callback memory is marshalled in Steamworks.NET.
	/// </summary>
	internal static class CallbackDispatcher
	{
		private static readonly List<Callback> registered = new List<Callback>();
		private static readonly List<KeyValuePair<int, Dictionary<string, object>>> pending = new List<KeyValuePair<int, Dictionary<string, object>>>();

		internal static void Register(Callback callback)
		{
			registered.Add(callback);
		}

		internal static void Post(int id, Dictionary<string, object> fields)
		{
			pending.Add(new KeyValuePair<int, Dictionary<string, object>>(id, fields));
		}

		internal static void Clear()
		{
			registered.Clear();
			pending.Clear();
		}

		internal static void Run()
		{
			var posted = pending.ToArray();
			pending.Clear();
			foreach (var call in posted)
			{
				foreach (var callback in registered.ToArray())
				{
					var identity = callback.ParamType.GetCustomAttribute<CallbackIdentityAttribute>();
					if (identity == null || identity.Identity != call.Key)
					{
						continue;
					}
					object param = Activator.CreateInstance(callback.ParamType);
					foreach (var field in call.Value)
					{
						callback.ParamType.GetField(field.Key)?.SetValue(param, field.Value);
					}
					callback.OnRunCallback(param);
				}
			}
		}
	}
}
