/*
 * Builds the selection header, the report formulas and the data fill for a report whose rows the
 * COGScadenzeContiContabili stored procedure writes into _RPTTMPEstratto. Read calls the base,
 * then sets defaults on the entity and loads the payment-type list. GetLocations later turns that
 * list and the document-type choice into procedure parameters. GetHeaderSelection and GetFormulas
 * express the same entity choices as header text and formulas. Read must run first, because the
 * other methods read what it stored.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Scadenziari
{
	public class ScadenzarioContiContabiliEngine : InvioMailBaseReportEngine
	{
		protected ScadenzarioContiContabiliEngine(String itemName)
			: base(itemName)
		{
		}

		/// <summary>
		/// The shared mEntity is cast with as, so this yields null rather than throwing when
		/// mEntity holds another type, and every method below dereferences it.
		/// </summary>
		protected ScadenzarioContiContabiliEntity Entity
		{
			get { return mEntity as ScadenzarioContiContabiliEntity; }
		}

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			// The default end date comes from the application date in the user context, not from
			// the system clock.
			Entity.RateAperteFinoAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
			Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);

			// When the company parameter ConsideraProvvisorie is set, the default document filter
			// is Tutte; otherwise it is only Definitiva.
			if (AlbeTorCommon.GetParametriAzienda(AlbeTor).ConsideraProvvisorie)
			{
				Entity.TipoPrimeNote = TipoPrimaNota.Tutte;
			}
			else
			{
				Entity.TipoPrimeNote = TipoPrimaNota.Definitiva;
			}//if

			// The payment types are loaded before returning so that GetLocations finds
			// TipologiePagamentoElenco filled.
			PreparaListeTipologiePagamento();

			return Entity;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> list = base.GetHeaderSelection();

			if (!String.IsNullOrEmpty(Entity.ContoContabile))
			{
				list.Add(new TextItem("Conto Contabile {0}", -1, Entity.ContoContabile));
			}//if

			FormatInfo format = CurrentUserContext.Data(UserContext.Current);

			// Open-only mode prints just the end date. The all-instalments mode prints a range
			// only when both RateAperteDal and RateAperteFinoAl are set, so a single date prints
			// nothing.
			if (Entity.TipologiaScadenze == TipoScadenze.SoloAperte)
			{
				list.Add(new TextItem("Solo Scadenze Aperte", -1));

				if (!DBHelper.IsNullDate(Entity.RateAperteFinoAl))
				{
					list.Add(new TextItem("Situazione Al {0}", -1, Entity.RateAperteFinoAl.ToString(format)));
				}//if

			}
			else
			{
				list.Add(new TextItem("Tutte le Scadenze", -1));

				if (!DBHelper.IsNullDate(Entity.RateAperteDal) && !DBHelper.IsNullDate(Entity.RateAperteFinoAl))
				{
					list.Add(new TextItem("Dal {0} Al {1}", -1, Entity.RateAperteDal.ToString(format), Entity.RateAperteFinoAl.ToString(format)));
				}//if
			}

			if (!String.IsNullOrWhiteSpace(Entity.Partita))
			{
				list.Add(new TextItem("Partita {0}", -1, Entity.Partita));
			}

			//tipo analisi
			if (Entity.TipoAnalisi == TipoAnalisiSituazione.Partite)
			{
				list.Add(new TextItem("Elaborazione per Partita", -1));
			}
			else
			{
				list.Add(new TextItem("Elaborazione per Rata", -1));
			}

			//Tipologia Documenti
			switch (Entity.TipoPrimeNote)
			{
				// A TipoPrimeNote value outside these three cases adds no header line.
				case TipoPrimaNota.Tutte:
					list.Add(new TextItem("Tutti i documenti", -1));
					break;
				case TipoPrimaNota.Definitiva:
					list.Add(new TextItem("Doc Definitivi", -1));
					break;
				case TipoPrimaNota.Provvisoria:
					list.Add(new TextItem("Doc Provvisori", -1));
					break;
			}//switch

			return list;
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			List<Location> list = base.GetLocations(parameters);

			// These parameters go into the caller's collection, which the fill lambda below
			// captures.
			String listaId = UtilityContabilita.GeneraStringListaTipologiePagamento(Entity.TipologiePagamentoElenco);
			parameters.Add(new DataParameter("ListaTipologiePagamento", DataType.String, listaId));
			// Tutte turns on both flags. With the module licensed, Tutte gives Definitive true and
			// Provvisorie true, Definitiva gives true and false, and Provvisoria gives false and
			// true.
			parameters.Add(new DataParameter("Definitive", DataType.Boolean, (Entity.TipoPrimeNote == TipoPrimaNota.Definitiva) || (Entity.TipoPrimeNote == TipoPrimaNota.Tutte)));

			//LICENZE : questo parametro c'è anche a false se non ce l'ho nelle licenze
			if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
			{
				parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, (Entity.TipoPrimeNote == TipoPrimaNota.Provvisoria) || (Entity.TipoPrimeNote == TipoPrimaNota.Tutte)));
			}
			else
			{
				parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
			}//if

			list.Add(new Location()
			{
				ReportTable = "_RPTTMPEstratto",
				FillReportTable = () =>
				{
					// This runs only when FillReportTable is invoked, and it uses the parameters
					// object as it is at that moment.
					DataDB db = DataDBFactory.DBCreate();
					db.ExecuteStoredProc("COGScadenzeContiContabili", parameters);
				}
			});

			return list;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters param = base.GetFormulas();

			// SoloAperte is true only for TipoScadenze.SoloAperte; any other value counts as all
			// instalments.
			param.Add(new DataParameter("SoloAperte", DataType.Boolean, (Entity.TipologiaScadenze == TipoScadenze.SoloAperte)));
			param.Add(new DataParameter("NoSaldoProgressivo", DataType.Boolean, Entity.NoSaldoProgressivo));
			param.Add(new DataParameter("Sintetica", DataType.Boolean, (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)));

			return param;
		}

		private void PreparaListeTipologiePagamento()
		{
			DataDB db = DataDBFactory.DBCreate();

			// There is no WHERE clause, so every payment-type row is read, with only its id and
			// description.
			List<RigaTipologiaPagamento> lista = db.ExecuteRead<List<RigaTipologiaPagamento>>(String.Format("SELECT IdTipologiaPagamento, Descrizione FROM STDTipologiePagamento"));
			Entity.TipologiePagamentoElenco = new ObservableList<RigaTipologiaPagamento>(lista);
		}
	}
}
