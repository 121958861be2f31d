// Stand-in for Unity's linking of native plug-ins (UnityEngine): on iOS, [DllImport("__Internal")]
// names functions linked into the player executable, and "__Internal" means that executable.
// Here it means this program, as in Unity's Mono; the iOS plug-ins' functions are not in it, so a
// call fails with EntryPointNotFoundException naming the function (logged like any exception
// from game code) instead of pretending to succeed.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	internal static class NativePlugins
	{
#pragma warning disable CA2255 // the stand-in hooks the game's assemblies as the program starts
		[ModuleInitializer]
#pragma warning restore CA2255
		internal static void Init()
		{
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => Hook(e.LoadedAssembly);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) Hook(a);
		}
		// the game's assemblies: the ones built against the engine
		static void Hook(Assembly a)
		{
			if (a.IsDynamic || Array.FindIndex(a.GetReferencedAssemblies(), n => n.Name == "UnityEngine") < 0) return;
			try { NativeLibrary.SetDllImportResolver(a, Resolve); }
			catch (InvalidOperationException) { }
		}
		static IntPtr Resolve(string name, Assembly a, DllImportSearchPath? path)
		{
			return name == "__Internal" ? NativeLibrary.GetMainProgramHandle() : IntPtr.Zero;
		}
	}
}
