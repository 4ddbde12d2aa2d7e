/*
 * Prepares a stored operational document for editing or browsing. ImpostaDocumentoInModifica runs
 * the base setup and reads company parameters. It then reloads onto the entity the lookup data
 * that its saved codes point to, such as exchange rate, properties, VAT section, warehouse causals
 * and linked journal-entry and stock-movement ids. Browse mode only refreshes the counterparty;
 * edit mode also loads VAT summary, payment terms, due dates, Intrastat, analytics, authorizations
 * and numbering. IdPrimaNota and IdMovimentoMagazzino are set early because the analytic steps and
 * the helpers below read them to pick which linked document to check.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Intrastat;
using Pellarex.Magazzino;
using Pellarex.Scadenziario;
using Pellarex.Tabelle;
using Pellarex.Vendite;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
	public partial class DocumentoOperativoEngine : DocumentoCommonEngine
	{
		protected override void ImpostaDocumentoInModifica(bool onlyBrowsing)
		{
			// Base setup runs first; company parameters are read right after it, so every later
			// lookup sees the current settings.
			base.ImpostaDocumentoInModifica(onlyBrowsing);

			LeggiParametriAzienda();

			// The saved status flags become the default options, so saving again keeps the
			// document registered, posted to stock or numbered as it already was.
			Entity.OpzioniDocumento.RegistraDocumento = Entity.Registrato;
			Entity.OpzioniDocumento.RegistraMagazzino = Entity.Magazzino;
			Entity.OpzioniDocumento.NumeraDocumento = Entity.Emesso;

			// The rate date is DataDocumento only when the setting asks for it and the document
			// date is not a null date. Otherwise it is DataRegistrazione: with the setting off, a
			// document dated 10 March and registered 12 March takes the 12 March rate.
			var cambio = AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, Entity.Impostazioni.DataCambioDaDataDocumento && !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione, Entity.Fixing);
			Entity.SetCambio(cambio, false);

			ProprietaDocumentoOperativo proprieta;
			// Sales cycle and customer orders read sales properties. Every other family reads
			// purchase properties.
			if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.OrdineCliente)
			{
				proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, Entity.CodiceProprieta);
			}
			else
			{
				proprieta = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, Entity.CodiceProprieta);
			}
			Entity.SetProprieta(proprieta, false);

			// The VAT section is loaded only for the sales cycle with a non-blank code. It is
			// looked up by register type and the registration year, cast to short.
			if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && !string.IsNullOrWhiteSpace(Entity.SezionaleIva))
			{
				var sezionaleIva = AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.TipoRegistro, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
				Entity.SetSezionaleIva(sezionaleIva);
			}

			// The linked journal-entry and stock-movement ids are read only when the document
			// generates them. Otherwise they keep their current value, which later decides the
			// analytic lookups.
			if (Entity.GeneraPrimaNota)
			{
				ContabilitaDataLayer dataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
				Entity.IdPrimaNota = dataLayer.GetIdPrimaNota(Entity.TipoDocumento, Entity.IdDocumento);
			}
			if (Entity.GeneraMagazzino)
			{
				MagazzinoDataLayer dataLayer = CreateDataLayer<MagazzinoDataLayer>("MagazzinoDataLayer");
				Entity.IdMovimentoMagazzino = dataLayer.GetIdMovMag(Entity.TipoDocumento, Entity.IdDocumento);
			}

			if (!string.IsNullOrWhiteSpace(Entity.CausaleMagazzino))
			{
				CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino);
				Entity.SetCausaleMagazzinoTesta(causale, false);
			}
			if (!string.IsNullOrWhiteSpace(Entity.CausaleMagazzino2))
			{
				CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino2);
				Entity.SetCausaleMagazzino2Testa(causale, false);
			}

			// Browsing fetches the operational registry only to refresh counterparty settings.
			// Quotes (Preventivo) skip the counterparty in both branches.
			if (onlyBrowsing)
			{
				if (Entity.TipoDocumento != TipologiaDocumento.Preventivo)
				{
					mAnagrafica = AlbeTorCommon.GetAnagraficaOperativa(base.AlbeTor, Entity.TipologiaControparte, Entity.IdAnagrafica);
					Entity.Impostazioni.SetControparte(Entity, mAnagrafica.AddebitaIvaSuOmaggi, mAnagrafica.PosizioneNote, mAnagrafica.AliquotaIva, mAnagrafica.Categoria, mAnagrafica.TipoNazione);
				}
			}
			else
			{
				if (Entity.TipoDocumento != TipologiaDocumento.Preventivo)
				{
					GetControparte();
					// The raw-material hook runs between fetching the counterparty and applying it
					// to the entity.
					LeggiImpostazioniMateriePrime();

					Entity.SetControparte(mControparteResult, false);
				}

				CastellettoIva castellettoIva = AlbeTorOperativo.GetCastellettoIva(AlbeTor, Entity);
				Entity.SetCastellettoIvaInModifica(castellettoIva);

				CondizionePagamento pagamento = AlbeTorCommon.GetCondizionePagamento(AlbeTor, Entity.CondizionePagamento);
				Entity.Impostazioni.SetDefaultPagamento(Entity, pagamento);

				// Due dates, Intrastat and tax-relief data are keyed by
				// TipoDocumentoEntitaCollegate/IdDocumentoEntitaCollegate rather than by the
				// document's own type and id.
				if (Entity.GeneraScadenze)
				{
					ScadenzeDataLayer dataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
					Scadenze scadenze = dataLayer.Read(Entity.TipoDocumentoEntitaCollegate, Entity.IdDocumentoEntitaCollegate);
					Entity.SetScadenze(scadenze);
				}
				if (Entity.GeneraIntrastat)
				{
					IntrastatDataLayer dataLayer = CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
					TestaIntrastat testaIntrastat = dataLayer.Read(Entity.TipoDocumentoEntitaCollegate, Entity.IdDocumentoEntitaCollegate);
					Entity.SetIntrastat(testaIntrastat);
				}
				if (Entity.FiscalitaAgevolata)
				{
					DatiFiscalitaAgevolataDataLayer dataLayer = CreateDataLayer<DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");
					Entity.SetFiscalitaAgevolata(dataLayer.Read(Entity.TipoDocumentoEntitaCollegate, Entity.IdDocumentoEntitaCollegate));
				}

				// Analytics load only with the cost-centre module licensed. With DettagliCdc set,
				// a detailed movement is read only when its link is non-zero; otherwise
				// per-document movements and expense movements are read.
				if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
				{
					var dalCdC = GetMovimentiAnaliticiCdcDAL();

					if (Entity.DettagliCdc)
					{
						if (Entity.LinkMovimentoANACdcDettagli != default)
						{
							Entity.SetMovimentoAnaliticoCdcDettagli(GetMovimentoAnaliticoCdcDettagliDAL().Read_Documento(Entity.LinkMovimentoANACdcDettagli, Entity.TipoFamiglia));
							// Passing false means a stock-movement id is never chosen as the
							// cost-centre reference document.
							Entity.MovimentiCDCGenerati = mMovimentoAnaliticoCdcDettagliDAL.CheckMovimentiGenerati(GetIdDocumentoAnaliticoCollegato(Entity, false), Entity.TipoDocumentoEntitaCollegate, TipoMovimentazioneAnalitica.CDC);
						}
					}
					else
					{
						Entity.SetMovimentiAnaliticiCDC(dalCdC.Read_Documento(Entity.IdDocumento, Entity.TipoFamiglia, false));
						// With no journal entry, expense references are found by document id and
						// type; otherwise by journal-entry id alone.
						if (Entity.IdPrimaNota == 0)
						{
							Entity.RiferimentoLinkMovSpeseCdcEntity = dalCdC.Read_RiferimentiLinkMovSpeseCdc(Entity.IdDocumento, Entity.TipoDocumento);
						}
						else
						{
							Entity.RiferimentoLinkMovSpeseCdcEntity = dalCdC.Read_RiferimentiLinkMovSpeseCdc(Entity.IdPrimaNota);
						}
						Entity.SetMovimentiAnaliticiCDCSpese(dalCdC.Read_Spese_Documento(Entity.IdDocumento, Entity.TipoFamiglia, Entity.TipoDocumento, Entity.RiferimentoLinkMovSpeseCdcEntity, false));
						Entity.MovimentiCDCGenerati = dalCdC.CheckMovimentiGenerati(GetIdDocumentoAnaliticoCollegato(Entity, false), Entity.TipoDocumentoEntitaCollegate, TipoMovimentazioneAnalitica.CDC);
					}

					// Job movements are read only when linked. They use the commesse variant and
					// GetTipoDocumentoAnaliticoCollegato, so id and type both switch to the stock
					// movement when one exists.
					if (Entity.LinkMovimentoANACommesse != default)
					{
						Entity.SetMovimentoAnaliticoCom(GetMovimentiAnaliticiComDAL().Read_Documento(Entity.LinkMovimentoANACommesse, Entity.TipoFamiglia));
						Entity.MovimentiComGenerati = mMovimentiAnaliticiComDAL.CheckMovimentiGenerati(GetIdDocumentoAnaliticoCollegato(Entity, true), GetTipoDocumentoAnaliticoCollegato(Entity), TipoMovimentazioneAnalitica.Commessa);

						if (Entity.TipologiaControparte == TipoAnagraficaOperativa.Cliente)
						{
							// The cast assumes mControparteResult holds a ClienteResult whenever
							// the counterparty type is Cliente.
							Entity.LineaBusinessDaCliente = ((ClienteResult)mControparteResult).LineaBusiness;
						}
						else if (Entity.TipologiaControparte == TipoAnagraficaOperativa.Commessa)
						{
							Entity.LineaBusinessDaCommessa = AlbeTorAnalitica.GetCommessa(base.AlbeTor, Entity.Commessa).UnitaBusinessDaCliente;
						}
					}
				}

				if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
				{
					Entity.OperatoreDaLogin = ImpostaOperatoredaLogin();


					ClasseAutorizzazione classeAutorizzazione = AlbeTorTabelle.GetClasseAutorizzazione(base.AlbeTor, Entity.ProprietaEDI.ClasseAutorizzazione);
					Entity.SetClasseAutorizzazione(classeAutorizzazione);

					Entity.SetTotaliperAutorizzazione();
				}

				// The same flag is passed twice, so a number already assigned is kept in both
				// respects.
				Entity.SetNumerazioneDocumento(GetNumerazioneDocumento(), Entity.NumerazioneGiaAssegnata, Entity.NumerazioneGiaAssegnata);
				// True as soon as any opening due date has a non-zero IdDistinta.
				Entity.EsistonoScadenzeInDistinta = Entity.ScadenzeApertura.Where(a => a.IdDistinta != 0).Count() != 0;

				// The carrier category is set only for a positive carrier code whose registry
				// record is valid. Otherwise IdCategoriaVettore is left as it was.
				if (Entity.CodaDocumento.Vettore1 > 0)
				{
					var vettore = AlbeTorCommon.GetAnagraficaVettore(AlbeTor, Entity.CodaDocumento.Vettore1);
					if (vettore.IsValid)
					{
						Entity.IdCategoriaVettore = vettore.IdCategoriaVettore;
					}
				}
			}

			// Authorization rows are reloaded in browse mode too, unlike the rest of the
			// authorization setup above.
			if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
			{
				SetLineaAutorizzativa();
			}

			// Only the sales cycle uses the active-cycle paste schema; all other families use the
			// passive one.
			Entity.SchemaImportazioneCopiaIncolla = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "CicloAttCopiaInc" : "CicloPasCopiaInc");

			Entity.CheckAbilitazioneQuantitaNonFatturata();

			if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico))
			{
				ParametriBDGEconomico parametroBDG = AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);
				Entity.DisabilitaControlloBDGEconomico = parametroBDG.DisabilitaControlliAlSalvataggio;
			}
		}

		/// <summary>
		/// Replaces RigheAutorizzazione with the rows stored for this document id. It reads the
		/// sales-cycle table for CicloAttivo and the purchase table for every other family.
		/// </summary>
		protected virtual void SetLineaAutorizzativa()
		{
			Entity.RigheAutorizzazione.Clear();

			var datadb = DataDBFactory.DBCreate();
			var builder = new StringBuilder();
			var dataParameters = new DataParameters();
			builder.Clear();
			// OraAutorizzazione is seconds since midnight: 14:05:30 gives 30 + 5*60 + 14*3600 =
			// 50730.
			builder.Append("SELECT IdDoc, IdRiga, NrRiga, UtenteAutorizzazione, StatoAutorizzazione, DataAutorizzazione, OraAutorizzazione = DATEPART(SECOND, DataAutorizzazione) + DATEPART(MINUTE, DataAutorizzazione) * 60 + DATEPART(HOUR, DataAutorizzazione) * 3600, NotaAutorizzazione, AutorizzatoDaResponsabile, FirmaSignBook, TipoFirmatarioSignBook ");

			if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
			{
				builder.Append("FROM ATTDocAutorizzazioni ");
			}
			else
			{
				builder.Append("FROM PASDocAutorizzazioni ");
			}

			builder.Append("WHERE IdDoc = @IdDoc ");
			dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));

			Entity.RigheAutorizzazione = datadb.ExecuteRead<ObservableList<RigaAutorizzazione>>(builder.ToString(), dataParameters);
		}

		/// <summary>
		/// Returns true only when the journal entry has a row that is not intra, not reverse charge
		/// and not self-invoiced, and whose IdLink is non-zero. No matching row gives false, and
		/// only the first row is read.
		/// </summary>
		protected bool CheckIsDococumentoSplitpayment()
		{
			var datadb = DataDBFactory.DBCreate();
			var builder = new StringBuilder();
			var data = new DataTable();

			builder.Clear();
			builder.Append("SELECT IdLink  ");
			builder.Append("FROM COGPrimeNoteTeste ");
			builder.Append("WHERE IdPrimanota = @idPrimaNota AND Intra = 0 AND ReverseCharge = 0 AND GeneraAutofattura = 0 ");
			datadb.ExecuteRead(data, builder.ToString(), new DataParameter("idPrimaNota", DataType.Int, Entity.IdPrimaNota));

			return data.Rows.Count > 0 && data.Rows[0].GetField<int>("IdLink") != default(int);
		}

		/// <summary>
		/// When the document generates stock and has a positive movement id, the type becomes
		/// MovimentoDiMagazzino. This mirrors the commesse branch of
		/// GetIdDocumentoAnaliticoCollegato, so id and type refer to the same document.
		/// </summary>
		TipologiaDocumento GetTipoDocumentoAnaliticoCollegato(DocumentoOperativoEntity entity)
		{
			if (Entity.GeneraMagazzino && Entity.IdMovimentoMagazzino > 0)
			{
				return TipologiaDocumento.MovimentoDiMagazzino;
			}
			else
			{
				return Entity.TipoDocumentoEntitaCollegate;
			}
		}

		/// <summary>
		/// A registered invoice of the five listed kinds resolves to IdPrimaNota, even for
		/// commesse. For anything else, commesse with stock generated and, say,
		/// IdMovimentoMagazzino 57 gives 57. All remaining cases give IdDocumento.
		/// </summary>
		int GetIdDocumentoAnaliticoCollegato(DocumentoOperativoEntity entity, bool commesse)
		{
			if (Entity.Registrato)
			{
				if (Entity.TipoDocumento == TipologiaDocumento.FatturaImmediata
					|| Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita
					|| Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria
					|| Entity.TipoDocumento == TipologiaDocumento.FatturaAcquistoConRegistrazione
					|| Entity.TipoDocumento == TipologiaDocumento.FatturaAcquistoNonRegistrazione)
				{
					return Entity.IdPrimaNota;
				}
				else if (commesse && Entity.GeneraMagazzino && Entity.IdMovimentoMagazzino > 0)
				{
					return Entity.IdMovimentoMagazzino;
				}
				else
				{
					return Entity.IdDocumento;
				}
			}
			else
			{
				if (commesse && Entity.GeneraMagazzino && Entity.IdMovimentoMagazzino > 0)
				{
					return Entity.IdMovimentoMagazzino;
				}
				else
				{
					return Entity.IdDocumento;
				}
			}
		}

		/// <summary>
		/// Empty hook, called only in edit mode for non-quote documents, before the counterparty is
		/// applied.
		/// </summary>
		protected virtual void LeggiImpostazioniMateriePrime()
		{
		}

		/// <summary>
		/// Copies stock and accounting parameters into the settings and the two accounting flags
		/// onto the entity. It then sets the CRM operator flag and reads the analytic,
		/// bill-of-materials and discount parameters.
		/// </summary>
		protected virtual void LeggiParametriAzienda()
		{
			ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
			Entity.Impostazioni.SetParametriMagazzino(parametriMagazzino);
			ParametriAziendaContabili parametriContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
			Entity.Impostazioni.SetParametriContabili(parametriContabili);

			Entity.QuadraImpostaInValuta = parametriContabili.QuadraImpostaInValuta;
			Entity.ConsideraProvvisorie = parametriContabili.ConsideraProvvisorie;

			if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
			{
				ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(AlbeTor);
				Entity.Impostazioni.SetParametriCRM(parametriCRM);

				// With activity filters off, every user manages activities. With them on, only a
				// user whose operator record has a non-zero ScheduleID does. Without the CRM
				// licence the flag is left untouched.
				if (parametriCRM.GestioneFiltriAttivita)
				{
					OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, true);
					if (operatore.ScheduleID != default(int))
					{
						Entity.Impostazioni.GestioneAttivitaOperatore = true;
					}
					else
					{
						Entity.Impostazioni.GestioneAttivitaOperatore = false;
					}
				}
				else
				{
					Entity.Impostazioni.GestioneAttivitaOperatore = true;
				}
			}

			LeggiParametriAzienda_Analitica();

			LeggiParametriAzienda_DistintaBase();

			// Company parameters feed both the value-discount settings and
			// GestioneAttivitaSeparate.
			ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			Entity.Impostazioni.SetParametriScontoAValore(parametriAzienda);

			Entity.GestioneAttivitaSeparate = parametriAzienda.AttivitaSeparate;
		}
	}
}
