/*
 * Backs the account-based due-dates screen. OnInit points the account lookup at a sub-account
 * view, applies the mask resolved from the "$MaskConto" formula and attaches a browser filter.
 * Each load resets the prime-note type combo, hiding values -1 and 1 when the Scadenze module is
 * unlicensed.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziari
{
	public class ScadenzarioContiContabiliManager : UIManagerBase
	{
        public ScadenzarioContiContabiliManager(){ }

		public ScadenzarioContiContabiliEntity Entity
		{
            get { return this.mEntity as ScadenzarioContiContabiliEntity; }
		}

		public CodeControlDescriptor ContoContabile { get; protected set; }

		public ComboControlDescriptor TipoPrimeNote { get; protected set; }

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Cleared first so each load starts from an empty list and the same values are never
			// added twice.
			TipoPrimeNote.HiddenValues.Clear();

			if (!LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
			{
				TipoPrimeNote.HiddenValues.Add(-1);
				TipoPrimeNote.HiddenValues.Add(1);
			}
		}

		public override void OnInit()
		{
			ContoContabile.ViewName = "PianoDeiContiSoloSottocontiP";
			ContoContabile.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
			ContoContabile.BrowserStart = UIUtility.BrowserStartPDC;
			// Added with +=, so it joins any handlers already subscribed instead of replacing
			// them.
			ContoContabile.BrowserFilter += this.ContoContabile_BrowserFilter;
		}

        /// <summary>
        /// The account lookup lists only accounts with GeneraScadenze true and TipoCliFor equal to
        /// 0.
        /// </summary>
        private void ContoContabile_BrowserFilter(BrowserFilterArg arg)
        {
			arg.Filters.Add(new DataParameter("GeneraScadenze", "GeneraScadenze", null, DataType.Boolean, Operator.Equal, true));
			arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, 0));
        }
    }
}
