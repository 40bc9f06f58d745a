// Stands in for the Unity engine: finds script messages by name through the class hierarchy (private and base
// methods included) and component types by name across the loaded assemblies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_dicCache = new Dictionary<(Type, string, int), MethodInfo>();

		// The method named strName taking iArgs parameters, declared in the script's class or a base class below MonoBehaviour.
		internal static MethodInfo Find(Type type, string strName, int iArgs)
		{
			if (s_dicCache.TryGetValue((type, strName, iArgs), out MethodInfo kFound))
				return kFound;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && kFound == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == strName && !m.IsGenericMethodDefinition && m.GetParameters().Length == iArgs)
					{
						kFound = m;
						break;
					}
				}
			}
			s_dicCache[(type, strName, iArgs)] = kFound;
			return kFound;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				ParameterInfo[] akParams = m.GetParameters();
				// An animation event names an enum parameter's member by its text.
				if (akParams.Length == 1 && akParams[0].ParameterType.IsEnum && arg is string strMember)
					arg = Enum.Parse(akParams[0].ParameterType, strMember);
				return m.Invoke(mb, akParams.Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		static MethodInfo Pick(Type type, string strName, bool bHasArg)
		{
			return bHasArg ? Find(type, strName, 1) ?? Find(type, strName, 0) : Find(type, strName, 0) ?? Find(type, strName, 1);
		}

		// Calls the message on one script; with an argument a one-parameter method is preferred, else a parameterless one.
		internal static object Call(MonoBehaviour mb, string strName, object arg, bool bHasArg)
		{
			MethodInfo m = Pick(mb.GetType(), strName, bHasArg);
			return m == null ? null : Invoke(mb, m, arg);
		}

		internal static void CallIfPresent(MonoBehaviour mb, string strName, object arg)
		{
			MethodInfo m = Find(mb.GetType(), strName, 1);
			if (m != null)
				Invoke(mb, m, arg);
		}

		internal static void Send(GameObject go, string strName, object arg, bool bHasArg, SendMessageOptions options)
		{
			bool bReceived = false;
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_bDestroyed)
					continue;
				MethodInfo m = Pick(mb.GetType(), strName, bHasArg);
				if (m == null)
					continue;
				bReceived = true;
				Invoke(mb, m, arg);
			}
			if (!bReceived && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + strName + " has no receiver on " + go.name);
		}
	}

	internal static class TypeRegistry
	{
		static readonly Dictionary<string, Type> s_dicTypes = new Dictionary<string, Type>();

		// A component type by full or simple name, searched in every loaded assembly (and the ones they reference).
		internal static Type Find(string strName)
		{
			if (s_dicTypes.TryGetValue(strName, out Type type))
				return type;
			type = Search(strName);
			if (type == null)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					foreach (AssemblyName kName in a.GetReferencedAssemblies())
					{
						try
						{
							Assembly.Load(kName);
						}
						catch (Exception)
						{
						}
					}
				}
				type = Search(strName);
			}
			if (type != null)
				s_dicTypes[strName] = type;
			return type;
		}

		static Type Search(string strName)
		{
			Type kBySimpleName = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] aTypes;
				try
				{
					aTypes = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					aTypes = e.Types;
				}
				foreach (Type t in aTypes)
				{
					if (t == null || !typeof(Component).IsAssignableFrom(t))
						continue;
					if (t.FullName == strName)
						return t;
					if (kBySimpleName == null && t.Name == strName)
						kBySimpleName = t;
				}
			}
			return kBySimpleName;
		}
	}
}
