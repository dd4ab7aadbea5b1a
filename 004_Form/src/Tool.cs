/*
 * Wraps one data-contract-serialized object of type T, created by the constructor so Data starts
 * non-null.
 */
using System.Runtime.Serialization;

public class Tool
{
	#region Nested Types

	[DataContract]
	public class Package<T> where T : class, new()
	{
		[DataMember(Name = nameof(Data))]
		public T Data { get; set; }

		public Package()
		{
			Data = new T();
		}
	}

	#endregion
}
