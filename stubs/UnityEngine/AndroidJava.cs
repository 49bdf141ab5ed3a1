// Stand-in of the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass): a Java class is the C# class
// of the same full name (namespace = Java package) in any loaded assembly, reached by reflection. A missing
// class or member prints a line and gives the default value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

		readonly string className;
		readonly Type type;
		readonly object instance;

		/// <summary>Makes an instance of the class by the constructor that takes args.</summary>
		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			if (type == null) return;
			args = Unwrap(args);
			var ctor = (ConstructorInfo)Pick(type.GetConstructors(), args);
			if (ctor == null) Engine.Print("java: " + className + " has no constructor for " + args.Length + " arguments");
			else instance = ctor.Invoke(Convert(ctor.GetParameters(), args));
		}

		/// <summary>The class alone (its static members), as AndroidJavaClass uses it.</summary>
		internal AndroidJavaObject(string className)
		{
			this.className = className;
			type = FindClass(className);
			if (type == null) Engine.Print("java: class " + className + " not found");
		}

		/// <summary>An object handed back by a Java call.</summary>
		AndroidJavaObject(object instance)
		{
			this.instance = instance;
			type = instance.GetType();
			className = type.FullName;
		}

		public void Dispose() { }

		public void Call(string methodName, params object[] args) { Invoke(methodName, false, args); }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(Invoke(methodName, false, args)); }

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args); }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(Invoke(methodName, true, args)); }

		public FieldType Get<FieldType>(string fieldName) { return Result<FieldType>(Read(fieldName, false)); }

		public FieldType GetStatic<FieldType>(string fieldName) { return Result<FieldType>(Read(fieldName, true)); }

		object Invoke(string methodName, bool isStatic, object[] args)
		{
			if (type == null) return null;
			if (!isStatic && instance == null)
			{
				Engine.Print("java: " + methodName + " called on the class " + className + ", not an object");
				return null;
			}
			args = Unwrap(args);
			MethodInfo[] candidates = type.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
				.Where(m => m.Name == methodName).ToArray();
			var method = (MethodInfo)Pick(candidates, args);
			if (method == null)
			{
				// every Java object has toString
				if (!isStatic && methodName == "toString" && args.Length == 0) return instance.ToString();
				Engine.Print("java: " + className + " has no " + (isStatic ? "static " : "") + "method " + methodName + " for " + args.Length + " arguments");
				return null;
			}
			return method.Invoke(isStatic ? null : instance, Convert(method.GetParameters(), args));
		}

		object Read(string fieldName, bool isStatic)
		{
			if (type == null) return null;
			BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			object target = isStatic ? null : instance;
			if (isStatic || instance != null)
			{
				FieldInfo f = type.GetField(fieldName, flags);
				if (f != null) return f.GetValue(target);
				PropertyInfo p = type.GetProperty(fieldName, flags);
				if (p != null && p.CanRead) return p.GetValue(target);
			}
			Engine.Print("java: " + className + " has no " + (isStatic ? "static " : "") + "field " + fieldName);
			return null;
		}

		static ReturnType Result<ReturnType>(object value)
		{
			if (value == null) return default;
			if (typeof(ReturnType) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
				return (ReturnType)(object)new AndroidJavaObject(value);
			if (value is ReturnType r) return r;
			return (ReturnType)System.Convert.ChangeType(value, typeof(ReturnType));
		}

		/// <summary>Java objects passed as arguments go in as the objects they stand for.</summary>
		static object[] Unwrap(object[] args)
		{
			if (args == null) return new object[0];
			return args.Select(a => a is AndroidJavaObject j && j.instance != null ? j.instance : a).ToArray();
		}

		/// <summary>The first method whose parameters take the arguments as they are, else with number conversion.</summary>
		static MethodBase Pick(IEnumerable<MethodBase> candidates, object[] args)
		{
			MethodBase[] sameCount = candidates.Where(m => m.GetParameters().Length == args.Length).ToArray();
			return sameCount.FirstOrDefault(m => m.GetParameters().Select((p, i) => Takes(p.ParameterType, args[i], false)).All(ok => ok))
				?? sameCount.FirstOrDefault(m => m.GetParameters().Select((p, i) => Takes(p.ParameterType, args[i], true)).All(ok => ok));
		}

		static bool Takes(Type parameter, object arg, bool convert)
		{
			if (arg == null) return !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null;
			if (parameter.IsInstanceOfType(arg)) return true;
			return convert && parameter.IsPrimitive && arg is IConvertible && arg.GetType().IsPrimitive;
		}

		static object[] Convert(ParameterInfo[] parameters, object[] args)
		{
			return args.Select((a, i) => a == null || parameters[i].ParameterType.IsInstanceOfType(a) ? a : System.Convert.ChangeType(a, parameters[i].ParameterType)).ToArray();
		}

		/// <summary>The C# class whose full name is the Java class name, in the loaded assemblies or the
		/// assemblies they reference.</summary>
		static Type FindClass(string name)
		{
			if (classes.TryGetValue(name, out Type found)) return found;
			var seen = new HashSet<string>();
			var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (queue.Count > 0 && found == null)
			{
				Assembly asm = queue.Dequeue();
				if (!seen.Add(asm.FullName)) continue;
				found = asm.GetType(name);
				foreach (AssemblyName reference in asm.GetReferencedAssemblies())
				{
					if (seen.Contains(reference.FullName) || reference.Name.StartsWith("System") || reference.Name.StartsWith("Microsoft")) continue;
					try { queue.Enqueue(Assembly.Load(reference)); }
					catch (System.IO.IOException) { }
				}
			}
			classes[name] = found;
			return found;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
