/*
 * Plain data holder for a view name, description and default flag.
 */
namespace Pellarex.EstroAF.WPF
{
	public class ESCodeViewCaption
    {
		public string ViewName { get; set; }

		public string Description { get; set; }

		public bool IsDefault { get; set; }
	}
}
