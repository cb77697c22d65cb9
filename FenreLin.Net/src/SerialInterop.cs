using System.Runtime.InteropServices;

namespace FenreLin.Net
{
	public class SerialInterop
	{
		/// <summary>
		/// The caller must keep the delegate passed to Initialize referenced while native code may
		/// call it, or the garbage collector can reclaim it.
		/// </summary>
		public delegate void CallbackDelegate(int state);
	
		/// <summary>
		/// The native library is loaded on the first call into it.
		/// </summary>
		const string dllName = "libserialapi.so";
	
		/*
		Initializes the native serial bridge
	
		Parameters
		function Callback function
	
		Returns 
		0 if initialition was successful
		*/
		[DllImport(dllName, EntryPoint = "Init")]
		[System.Security.SuppressUnmanagedCodeSecurity]
		public static extern int Initialize(CallbackDelegate function);
	
		/* 
		ownLoop - infinity loop, this function is protected with a condition variable
		this loop cannot be break until the program is terminated. 
		*/
		[DllImport(dllName, EntryPoint = "OwnLoop")]
			[System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void OwnLoop();
	}
}
