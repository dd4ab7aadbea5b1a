/*
 * Event payload that wraps one Shot in Information; it is the argument type of the OnShot handlers
 * held by Parameter.Initialize and Parameter.Destroy.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

using Zenlanix.Result;

using Bridge;

namespace Zenlanix.Event;

public class ShotArgs : EventArgs
{
	private Shot information;

	public Shot Information
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return information; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { information = value; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ShotArgs()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ShotArgs Clone()
	{
		return null;
	}
}
