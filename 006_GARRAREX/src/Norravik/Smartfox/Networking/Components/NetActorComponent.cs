using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Norravik.Smartfox.Networking.Components
{
	/// <summary>
	/// One behaviour of a NetActor, named by its [NetActorComponent] identifier. The actor adds it
	/// when an action first addresses it, runs Initialize with the creating action's params, then
	/// PostInitialization; after that each action of the component runs the method marked
	/// [NetActionProcessor] with the action's name.
	/// </summary>
	public abstract class NetActorComponent : MonoBehaviour
	{
		private static Dictionary<string, Type> s_Types;
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Processors = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>The actor this component belongs to.</summary>
		public NetActor ParentActor { get; internal set; }

		public NetActor NetActor => ParentActor;

		public NetActorSystem NetActorSystem => ParentActor != null ? ParentActor.NetActorSystem : null;

		public string Identifier => GetType().GetCustomAttribute<NetActorComponentAttribute>()?.Identifier;

		public bool IsInitialized { get; private set; }

		/// <summary>The version of the component's data the server sent with "add" ("v"; 1 when it names none).</summary>
		public int DataVersion { get; internal set; } = 1;

		protected virtual IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
		{
			yield break;
		}

		protected virtual UniTask PostInitialization()
		{
			return UniTask.CompletedTask;
		}

		public virtual void OnPaused()
		{
		}

		public virtual void OnResumed()
		{
		}

		/// <summary>Runs Initialize, then PostInitialization; IsInitialized is set after both.</summary>
		internal IEnumerator RunInitialize(Dictionary<string, object> lJsonData, ExecutionContext context)
		{
			yield return Initialize(lJsonData ?? new Dictionary<string, object>(), context);
			var post = PostInitialization().AsTask();
			while (!post.IsCompleted)
				yield return null;
			IsInitialized = true;
		}

		/// <summary>Whether this component has a processor for the action.</summary>
		public bool CanProcess(string lAction)
		{
			return lAction != null && ProcessorsOf(GetType()).ContainsKey(lAction);
		}

		/// <summary>
		/// The routine of the action's processor; null when the component has none. A processor
		/// that returns nothing runs at once.
		/// </summary>
		internal IEnumerator Process(ExecutionContext context, LifeAction lAction)
		{
			if (lAction.m_Action == null || !ProcessorsOf(GetType()).TryGetValue(lAction.m_Action, out MethodInfo method))
				return null;
			return method.Invoke(this, new object[] { context, lAction }) as IEnumerator;
		}

		/// <summary>The component class of an identifier and the newest version it handles.</summary>
		public static Type TypeOf(string lIdentifier, out int lUltimateEnabledVersion)
		{
			lUltimateEnabledVersion = 0;
			if (s_Types == null)
			{
				var types = new Dictionary<string, Type>();
				foreach (Type type in typeof(NetActorComponent).Assembly.GetTypes())
				{
					var attribute = type.GetCustomAttribute<NetActorComponentAttribute>();
					if (attribute != null && typeof(NetActorComponent).IsAssignableFrom(type) && !type.IsAbstract)
						types[attribute.Identifier] = type;
				}
				s_Types = types;
			}

			if (lIdentifier == null || !s_Types.TryGetValue(lIdentifier, out Type found))
				return null;
			lUltimateEnabledVersion = found.GetCustomAttribute<NetActorComponentAttribute>().UltimateEnabledVersion;
			return found;
		}

		private static Dictionary<string, MethodInfo> ProcessorsOf(Type lType)
		{
			lock (s_Processors)
			{
				if (!s_Processors.TryGetValue(lType, out var processors))
				{
					processors = new Dictionary<string, MethodInfo>();
					for (Type type = lType; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
					{
						foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							var attribute = method.GetCustomAttribute<NetActionProcessorAttribute>();
							// A subclass's processor wins over its base's for the same action.
							if (attribute != null && method.GetParameters().Length == 2 && !processors.ContainsKey(attribute.Identifier))
								processors.Add(attribute.Identifier, method);
						}
					}
					s_Processors[lType] = processors;
				}
				return processors;
			}
		}
	}
}
