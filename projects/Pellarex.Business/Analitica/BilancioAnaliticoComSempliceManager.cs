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
	public class BilancioAnaliticoComSempliceManager: BilancioAnaliticoComManager 
	{
		#region Constructors

		public BilancioAnaliticoComSempliceManager() 
		{
		}
		
		#endregion

		/// <summary>
		/// Hides the inherited Entity with the simple job type. This class adds no behaviour of its
		/// own to BilancioAnaliticoComManager.
		/// </summary>
		public BilancioAnaliticoComSempliceEntity Entity
		{
			get { return mEntity as BilancioAnaliticoComSempliceEntity; }
		}
	}
}
