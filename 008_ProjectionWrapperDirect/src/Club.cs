namespace Projection.WrapperDirect.Club
{
	/// <summary>
	/// Club of a shot, numbered as ProjectorManager reads Shot.ClubCategory (1 is Driver).
	/// </summary>
	public enum EnumCategory
	{
		Unknown = 0,
		Driver = 1,
		Iron = 2,
	}
}
