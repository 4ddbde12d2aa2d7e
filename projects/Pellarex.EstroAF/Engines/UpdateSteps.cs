/*
 * The letter prefixes follow declaration order, so sorting the names alphabetically keeps the step
 * order.
 */
namespace Pellarex.Engines {
	public enum UpdateSteps {
		a_Start,
		b_PrepareForUpdate,
		c_Tables,
		d_Defaults,
		e_PrimaryKeys,
		f_Indexes,
		g_Relations,
		h_CryptedLogic,
		h_ScriptLogic,
		i_UpdateSysRelease,
		l_CopyPredefinedData
		}
}
