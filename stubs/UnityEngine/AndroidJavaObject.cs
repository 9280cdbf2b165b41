// Stands in for UnityEngine.AndroidJavaObject: calls go to the plug-in stand-in named by the Java class (stubs/Android).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly object plugin;
		readonly string short_name;

		public AndroidJavaObject(string className, params object[] args)
		{
			// Looks the class up in this assembly by its full name and builds it by reflection,
			// where Unity creates a Java object through JNI, on Android only.
			Type type = typeof(AndroidJavaObject).Assembly.GetType(className);
			if(type == null)
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			plugin = Activator.CreateInstance(type, args);
			short_name = className.Substring(className.LastIndexOf('.') + 1);
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)Convert.ChangeType(Invoke(methodName, args), typeof(ReturnType), CultureInfo.InvariantCulture);
		}

		object Invoke(string method, object[] args)
		{
			args = args ?? new object[0];
			Console.WriteLine("android: " + short_name + "." + method + "(" + string.Join(", ", args.Select(Format)) + ")");
			MethodInfo m = plugin.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if(m == null)
				throw new Exception("java.lang.NoSuchMethodError: " + method);
			object[] values = new object[args.Length];
			ParameterInfo[] p = m.GetParameters();
			for(int i = 0; i < args.Length; i++)
				values[i] = args[i] == null ? null : Convert.ChangeType(args[i], p[i].ParameterType, CultureInfo.InvariantCulture);
			try
			{
				return m.Invoke(plugin, values);
			}
			catch(TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		static string Format(object arg)
		{
			if(arg is bool)
				return (bool)arg ? "true" : "false";
			return Convert.ToString(arg, CultureInfo.InvariantCulture);
		}
	}
}
