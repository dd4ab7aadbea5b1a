namespace Projection.WrapperDirect.Parameter
{
	public partial class Arrangement
	{
		/// <summary>
		/// Creates the vectors still null; IronScale starts at (-1, -1, -1) as in ProjectorManager,
		/// the value that keeps the current scale.
		/// </summary>
		public void Default()
		{
			if (_driver == null)
			{
				_driver = new Vector();
			}

			if (_iron == null)
			{
				_iron = new Vector();
			}

			if (_iron_scale == null)
			{
				_iron_scale = new Vector(-1, -1, -1);
			}
		}
	}
}
