namespace Pellarex.Analitica
{
	using System;
	using System.Data.Common;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.EstroAF.Factories;
	using Pellarex.EstroAF.Provider;
	using Pellarex.Common;
	
	/// <summary>
	/// Un manager fornisce una struttura per inserire nella UI solo la logica relativa alla UI.
	/// Tutte le altre logiche dovrebbero essere inserite in  un Command o in un Factory, che viene eseguito da remoto.
	/// </summary>
	public abstract class BilancioAnaliticoComManager : BilancioAnaliticoManager
	{
		#region Constructors

		public BilancioAnaliticoComManager()
		{
		}

		#endregion

		/// <summary>
		/// Hides the inherited Entity with the job-based type. The "as" cast yields null when
		/// mEntity is a different type.
		/// </summary>
		public BilancioAnaliticoComEntity Entity
		{
			get { return mEntity as BilancioAnaliticoComEntity; }
		}

		public CodeControlDescriptor Sottocommessa { get; protected set; }

		/// <summary>
		/// Calls base first, so the view name below replaces any value the base gives
		/// CodContoAnalitico.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";

			Sottocommessa.ViewName = "SottoCommesse";
			Sottocommessa.BrowserFilter = Sottocommesse_BrowserFilter;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			if (e.Property == "Commessa")
				OnDataChanged_Commessa();
		}

		/// <summary>
		/// Limits the sub-job lookup to rows whose CodCommessa equals the current Commessa. The
		/// filter reads Entity when the browser opens, so it follows later changes.
		/// </summary>
		private void Sottocommesse_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
		}

		/// <summary>
		/// Keeps Sottocommessa in step with Commessa. A blank Commessa, or one with no default,
		/// clears it. Otherwise the job's default replaces any earlier choice.
		/// </summary>
		private void OnDataChanged_Commessa()
		{
			if (!String.IsNullOrWhiteSpace(Entity.Commessa))
			{
				Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
				if (!String.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
				{
					Entity.Sottocommessa = commessa.SottoCommessaDefault;
				}
				else
				{
					Entity.Sottocommessa = String.Empty;
				}
			}
			else
			{
				Entity.Sottocommessa = String.Empty;
			}
		}
	}
}
