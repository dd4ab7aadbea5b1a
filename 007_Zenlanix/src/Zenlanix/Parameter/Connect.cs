/*
 * Holds connect parameters: a serial number string and a Modes dictionary that maps each EnumMode
 * to an object value.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Zenlanix.Exception;

using Bridge;

namespace Zenlanix.Parameter;

public class Connect
{
	/// <summary>
	/// Club, value 0, is the only mode, and it is also the default of an unset EnumMode field.
	/// </summary>
	public enum EnumMode
	{
		Club = 0
	}

	private string serialNumber;

	/// <summary>
	/// Null until Modes is set; because it is a dictionary key, each mode appears at most once.
	/// </summary>
	private Dictionary<EnumMode, object> modes;

	public string SerialNumber
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return serialNumber; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { serialNumber = value; }
	}

	public Dictionary<EnumMode, object> Modes
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return modes; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { modes = value; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Connect()
	{
		
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Connect Clone()
	{
		return null;
	}
}
