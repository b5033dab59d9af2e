using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test's body in a new load context of the game and the tests, so every static of the
/// engine and of the game starts anew, as at a new start. Run keeps no saved preferences; Restart
/// keeps what an earlier Run saved.
/// </summary>
static class Fresh
{
	class Context : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name)
		{
			return name.Name == "Host" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Host.dll")) : null;
		}
	}

	public static void Run(Action body)
	{
		File.Delete("PlayerPrefs.txt");
		Restart(body);
	}

	public static void Restart(Action body)
	{
		var tests = new Context().LoadFromAssemblyPath(typeof(Fresh).Assembly.Location);
		var method = (MethodInfo)tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
		var type = method.DeclaringType;
		object target = method.IsStatic ? null : type.GetField("<>9")?.GetValue(null) ?? Activator.CreateInstance(type);
		var console = Console.Out;
		try
		{
			method.Invoke(target, null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		finally
		{
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("OFFLINE", null);
			Environment.SetEnvironmentVariable("PROMO_URL", null);
			Environment.SetEnvironmentVariable("RELEASE", null);
		}
	}
}
