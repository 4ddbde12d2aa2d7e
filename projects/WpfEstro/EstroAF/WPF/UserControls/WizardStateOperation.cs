/*
 * Wizard operation state: none, open or delete.
 */
namespace Pellarex.EstroAF.WPF.UserControls {
	public enum WizardStateOperation {
		None,
		Open,
		Delete
	}
}
