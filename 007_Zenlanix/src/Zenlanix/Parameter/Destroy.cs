/*
 * Carries the status and shot event handlers as plain delegate properties, the same pair that
 * Initialize holds.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

using Bridge;

namespace Zenlanix.Parameter;

public class Destroy
{
	private EventHandler<Event.StatusArgs> onStatus;

	private EventHandler<Event.ShotArgs> onShot;

	/// <summary>
	/// Setting this replaces the stored delegate; writing destroy.OnStatus += h reads, combines and
	/// writes it back, which keeps earlier handlers.
	/// </summary>
	public EventHandler<Event.StatusArgs> OnStatus
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return onStatus; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { onStatus = value; }
	}

	public EventHandler<Event.ShotArgs> OnShot
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return onShot; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { onShot = value; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Destroy()
	{
        
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Destroy Clone()
	{
		return null;
	}
}
