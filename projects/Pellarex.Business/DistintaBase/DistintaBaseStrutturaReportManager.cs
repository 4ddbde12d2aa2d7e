/*
 * Drives the parameter form of a bill-of-materials structure report. It chooses the lookup views
 * for the from-code, to-code and revision pickers, narrows their browse lists, and locks or
 * unlocks fields as the user edits. OnInit must run first: it creates the command whose AlbeTor
 * the revision lookup uses, and it attaches the three browser filters. OnDataLoaded adapts the
 * views to the entity's TipoDistinta and sets the starting read-only states, and OnDataChanged
 * reacts to single property edits. GestisciAbilitazioneRevisione is shared by load and edit, so
 * turning revision mode on always clears and locks the to-code.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.DistintaBase
{
	public class DistintaBaseStrutturaReportManager : UIManagerBase
	{
		protected ReportCommand mServerCommand;

		public DistintaBaseStrutturaReportEntity Entity
		{
			// The direct cast throws InvalidCastException if the base entity is of another type,
			// so this manager works only with a DistintaBaseStrutturaReportEntity.
			get { return (DistintaBaseStrutturaReportEntity)mEntity; }
		}

		public CodeControlDescriptor DistintaBaseDa { get; protected set; }
		public CodeControlDescriptor DistintaBaseA { get; protected set; }
		public ControlDescriptor ConsideraRevisioni { get; protected set; }
		public CodeControlDescriptor IdRevisione { get; protected set; }
		public DateControlDescriptor DataElaborazione { get; protected set; }
		public ControlDescriptor StopEsplosione { get; protected set; }
		public ControlDescriptor ConsideraLivelli { get; protected set; }
		public NumericControlDescriptor LivelloDiEsplosione { get; protected set; }

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();

			// These defaults match the PF_SL_MP_PK case. The revision picker's view is set only
			// here and in that case, so it stays RevisioneDistintaBase for every bill type.
			DistintaBaseDa.ViewName = "AnagraficaSemilavorati4";
			DistintaBaseA.ViewName = "AnagraficaSemilavorati4";
			IdRevisione.ViewName = "RevisioneDistintaBase";
			IdRevisione.BrowserFilter = IdRevisione_BrowserFilter;
			DistintaBaseDa.BrowserFilter = DistintaBaseDa_BrowserFilter;
			DistintaBaseA.BrowserFilter = DistintaBaseA_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Kit and plain DistintaBase types switch both code pickers to their own master views.
			// Any value the switch does not name keeps the views set in OnInit.
			switch (Entity.TipoDistinta)
			{
				case TipoDistintaBase.PF_SL_MP_PK:
					DistintaBaseDa.ViewName = "AnagraficaSemilavorati4";
					DistintaBaseA.ViewName = "AnagraficaSemilavorati4";
					IdRevisione.ViewName = "RevisioneDistintaBase";
					break;

				case TipoDistintaBase.DistintaBaseKit:
					DistintaBaseDa.ViewName = "AnagraficaKit";
					DistintaBaseA.ViewName = "AnagraficaKit";
					break;

				case TipoDistintaBase.DistintaBase:
					DistintaBaseDa.ViewName = "AnagraficaBundle";
					DistintaBaseA.ViewName = "AnagraficaBundle";
					break;
			}

			// GestioneRevisioni first decides whether revision mode can be edited at all.
			// GestisciAbilitazioneRevisione then applies the loaded ConsideraRevisioni, which may
			// empty DistintaBaseA or zero IdRevisione in the freshly loaded data.
			ConsideraRevisioni.IsReadOnly = !Entity.GestioneRevisioni;
			IdRevisione.IsReadOnly = !Entity.GestioneRevisioni;
			GestisciAbilitazioneRevisione();
		
			// Whatever the lines above set, these five fields start locked after every load. A
			// DistintaBaseDa or ConsideraRevisioni edit reopens IdRevisione, a
			// ConsideraDateValidita edit reopens DataElaborazione, and a ConsideraLivelli edit
			// reopens LivelloDiEsplosione.
			IdRevisione.IsReadOnly = true;
			DataElaborazione.IsReadOnly = true;
			StopEsplosione.IsReadOnly = true;
			ConsideraLivelli.IsReadOnly = true;
			LivelloDiEsplosione.IsReadOnly = true;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "DistintaBaseDa":
					{
						// Example: with revisions on and code X chosen, the revision field opens
						// and is zeroed, so no revision of an earlier code survives. It then takes
						// the revision returned for X, or stays 0 if that lookup is not valid. A
						// blank code, or revisions off, locks the field and zeroes it.
						if (Entity.ConsideraRevisioni && !string.IsNullOrWhiteSpace(Entity.DistintaBaseDa))
						{
							IdRevisione.IsReadOnly = false;
							Entity.IdRevisione = 0;
							var item = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.DistintaBaseDa);
							if (item.IsValid)
							{
								Entity.IdRevisione = item.IdRevisione;
							}
						}
						else
						{
							IdRevisione.IsReadOnly = true;
							Entity.IdRevisione = 0;
						}
					}
					break;
				case "ConsideraRevisioni":
					GestisciAbilitazioneRevisione();
					break;
				case "ConsideraLivelli":
					LivelloDiEsplosione.IsReadOnly = !Entity.ConsideraLivelli;
					break;
				case "ConsideraDateValidita":
					DataElaborazione.IsReadOnly = !Entity.ConsideraDateValidita;
					break;
			}
		}

		/// <summary>
		/// Filters apply only for PF_SL_MP_PK. The forced pattern joins the three named parameters
		/// so the browse lists items of the current type, or neutral items whose BaseVariante is
		/// false. For other types no filter is added, and the view alone decides the list.
		/// </summary>
		private void DistintaBaseDa_BrowserFilter(BrowserFilterArg arg)
		{
			switch (Entity.TipoDistinta)
			{
				case TipoDistintaBase.PF_SL_MP_PK:
					{
						arg.Filters.ForceWherePattern = "(TipoDistintaBase OR (TipoDistintaBaseNeutra AND BaseVariante))";
						arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistintaENeutre", DataType.Int, Operator.Equal, (int)Entity.TipoDistinta));
						arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistintaENeutre", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBaseNeutra));
						arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "PRDSemilavoratiDistintaENeutre", DataType.Boolean, Operator.Equal, false));
						break;
					}
			}
		}

		/// <summary>
		/// Uses the same rule as the from-code picker, so both ends of the range browse the same
		/// set of items.
		/// </summary>
		private void DistintaBaseA_BrowserFilter(BrowserFilterArg arg)
		{
			switch (Entity.TipoDistinta)
			{
				case TipoDistintaBase.PF_SL_MP_PK:
					{
						arg.Filters.ForceWherePattern = "(TipoDistintaBase OR (TipoDistintaBaseNeutra AND BaseVariante))";
						arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistintaENeutre", DataType.Int, Operator.Equal, (int)Entity.TipoDistinta));
						arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistintaENeutre", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBaseNeutra));
						arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "PRDSemilavoratiDistintaENeutre", DataType.Boolean, Operator.Equal, false));
						break;
					}
			}
		}

		/// <summary>
		/// For PF_SL_MP_PK, limits the revision browse to revisions of the code currently in
		/// DistintaBaseDa. If that code is empty, the filter compares against that empty value.
		/// </summary>
		private void IdRevisione_BrowserFilter(BrowserFilterArg arg)
		{
			switch (Entity.TipoDistinta)
			{
				case TipoDistintaBase.PF_SL_MP_PK:
					{
						arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.DistintaBaseDa));
						break;
					}
			}
		}

		/// <summary>
		/// Revisions on means one code only: the to-code is locked and emptied, and the revision
		/// field opens. Revisions off reopens the to-code and zeroes the revision. No revision is
		/// fetched here; that happens only on a DistintaBaseDa change.
		/// </summary>
		private void GestisciAbilitazioneRevisione()
		{
			if (Entity.ConsideraRevisioni)
			{
				DistintaBaseA.IsReadOnly = true;
				Entity.DistintaBaseA = string.Empty;
				IdRevisione.IsReadOnly = false;
			}
			else
			{
				DistintaBaseA.IsReadOnly = false;				
				IdRevisione.IsReadOnly = true;
				Entity.IdRevisione = 0;
			}
		}
	}
}
