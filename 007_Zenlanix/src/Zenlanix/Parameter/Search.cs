/*
 * Search parameters with a single integer Delay, which is 0 until set and is stored as given with
 * no range check, so negative values are kept.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

using Bridge;

namespace Zenlanix.Parameter;

public class Search
{
	private int delay;

	public int Delay
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return delay; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { delay = value; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Search()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Search Clone()
	{
		return null;
	}
}
