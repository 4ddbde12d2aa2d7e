/*
 * Chooses between normal and bold font weight for a formatting condition.
 */
namespace Pellarex.EstroAF.WPF.Core {
	public enum FontWeightFormatCondition {
		Normal, Bold
	}
}
