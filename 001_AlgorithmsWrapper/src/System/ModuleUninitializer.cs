/*
 * Keeps a process-wide stack of cleanup handlers and runs them when the application domain unloads
 * or the process exits. A single instance is created when the type initializes, and its
 * constructor subscribes one handler to both events. AddHandler pushes handlers under a shared
 * lock, and the unload handler walks the stack under the same lock, so additions never interleave
 * with a run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;

namespace System
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "Not required because instances are not expected to be serialized")]
    internal class ModuleUninitializer : Stack
    {
		[System.Security.SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			// With the ref overload of Monitor.Enter, lockTaken tells the finally block whether
			// the lock was really acquired, so Exit runs only when it was.
			bool lockTaken = false;
			try
			{
				System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
				// Prepares the delegate in advance so that invoking it later, during shutdown, can
				// run inside a constrained region.
				System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
				base.Push(handler);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(ModuleUninitializer.@lock);
				}
			}
		}

        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
		[System.Security.SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			try
			{
				System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
				// Stack enumerates from the top, so the most recently added handler runs first.
				IEnumerator enumerator = base.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						EventHandler eventHandler = (EventHandler)enumerator.Current;
						// The lock stays held while each handler runs; if a handler throws, the
						// loop stops, and the finally blocks still dispose the enumerator and
						// release the lock.
						eventHandler(source, arguments);
					}
				}
				finally
				{
					(enumerator as IDisposable)?.Dispose();
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(ModuleUninitializer.@lock);
				}
			}
		}  

        [System.Security.SecurityCritical]
		static ModuleUninitializer()
		{
			
		}

		[System.Security.SecuritySafeCritical]
		private ModuleUninitializer()
		{
            // One delegate is subscribed to both events, so either event runs the same stack.
            EventHandler eventHandler = new EventHandler(SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += eventHandler;
			AppDomain.CurrentDomain.ProcessExit += eventHandler;
		}

		private static object @lock = new object();

		/// <summary>
		/// Built during static initialization, which runs the constructor and so registers for both
		/// events.
		/// </summary>
		internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
    }
}
