namespace Pellarex.Analitica
{
	using System.Data.Common;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.EstroAF.Factories;
	using Pellarex.EstroAF.Provider;
	using Pellarex.Common;
	
	///<summary>
	///Un manager fornisce una struttura per inserire nella UI solo la logica relativa alla UI.
	///Tutte le altre logiche dovrebbero essere inserite in  un Command o in un Factory, che viene eseguito da remoto.
	///</summary>
	public class BilancioAnaliticoComComparatoManager: BilancioAnaliticoComManager
	{
		#region Constructors

		public BilancioAnaliticoComComparatoManager() 
		{
		}
		
		#endregion

		/// <summary>
		/// Hides the inherited Entity with the comparative job type.
		/// </summary>
		public BilancioAnaliticoComComparatoEntity Entity
		{
			get { return mEntity as BilancioAnaliticoComComparatoEntity; }
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			// A change to either period bound reloads the financial year from that bound's date.
			// ImpostaDate runs after SetEsercizio so it works with the new year.
			switch (e.Property)
			{
				case "DataCompetenzaECDal":
					Entity.SetEsercizio(AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, Entity.DataCompetenzaECDal));
					Entity.ImpostaDate();
					break;
				case "DataCompetenzaECAl":
					Entity.SetEsercizio(AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, Entity.DataCompetenzaECAl));
					Entity.ImpostaDate();
					break;
					
			}
		}
	}
}
