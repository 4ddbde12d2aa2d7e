/*
 * Enforces the editing and deletion rules for the rows of the quote held in Entity, through
 * handlers for before-delete, after-delete and before-data-edit events. A handler vetoes an action
 * by setting CancelMessage on the event argument. The checks run one after another and each
 * assignment replaces the one before, so the message the user sees comes from the last rule that
 * matched. The edit handlers share one pattern: state checks on the quote header, then resolving
 * the row's spending chapter (SAL), then per-property locks driven by the chapter's markup or by
 * GestioneDettagliataRicavi. The two after-delete handlers remove the revenue row linked to a
 * deleted labour row.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.ProduzioneAvanzata;
using Pellarex.Produzione;
using Pellarex.Analitica;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Pellarex.Analitica
{
	public partial class PreventiviPerCommessaManager:PreventivazioneManagerBase
	{
		
		#region Override methods


		/// <summary>
		/// Decides whether a spending-chapter row may be deleted. On a Definitivo or Confermato
		/// quote, a row that is closed or already ordered is blocked only when another document
		/// links to it, and any other saved row is blocked. In every other state the user is asked
		/// to confirm first.
		/// </summary>
		private void RigheSAL_BeforeDelete(BeforeDeleteArg arg)
		{
			RigaPreventivoSAL riga = arg.CurrentItem as RigaPreventivoSAL;
			// Only these two states protect the chapter; any other state goes to the confirmation
			// prompt in the else branch.
			if(Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
			{
				// Sums ImportoOrdinato over the billing-plan lines that match both this quote and
				// this row. For example, lines of 0 and 150 give 150, which is above 0, so the row
				// counts as ordered. No matching lines sum to 0.
				if(riga.RigaChiusa || Entity.DettaglioPianoFatturazione.Where(a => a.IdPreventivo == Entity.IdPreventivo && a.IdRiga == riga.IdRiga).Sum(a => a.ImportoOrdinato) > 0)
				{
					// Asks the operational layer whether another document row references this
					// quote row, passing the offer family and the quote type so the lookup targets
					// this row.
					CancellaRigaDocumentoCheck riferimenti = AlbeTorOperativo.GetCancellaRigaDocumentoCheck(mServerCommand.AlbeTor, TipoFamigliaDocumento.Offerta, TipologiaDocumento.Preventivo, Entity.IdPreventivo, riga.IdRiga);

					// When no link is found, CancelMessage stays unset, so a closed or ordered row
					// with no link can still be deleted.
					if(riferimenti.IsValid)
					{
						// The placeholders take, in order, this row's number, the linked row's
						// number, the linked document's description and the linked document's
						// number.
						arg.CancelMessage = new TextItem(@"Impossibile cancellare, la riga {0} è collegata alla riga numero {1} del  {2} numero {3}",-1,riga.NrRiga.ToString(),riferimenti.NumeroRigaLink.ToString(),riferimenti.DescrizioneDocumentoLink,riferimenti.NumeroDocumentoLink);
					}
				}
				else if(riga != null)
				{
					// A row still in Added state has not been saved, so it can be removed even on
					// a confirmed quote; saved rows are blocked.
					if(riga.State != EntityState.Added)
					{
						arg.CancelMessage = new TextItem("Impossibile cancellare, il Preventivo è in stato Definitivo/Confermato.",-1);
					}
				}
				else
				{
					arg.CancelMessage = new TextItem("Impossibile cancellare, il Preventivo è in stato Definitivo/Confermato.",-1);
				}
			}
			else
			{
				// This is a blocking Yes/No prompt. Answering No cancels the delete, while Yes
				// leaves CancelMessage unset and lets the deletion go ahead.
				if(ClientCommand.ShowUserMessage(new TextItem("Proseguendo nell'azione verranno cancellate le righe di dettaglio dei movimenti legati al Capitolo di Spesa.\nSi desidera continuare?",-1), UserMessageButton.YesNo) ==	UserMessageResult.No)
				{
					arg.CancelMessage = new TextItem("Operazione interrotta dall'utente.",-1);
				}

			}
		}

		/// <summary>
		/// After a labour cost row is deleted, finds the revenue row whose IdRigaManodoperaLink
		/// equals the deleted row's IdRiga and removes it, so the revenue list keeps no row that
		/// points to a missing cost row. When nothing matches, the list is left unchanged.
		/// </summary>
		protected override void RigheMovimentoAnaliticoManodopera_AfterDelete(AfterDeleteArg arg)
		{
			RigaMovimentoAnaliticoPreventivo rigaMovimentoAnaliticoPreventivo = arg.CurrentItem as RigaMovimentoAnaliticoPreventivo;
			// FirstOrDefault takes only the first match, so at most one revenue row is removed for
			// each deleted cost row.
			RigaMovimentoAnaliticoPreventivoManodoperaRicavo riga = Entity.RighePreventivoManodoperaRic.Where(p => p.IdRigaManodoperaLink == rigaMovimentoAnaliticoPreventivo.IdRiga).FirstOrDefault();
			if(riga != null)
			{
				Entity.RighePreventivoManodoperaRic.Remove(riga);
			}
		}

		/// <summary>
		/// Mirrors the internal labour handler for external labour: it removes at most one revenue
		/// row from RighePreventivoManodEsternaRic, the first whose link equals the deleted row's
		/// IdRiga.
		/// </summary>
		protected override void RigheMovimentoAnaliticoManodoperaEsterna_AfterDelete(AfterDeleteArg arg)
		{
			RigaMovimentoAnaliticoPreventivo rigaMovimentoAnaliticoPreventivo = arg.CurrentItem as RigaMovimentoAnaliticoPreventivo;
			RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo riga = Entity.RighePreventivoManodEsternaRic.Where(p => p.IdRigaManodoperaLink == rigaMovimentoAnaliticoPreventivo.IdRiga).FirstOrDefault();
			if(riga != null)
			{
				Entity.RighePreventivoManodEsternaRic.Remove(riga);
			}
		}


		/// <summary>
		/// Checks an edit to a cost movement row before it is applied; args.Property names the
		/// field being edited. The checks do not exclude each other, so several can match, and the
		/// last one to write CancelMessage decides the message shown.
		/// </summary>
		private void RigheMovimentoAnalitico_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaMovimentoAnaliticoPreventivo riga = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;

			//Controlla che chi ha il preventivo Definitivo/Confermato non possa modificare la riga(può solo aggiungerne)
			if(Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
			{
				// On a Definitivo or Confermato quote, adjustment rows and rows with no chapter
				// yet (IdSAL 0) stay editable, while every other row is locked.
				if(!riga.RigaRettifica && riga.IdSAL != 0)
				{
					args.CancelMessage = new TextItem("Impossibile modificare, il Preventivo è in stato Definitivo/Confermato.",-1);
				}
			}

			// A confirmed quote that generates analytic entries needs a Commessa on its header
			// before any row can be edited.
			if(string.IsNullOrWhiteSpace(Entity.Commessa) && Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && Entity.GeneraAnalitica)
			{
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire una Commessa sulla testa del Preventivo",-1);
			}

			// With no chapters a row has nothing to belong to. This message replaces any set
			// above, and the block below reports a missing chapter again.
			if(Entity.RigheSAL == null || Entity.RigheSAL.Count == 0)
            {
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire almeno un capitolo di spesa", -1);
			}

			// A row created by the procedure keeps its revenue value, chapter and automatic flag
			// fixed; its other fields stay open to the checks below.
			if(riga.RigaAutomatica)
			{
				if(args.Property == RigaPreventivoManodopera.RicavoVBProperty || args.Property == RigaAnaliticaCommonEntity.IdSALProperty || args.Property == RigaAnaliticaCommonEntity.RigaAutomaticaProperty)
				{
					args.CancelMessage = new TextItem(@"Impossibile modificare, la riga è stata aggiunta automaticamente dalla procedura.",-1);
				}
			}
            // An edit of IdSAL itself skips chapter resolution, so the chapter checks below do not
            // stand in the way of choosing a chapter.
            if (args.Property != RigaAnaliticaCommonEntity.IdSALProperty)
            {
                RigaMovimentoAnaliticoPreventivo riga1 = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;
                // A row without a chapter is accepted only when the quote has exactly one chapter,
                // which then serves as the default.
                if ((riga1 == null || riga1.IdSAL == 0) && Entity.RigheSAL.Count != 1)
                {
                    args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario indicare un capitolo di spesa", -1);
                }
                else
                {
                    int idRigaSAL = 0;
                    // Example: IdSAL 0 with a single chapter gives idRigaSAL 1, so that lone
                    // chapter is looked up by IdRiga 1. If its IdRiga is a different value, the
                    // lookup finds nothing and no markup lock applies.
                    if (riga1.IdSAL == 0 && Entity.RigheSAL.Count == 1)
                    {
                        idRigaSAL = 1;
                    }
                    else
                    {
                        idRigaSAL = riga1.IdSAL;
                    }

                    // Finds the chapter for the resolved id; when none matches, sotto is null and
                    // all the field locks below are skipped.
                    RigaPreventivoSAL sotto = Entity.RigheSAL.Where(a => a.IdRiga == idRigaSAL).FirstOrDefault();
                    if(sotto != null)
                    {
                        // A non-zero markup percentage on the chapter locks the cost-related
                        // fields for each movement type; a markup of 0 leaves them editable.
                        if(sotto.PercentualeRicarico != 0)
                        {
                            // Material cost and revenue rows lock only CostoVB.
                            if(riga.TipologiaMovimento == TipoMovimentoAnalitico.CostoMateriali || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoMateriali)
                            {
                                if(args.Property == RigaAnaliticaCommonEntity.CostoVBProperty)
                                {
                                    args.CancelMessage = new TextItem("Impossibile modificare, è già presente una percentuale di ricarico sul capitolo di spesa.", -1);
                                }
                            }
                            else if(riga.TipologiaMovimento == TipoMovimentoAnalitico.CostoMaterialiRilevati || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoMaterialiRilevati || riga.TipologiaMovimento == TipoMovimentoAnalitico.Ordine || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoOrdine)
                            {
                                // Detected-material and order rows also lock the article, unit
                                // cost, unit of measure and quantity.
                                if(args.Property == RigaAnaliticaCommonEntity.CostoVBProperty || args.Property == RigaAnaliticaCommonEntity.ArticoloProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.CodUnitaMisuraProperty || args.Property == RigaAnaliticaCommonEntity.QuantitaProperty)
                                {
                                    args.CancelMessage = new TextItem("Impossibile modificare, è già presente una percentuale di ricarico sul capitolo di spesa.", -1);
                                }
                            }
                            else if(riga.TipologiaMovimento == TipoMovimentoAnalitico.CostoManodopera || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoManodopera || riga.TipologiaMovimento == TipoMovimentoAnalitico.RettificaCostoManodopera)
                            {
                                // Labour rows also lock the worker, role, hourly regime, unit
                                // cost, hours and processing record.
                                if(args.Property == RigaAnaliticaCommonEntity.CostoVBProperty || args.Property == RigaAnaliticaCommonEntity.OperaioProperty || args.Property == RigaAnaliticaCommonEntity.RuoloProperty || args.Property == RigaAnaliticaCommonEntity.RegimeOrarioProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.OreProperty || args.Property == RigaAnaliticaCommonEntity.AnagraficaLavorazioniProperty)
                                {
                                    args.CancelMessage = new TextItem("Impossibile modificare, è già presente una percentuale di ricarico sul capitolo di spesa.", -1);
                                }
                            }
                            else if(riga.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoManodoperaEsterna || riga.TipologiaMovimento == TipoMovimentoAnalitico.RettificaManodoperaEsterna)
                            {
                                // External labour rows also lock the machine, processing record,
                                // unit cost, hours and both external and internal processing. A
                                // movement type not listed in these branches has no markup lock.
                                if(args.Property == RigaAnaliticaCommonEntity.CostoVBProperty || args.Property == RigaAnaliticaCommonEntity.MacchinaProperty || args.Property == RigaAnaliticaCommonEntity.AnagraficaLavorazioniProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.OreProperty || args.Property == RigaAnaliticaCommonEntity.LavorazioneEsternaProperty || args.Property == RigaAnaliticaCommonEntity.LavorazioneInternaProperty)
                                {
                                    args.CancelMessage = new TextItem("Impossibile modificare, è già presente una percentuale di ricarico sul capitolo di spesa.", -1);
                                }
                            }
                        }
                    }
                }
			}

			// RegimeOrario is matched by its literal name. This check runs last, so its message
			// replaces any earlier one whenever no worker (Operaio) has been entered.
			if(args.CurrentItem != null && args.Property == "RegimeOrario")
			{
				RigaMovimentoAnaliticoPreventivo rigaa = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;
				if(rigaa != null && string.IsNullOrWhiteSpace(rigaa.Operaio))
				{
					args.CancelMessage = new TextItem(@"Campo non editabile, inserire il Personale.",-1);
				}
			}
		}


		/// <summary>
		/// Checks edits to revenue movement rows with the same header, automatic-row and chapter
		/// checks as the cost handler. The field locks here depend on GestioneDettagliataRicavi
		/// rather than on the chapter's markup: when detailed revenue management is off, the
		/// revenue value and the fields that feed it are locked for each movement type.
		/// </summary>
		private void RigheMovimentoAnaliticoRicavo_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaMovimentoAnaliticoPreventivo riga = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;

			//Controlla che chi ha il preventivo Definitivo/Confermato non possa modificare la riga(può solo aggiungerne)
			if(Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
			{
				// An adjustment row, or a row not yet assigned to a chapter, stays editable on a
				// Definitivo or Confermato quote.
				if(!riga.RigaRettifica && riga.IdSAL != 0)
				{
					args.CancelMessage = new TextItem("Impossibile modificare, il Preventivo è in stato Definitivo/Confermato.",-1);
				}
			}

			if(string.IsNullOrWhiteSpace(Entity.Commessa) && Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && Entity.GeneraAnalitica)
			{
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire una Commessa sulla testa del Preventivo",-1);
			}

			if(Entity.RigheSAL == null || Entity.RigheSAL.Count == 0)
			{
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire almeno un capitolo di spesa", -1);
			}


			if(riga.RigaAutomatica)
			{
				if(args.Property == RigaPreventivoManodopera.RicavoVBProperty || args.Property == RigaAnaliticaCommonEntity.IdSALProperty || args.Property == RigaAnaliticaCommonEntity.RigaAutomaticaProperty)
				{
					args.CancelMessage = new TextItem(@"Impossibile modificare, la riga è stata aggiunta automaticamente dalla procedura.",-1);
				}
			}
            // Chapter resolution works as in the cost handler: it is skipped when IdSAL is the
            // field being edited, and a lone chapter is used as the default.
            if (args.Property != RigaAnaliticaCommonEntity.IdSALProperty)
            {
                RigaMovimentoAnaliticoPreventivo riga1 = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;
                if ((riga1 == null || riga1.IdSAL == 0) && Entity.RigheSAL.Count != 1)
                {
                    args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario indicare un capitolo di spesa", -1);
                }
                else
                {
                    int idRigaSAL = 0;
                    // When the row has no chapter and the quote has only one, the lookup uses
                    // IdRiga 1, as the cost handler does.
                    if (riga1 != null && riga1.IdSAL == 0 && Entity.RigheSAL.Count ==1)
                    {
                        idRigaSAL = 1;
                    }
                    else
                    {
                        idRigaSAL = riga1.IdSAL;
                    }
                    // The chapter only has to exist here, since its markup percentage is not read;
                    // if it is missing, no revenue lock applies.
                    var sotto = Entity.RigheSAL.Where(a => a.IdRiga == idRigaSAL).FirstOrDefault();
                    if(sotto != null)
                    {

                        // When detailed revenue management is on, this block locks nothing and
                        // every field stays governed by the earlier checks alone.
                        if(!Entity.GestioneDettagliataRicavi)
                        {
                            // Material rows lock only RicavoVB.
                            if(riga.TipologiaMovimento == TipoMovimentoAnalitico.CostoMateriali || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoMateriali)
                            {
                                if(args.Property == RigaAnaliticaCommonEntity.RicavoVBProperty)
                                {
                                    args.CancelMessage = new TextItem("Impossibile modificare, non è abilitata la Gestione Dettagliata Ricavi.", -1);
                                }
                            }
                            else if(riga.TipologiaMovimento == TipoMovimentoAnalitico.CostoMaterialiRilevati || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoMaterialiRilevati || riga.TipologiaMovimento == TipoMovimentoAnalitico.Ordine || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoOrdine)
                            {
                                // Detected-material and order rows lock the article, unit cost,
                                // unit of measure, quantity and revenue value.
                                if(args.Property == RigaAnaliticaCommonEntity.ArticoloProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.CodUnitaMisuraProperty || args.Property == RigaAnaliticaCommonEntity.QuantitaProperty || args.Property == RigaAnaliticaCommonEntity.RicavoVBProperty)
                                {
                                    args.CancelMessage = new TextItem("Impossibile modificare, non è abilitata la Gestione Dettagliata Ricavi.", -1);
                                }
                            }
                            else if(riga.TipologiaMovimento == TipoMovimentoAnalitico.CostoManodopera || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoManodopera || riga.TipologiaMovimento == TipoMovimentoAnalitico.RettificaCostoManodopera)
                            {
                                // Labour rows lock the worker, role, hourly regime, unit cost,
                                // hours, processing record and revenue value.
                                if(args.Property == RigaAnaliticaCommonEntity.OperaioProperty || args.Property == RigaAnaliticaCommonEntity.RuoloProperty || args.Property == RigaAnaliticaCommonEntity.RegimeOrarioProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.OreProperty || args.Property == RigaAnaliticaCommonEntity.AnagraficaLavorazioniProperty || args.Property == RigaAnaliticaCommonEntity.RicavoVBProperty)
                                {
                                    args.CancelMessage = new TextItem("Impossibile modificare, non è abilitata la Gestione Dettagliata Ricavi.", -1);
                                }
                            }
                            else if(riga.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna || riga.TipologiaMovimento == TipoMovimentoAnalitico.RicavoManodoperaEsterna || riga.TipologiaMovimento == TipoMovimentoAnalitico.RettificaManodoperaEsterna)
                            {
                                // External labour rows lock the machine, processing record,
                                // revenue value, unit cost, hours and both kinds of processing.
                                if(args.Property == RigaAnaliticaCommonEntity.MacchinaProperty || args.Property == RigaAnaliticaCommonEntity.AnagraficaLavorazioniProperty || args.Property == RigaAnaliticaCommonEntity.RicavoVBProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.OreProperty || args.Property == RigaAnaliticaCommonEntity.LavorazioneEsternaProperty || args.Property == RigaAnaliticaCommonEntity.LavorazioneInternaProperty)
                                {
                                    args.CancelMessage = new TextItem("Impossibile modificare, non è abilitata la Gestione Dettagliata Ricavi.", -1);
                                }
                            }
                        }
                    }
                }
			}

			// This check comes last, so the missing-worker message wins when RegimeOrario is the
			// field being edited.
			if(args.CurrentItem != null && args.Property == "RegimeOrario")
			{
				RigaMovimentoAnaliticoPreventivo rigaa = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;
				if(rigaa != null && string.IsNullOrWhiteSpace(rigaa.Operaio))
				{
					args.CancelMessage = new TextItem(@"Campo non editabile, inserire il Personale.",-1);
				}
			}
		}


		/// <summary>
		/// Checks edits to material revenue rows. Unlike the general revenue handler, it has no
		/// automatic-row lock and makes no split by movement type: when detailed revenue management
		/// is off, the revenue value, article, unit cost, unit of measure and quantity are locked
		/// for any row whose chapter resolves.
		/// </summary>
		private void RigheMovimentoAnaliticoMaterialiRicavo_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaMovimentoAnaliticoPreventivo riga = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;

			//Controlla che chi ha il preventivo Definitivo/Confermato non possa modificare la riga(può solo aggiungerne)
			if(Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
			{
				// The state lock spares adjustment rows and rows without a chapter, as in the
				// other edit handlers.
				if(!riga.RigaRettifica && riga.IdSAL != 0)
				{
					args.CancelMessage = new TextItem("Impossibile modificare, il Preventivo è in stato Definitivo/Confermato.",-1);
				}
			}

			if(string.IsNullOrWhiteSpace(Entity.Commessa) && Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && Entity.GeneraAnalitica)
			{
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire una Commessa sulla testa del Preventivo",-1);
			}

			if(Entity.RigheSAL == null || Entity.RigheSAL.Count == 0)
			{
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire almeno un capitolo di spesa", -1);
			}

			// Skipped when IdSAL is the field being edited, so a chapter can still be assigned
			// while the revenue fields are locked.
			if(args.Property != RigaAnaliticaCommonEntity.IdSALProperty)
			{
				RigaMovimentoAnaliticoPreventivo riga1 = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;
                if ((riga1 == null || riga1.IdSAL == 0) && Entity.RigheSAL.Count != 1)
                {
                    args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario indicare un capitolo di spesa", -1);
                }
                else
                {
                    int idRigaSAL = 0;
                    // The single-chapter default again looks up IdRiga 1 when the row has no
                    // chapter.
                    if (riga1 != null && riga1.IdSAL == 0 && Entity.RigheSAL.Count == 1)
                    {
                        idRigaSAL = 1;
                    }
                    else
                    {
                        idRigaSAL = riga1.IdSAL;
                    }
                    var sotto = Entity.RigheSAL.Where(a => a.IdRiga == idRigaSAL).FirstOrDefault();
                    if(sotto != null)
                    {

                        // This single property list covers every movement type, because the grid
                        // holds only material revenue rows.
                        if(!Entity.GestioneDettagliataRicavi)
                        {
                            if(args.Property == RigaAnaliticaCommonEntity.RicavoVBProperty  || args.Property == RigaAnaliticaCommonEntity.ArticoloProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.CodUnitaMisuraProperty || args.Property == RigaAnaliticaCommonEntity.QuantitaProperty)
                            {
                                args.CancelMessage = new TextItem("Impossibile modificare, non è abilitata la Gestione Dettagliata Ricavi.", -1);
                            }
                        }
                    }
                }
            }

			// The missing-worker check runs last and overrides any earlier message for
			// RegimeOrario.
			if(args.CurrentItem != null && args.Property == "RegimeOrario")
			{
				RigaMovimentoAnaliticoPreventivo rigaa = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;
				if(rigaa != null && string.IsNullOrWhiteSpace(rigaa.Operaio))
				{
					args.CancelMessage = new TextItem(@"Campo non editabile, inserire il Personale.",-1);
				}
			}
		}

		/// <summary>
		/// Applies the same rules as the material revenue handler to detected-material revenue
		/// rows: header state checks, chapter resolution, then one shared list of fields locked
		/// while GestioneDettagliataRicavi is off.
		/// </summary>
		private void RigheMovimentoAnaliticoMaterialiRilevatiRicavo_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaMovimentoAnaliticoPreventivo riga = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;

			//Controlla che chi ha il preventivo Definitivo/Confermato non possa modificare la riga(può solo aggiungerne)
			if(Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
			{
				if(!riga.RigaRettifica && riga.IdSAL != 0)
				{
					args.CancelMessage = new TextItem("Impossibile modificare, il Preventivo è in stato Definitivo/Confermato.",-1);
				}
			}

			if(string.IsNullOrWhiteSpace(Entity.Commessa) && Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && Entity.GeneraAnalitica)
			{
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire una Commessa sulla testa del Preventivo",-1);
			}

			if(Entity.RigheSAL == null || Entity.RigheSAL.Count == 0)
			{
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire almeno un capitolo di spesa", -1);
			}

			if(args.Property != RigaAnaliticaCommonEntity.IdSALProperty)
			{
				RigaMovimentoAnaliticoPreventivo riga1 = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;
                // Without its own chapter, a row is editable only when exactly one chapter exists
                // to fall back on.
                if ((riga1 == null || riga1.IdSAL == 0) && Entity.RigheSAL.Count != 1)
                {
                    args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario indicare un capitolo di spesa", -1);
                }
                else
                {
                    int idRigaSAL = 0;
                    if (riga1 != null && riga1.IdSAL == 0 && Entity.RigheSAL.Count == 1)
                    {
                        idRigaSAL = 1;
                    }
                    else
                    {
                        idRigaSAL = riga1.IdSAL;
                    }
                    var sotto = Entity.RigheSAL.Where(a => a.IdRiga == idRigaSAL).FirstOrDefault();
                    if(sotto != null)
                    {

                        // While detailed revenue management is on, no field is locked here.
                        if(!Entity.GestioneDettagliataRicavi)
                        {
                            if(args.Property == RigaAnaliticaCommonEntity.RicavoVBProperty  || args.Property == RigaAnaliticaCommonEntity.ArticoloProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.CodUnitaMisuraProperty || args.Property == RigaAnaliticaCommonEntity.QuantitaProperty)
                            {
                                args.CancelMessage = new TextItem("Impossibile modificare, non è abilitata la Gestione Dettagliata Ricavi.", -1);
                            }
                        }
                    }
                }
            }

			// Runs last, so a missing worker blocks a RegimeOrario edit whatever the checks above
			// decided.
			if(args.CurrentItem != null && args.Property == "RegimeOrario")
			{
				RigaMovimentoAnaliticoPreventivo rigaa = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;
				if(rigaa != null && string.IsNullOrWhiteSpace(rigaa.Operaio))
				{
					args.CancelMessage = new TextItem(@"Campo non editabile, inserire il Personale.",-1);
				}
			}
		}

		/// <summary>
		/// Checks edits to service revenue rows. A row created by the procedure locks a wider set
		/// of fields: revenue value, article, unit cost, chapter, automatic flag, unit of measure
		/// and quantity. The detailed-revenue lock below applies only to rows the user entered.
		/// </summary>
		private void RigheMovimentoAnaliticoServiziRicavo_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaMovimentoAnaliticoPreventivo riga = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;

			//Controlla che chi ha il preventivo Definitivo/Confermato non possa modificare la riga(può solo aggiungerne)
			if(Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
			{
				if(!riga.RigaRettifica && riga.IdSAL != 0)
				{
					args.CancelMessage = new TextItem("Impossibile modificare, il Preventivo è in stato Definitivo/Confermato.",-1);
				}
			}

			if(string.IsNullOrWhiteSpace(Entity.Commessa) && Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && Entity.GeneraAnalitica)
			{
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire una Commessa sulla testa del Preventivo",-1);
			}
			if(Entity.RigheSAL == null || Entity.RigheSAL.Count == 0)
			{
				args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire almeno un capitolo di spesa", -1);
			}

			// rr is the same cast of args.CurrentItem as riga, so both variables refer to the same
			// row.
			RigaMovimentoAnaliticoPreventivo rr = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;

			if(rr.RigaAutomatica)
			{
				if(args.Property == RigaPreventivoManodopera.RicavoVBProperty  || args.Property == RigaAnaliticaCommonEntity.ArticoloProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.IdSALProperty || args.Property == RigaAnaliticaCommonEntity.RigaAutomaticaProperty || args.Property == RigaAnaliticaCommonEntity.CodUnitaMisuraProperty || args.Property == RigaAnaliticaCommonEntity.QuantitaProperty)
				{
					args.CancelMessage = new TextItem(@"Impossibile modificare, la riga è stata aggiunta automaticamente dalla procedura.",-1);
				}
			}


			// Unlike the other revenue handlers, this block reads riga directly rather than a
			// fresh cast; the chapter rules are the same.
			if(args.Property != RigaAnaliticaCommonEntity.IdSALProperty)
			{
				if((riga == null || riga.IdSAL == 0) && Entity.RigheSAL.Count != 1)
				{
					args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario indicare un capitolo di spesa", -1);
				}
				else
				{
					int idRigaSAL = 0;
					// Example: a row with IdSAL 0 on a quote with one chapter resolves to chapter
					// IdRiga 1.
					if(riga.IdSAL == 0 && Entity.RigheSAL.Count == 1)
					{
						idRigaSAL = 1;
					}
					else
					{
						idRigaSAL = riga.IdSAL;
					}
					var sotto = Entity.RigheSAL.Where(a => a.IdRiga == idRigaSAL).FirstOrDefault();
					if(sotto != null)
					{

						// Excluding automatic rows means that when both locks cover the same
						// field, the automatic-row message set above is not replaced by the
						// detailed-revenue message.
						if(!Entity.GestioneDettagliataRicavi && !rr.RigaAutomatica)
						{
							if(args.Property == RigaAnaliticaCommonEntity.RicavoVBProperty  || args.Property == RigaAnaliticaCommonEntity.ArticoloProperty || args.Property == RigaAnaliticaCommonEntity.CostoUnitarioProperty || args.Property == RigaAnaliticaCommonEntity.CodUnitaMisuraProperty || args.Property == RigaAnaliticaCommonEntity.QuantitaProperty)
							{
								args.CancelMessage = new TextItem("Impossibile modificare, non è abilitata la Gestione Dettagliata Ricavi.", -1);
							}
						}
					}
				}
			}

			// The final RegimeOrario check replaces any earlier message when no worker has been
			// entered.
			if(args.CurrentItem != null && args.Property == "RegimeOrario")
			{
				RigaMovimentoAnaliticoPreventivo rigaa = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;
				if(rigaa != null && string.IsNullOrWhiteSpace(rigaa.Operaio))
				{
					args.CancelMessage = new TextItem(@"Campo non editabile, inserire il Personale.",-1);
				}
			}
		}

		#endregion

	}
}
