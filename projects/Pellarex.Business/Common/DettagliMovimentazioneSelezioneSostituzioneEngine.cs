/*
 * Loads the data for the modal that picks substitution rows. It stores the incoming
 * ParametriDettagli on the entity and fetches the movement detail rows of the document row
 * concerned, choosing the source by document family. It then exposes only the real first-level
 * rows in DettaglioSostituzione and sets the entity's per-year numbering flag from the lot or
 * serial numbering class. Families other than Magazzino, Ordine and Produzione fetch nothing and
 * yield an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using Pellarex.Produzione;

namespace Pellarex.Common
{
    public class DettagliMovimentazioneSelezioneSostituzioneEngine : ModalEngineBase
	{
		#region Construction

		/// <summary>
		/// Costruttore protetto, per impedire l'uso da parte degli utenti.
		/// </summary>
		protected DettagliMovimentazioneSelezioneSostituzioneEngine(string itemName)
			: base(itemName)
		{
		}

		#endregion

		#region Properties
		/// <summary>
		/// Restituisce l'entity "tipizzata".
		/// </summary>
		public DettagliMovimentazioneSelezioneSostituzioneModalEntity Entity
		{
			get { return (DettagliMovimentazioneSelezioneSostituzioneModalEntity)mEntity; }
		}
		#endregion
		#region Methods

		/// <summary>
		/// Metodo di lettura di un'entity.
		/// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			// The base read runs first; its return value is discarded and the typed Entity is used
			// from here on.
			base.Read(param);

            // The as-cast yields null for any other parameter type and the code below dereferences
            // it directly, so callers must pass a ParametriDettagli.
            var parametri = param as ParametriDettagli;

            Entity.ParametriDettagli = parametri;


            // The family of the linked document type decides which loader supplies the rows.
            var tipoFamiglia = UtilityGestionale.TipoFamiglia(parametri.TipoDocumentoCollegato);
            List<RigaDettaglioMovimentazioneBase> righeSostituzione = null;

			if (tipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino || tipoFamiglia == Enum.TipoFamigliaDocumento.Ordine)
            {
                // True only when none of the three morphing flags and FromMRP is set; it is passed
                // only on the branch that reads the current document.
                var fromMorphingMovimenti = !parametri.FromMorphing && !parametri.FromMorphingGenerazioneOrdini && !parametri.FromMorphingTerzistaProduzione && !parametri.FromMRP;
                // An IdDocumento of 0 means there is no current document yet, so rows are read
                // from the linked document and linked row instead.
                if (parametri.IdDocumento == 0)
                {
                    righeSostituzione = (AlbeTorCommon.GetRigaDocumentoMorphingResult(AlbeTor, parametri.IdDocumentoCollegato, parametri.IdRigaDocumentoCollegata, parametri.TipoDocumentoCollegato)).DettagliMovimentazione;
                }
                else
                {
                    righeSostituzione = (AlbeTorCommon.GetRigaDocumentoMorphingResult(AlbeTor, parametri.IdDocumento, parametri.IdRiga, parametri.TipoDocumento, fromMorphingMovimenti)).DettagliMovimentazione;
                }


                // A loader may return a null list; filtering is then skipped and the null becomes
                // an empty list at the end.
                if (righeSostituzione != null)
				{
                    // se lotti o matricole, prendo i dettagli 1 (quelli che vado a scaricare) per creare i dettagli delle righe che vado a sostituire
                    // perchè devo generarmi prima tutte le righe di sostituzione sulla riga passata per parametro
                    // se non sono lotti matricole devo crearmi le righe di sostituzione sulle righe in parametro

                     righeSostituzione = righeSostituzione.Where(a => a.NrDettaglio == 1).ToList();
				}
                    
                             
			}
            else if (tipoFamiglia == Enum.TipoFamigliaDocumento.Produzione)
            {
                // For depot-to-depot movements the picking (Prelievo) side of the production
                // advancement is read; otherwise the deposit (Versamento) side is read.
                if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                {
                    if (parametri.IdDocumento == 0)
                    {
                        righeSostituzione = (AlbeTorProduzione.GetRigheDettagliRigaAvanzamentoOrdineProduzioneResult(AlbeTor, parametri.IdDocumentoCollegato, parametri.IdRigaDocumentoCollegata, Enum.TipoAvanzamento.Prelievo, null)).DettagliMovimentazione;
                    }
                    else
                    {
                        righeSostituzione = (AlbeTorProduzione.GetRigheDettagliRigaMovimentoVersamentoResult(AlbeTor, parametri.IdDocumento, parametri.IdRiga, Enum.TipoAvanzamento.Prelievo, null)).DettagliMovimentazione;
                    }
                }
                else
                {
                    // With no current document and a negative available-quantity flag, the whole
                    // advancement header is read instead of a single row; any other flag value
                    // reads the linked advancement row.
                    if (parametri.IdDocumento == 0)
                    {
                        // analizzo la testa avanz produzione anzichè la riga in caso di primo scarico fasi
                        if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Enum.Segno.Negativo)
                        {
                            righeSostituzione = (AlbeTorProduzione.GetRigheDettagliTestaAvanzamentoOrdineProduzioneResult(AlbeTor, parametri.IdDocumentoCollegato, null)).DettagliMovimentazione;
                        }
                        else
                        {
                            righeSostituzione = (AlbeTorProduzione.GetRigheDettagliRigaAvanzamentoOrdineProduzioneResult(AlbeTor, parametri.IdDocumentoCollegato, parametri.IdRigaDocumentoCollegata, Enum.TipoAvanzamento.Versamento, null)).DettagliMovimentazione;
                        }
                    }
                    else
                    {
                        righeSostituzione = (AlbeTorProduzione.GetRigheDettagliRigaMovimentoVersamentoResult(AlbeTor, parametri.IdDocumento, parametri.IdRiga, Enum.TipoAvanzamento.Versamento, null)).DettagliMovimentazione;
                    }
                }
            }

            // NumerazionePerAnno is only ever set to true here, so it is on if either the lot
            // class or the serial class numbers per year; a blank class name skips the lookup.
            if (Entity.ParametriDettagli.GestitoLotti)
            {
                if (!string.IsNullOrWhiteSpace(Entity.ParametriDettagli.ClasseNumerazioneLotti))
                {
                    var classe = ((ClasseNumerazioneLottiMatricole)AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, Entity.ParametriDettagli.ClasseNumerazioneLotti));
                    if (classe.NumerazionePerAnno)
                    {
                        Entity.NumerazionePerAnno = true;
                    }
                }
            }

            // The same check for serial numbers can switch the flag on but never off, so a
            // per-year lot class keeps it on.
            if (Entity.ParametriDettagli.GestitoMatricole)
            {
                if (!string.IsNullOrWhiteSpace(Entity.ParametriDettagli.ClasseNumerazioneMatricole))
                {
                    var classe = ((ClasseNumerazioneLottiMatricole)AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, Entity.ParametriDettagli.ClasseNumerazioneMatricole));
                    if (classe.NumerazionePerAnno)
                    {
                        Entity.NumerazionePerAnno = true;
                    }
                }
            }

            // Only rows with NrDettaglio 1 that are not fictitious remain. For example, of the
            // rows (1, real), (1, fictitious) and (2, real), only the first survives. A null
            // source gives an empty ObservableList.
            Entity.DettaglioSostituzione = new ObservableList<RigaDettaglioMovimentazioneBase>((righeSostituzione ?? new List<RigaDettaglioMovimentazioneBase>()).Where(a => a.IsDettaglioFittizio == false && a.NrDettaglio == 1));              
            return Entity;
		}
		#endregion
	}
}
