namespace Configurator
{
	/// <summary>
	/// Group count row used by the UsersManager duplicate check: the grouping key (Value) and
	/// how many rows share it (Cnt).
	/// </summary>
	public class g<TValue, TCnt>
	{
		public g(TValue value, TCnt cnt)
		{
			Value = value;
			Cnt = cnt;
		}

		public TValue Value { get; }
		public TCnt Cnt { get; }
	}
}
