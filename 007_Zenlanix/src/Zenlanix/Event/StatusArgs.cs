/*
 * Event payload for OnStatus handlers that pairs an EnumStatus value with a list of Point
 * positions named Balls.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Zenlanix.Coordinate;

using Bridge;

namespace Zenlanix.Event;

public class StatusArgs : EventArgs
{
	private EnumStatus information;

	/// <summary>
	/// Stays null until the Balls setter runs; the setter keeps the caller's list reference, so
	/// later edits to that list show through here.
	/// </summary>
	private List<Point> balls;

	public EnumStatus Information
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return information; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { information = value; }
	}

	public List<Point> Balls
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return balls; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { balls = value; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public StatusArgs()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public StatusArgs Clone()
	{
		return null;
	}
}
