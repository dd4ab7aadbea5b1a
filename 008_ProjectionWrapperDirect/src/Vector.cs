using System;

using System.Runtime.Serialization;

namespace Projection.WrapperDirect
{
	/// <summary>
	/// Three floats, written as X, Y, Z as ProjectorManager's Coordinate.Vector reads them.
	/// </summary>
	[DataContract]
	public class Vector
	{
		[DataMember(Name = "X", Order = 11)]
		public float X { get; set; }

		[DataMember(Name = "Y", Order = 12)]
		public float Y { get; set; }

		[DataMember(Name = "Z", Order = 13)]
		public float Z { get; set; }

		public Vector()
		{
		}

		public Vector(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public Vector Clone()
		{
			return new Vector(X, Y, Z);
		}
	}
}
