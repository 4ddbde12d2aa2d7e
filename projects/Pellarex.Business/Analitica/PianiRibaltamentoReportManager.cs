namespace Pellarex.Analitica
{
	using System.Data.Common;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.EstroAF.Factories;
	using Pellarex.EstroAF.Provider;
	using Pellarex.Common;
	using Pellarex.Enum;
	
	///<summary>
	///Un manager fornisce una struttura per inserire nella UI solo la logica relativa alla UI.
	///Tutte le altre logiche dovrebbero essere inserite in  un Command o in un Factory, che viene eseguito da remoto.
	///</summary>
	public class PianiRibaltamentoReportManager: Pellarex.EstroAF.UIManagerBase 
	{
		#region Constructors

		public PianiRibaltamentoReportManager() 
		{
		}
		
		#endregion

		/// <summary>
		/// Created in OnInit and null until then.
		/// </summary>
		protected Pellarex.EstroAF.ReportCommand mServerCommand;
		public PianiRibaltamentoReportEntity Entity
		{
			get { return (PianiRibaltamentoReportEntity)mEntity; }
		}

		public ComboControlDescriptor TipologiaOrigine { get; protected set; }
		public ComboControlDescriptor TipologiaDestinazione { get; protected set; }


		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();
		}

		/// <summary>
		/// Both hidden lists are cleared on each load, so values hidden by an earlier load do not
		/// carry over.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			TipologiaOrigine.HiddenValues.Clear();
			TipologiaDestinazione.HiddenValues.Clear();
            if (LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali) && !LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali))
            {
                TipologiaOrigine.HiddenValues.Add((int)TipoMovimentiCentroDiCosto.Consuntivo);
                TipologiaDestinazione.HiddenValues.Add((int)TipoMovimentiCentroDiCosto.Consuntivo);
            }
            else if (!LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali) && LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali))
            {
                TipologiaOrigine.HiddenValues.Add((int)TipoMovimentiCentroDiCosto.Previsionale);
                TipologiaDestinazione.HiddenValues.Add((int)TipoMovimentiCentroDiCosto.Previsionale);
            }
        }
	}
}
