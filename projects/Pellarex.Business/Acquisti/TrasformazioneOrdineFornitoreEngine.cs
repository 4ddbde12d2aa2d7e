/*
 * Turns a supplier order into either a received invoice or a received DDT, chosen by
 * Entity.IsFattura. The type setup, the generated document, the excluded fields and the message
 * all read IsFattura, so they stay consistent. On top of the base transformation it renumbers the
 * destination. It also moves row warehouses to the class's DepositoAccettazione when a row's class
 * defines incoming checks. For documents marked Accompagnatoria, it takes the warehouse posting
 * option from the EDI criterion.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Qualita;
using System.Linq;

namespace Pellarex.Acquisti
{
    ///<summary>
    ///	Engine di TrasformazioneOrdineFornitoreEngine de progetti:
    ///TrasformazioneOrdineFornitoreEngine
    ///</summary>
    public class TrasformazioneOrdineFornitoreEngine : TrasformazioneDocumentiEngine
    {

        #region Constructors
        protected TrasformazioneOrdineFornitoreEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
        #region Data Providing

        #endregion

        #region Properties
        protected TrasformazioneDocumentiEntity Entity
        {
            get { return this.mEntity as TrasformazioneDocumentiEntity; }
        }
        #endregion

        #region Methods
        protected bool isFattura = false;

        protected override void ImpostaTipiDocumento()
        {
            base.ImpostaTipiDocumento();
            if (Entity.IsFattura)
                Entity.TipoDocumentoDestinazione = TipologiaDocumento.FatturaRicevuta;
            else
                Entity.TipoDocumentoDestinazione = TipologiaDocumento.DDTRicevuto;

            Entity.TipoDocumentoPartenza = TipologiaDocumento.OrdineAFornitore;
        }

        protected override void CompilaTestaDestinazione()
        {
            base.CompilaTestaDestinazione();
            // Numbering comes after the base has filled the head, since the lookup is given the
            // full destination entity.
            NumerazioneDocumentoDataLayer numerazioneDataLayer = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            mEntityDestinazione.SetNumerazioneDocumento(numerazioneDataLayer.GetNumerazioneDocumento(mEntityDestinazione), true, true);
        }

        protected override void EffettuaTrasformazione(ResultEntity result)
        {
            base.EffettuaTrasformazione(result);
            // IsFattura must hold the same value here as in ImpostaTipiDocumento, so that the
            // generated entity and row types match the destination type set there.
            if (Entity.IsFattura)
                GeneraDocumento<OrdineAFornitoreEntity, FatturaRicevutaEntity, DocumentoAcquistoEngine, DocumentoAcquistoEngine, RigaDocumentoFatturaRicevuta>(result);
            else
                GeneraDocumento<OrdineAFornitoreEntity, DDTRicevutoEntity, DocumentoAcquistoEngine, DocumentoAcquistoEngine, RigaDocumentoDDTRicevuto>(result);
        }

        /// <summary>
        /// Starts from the row built by the base and changes it only when every step of the chain
        /// holds. The steps are: quality module licensed, nonzero IdClasseCollaudo, a valid class
        /// from GetClasseCollaudo, a positive Causale1_FlagQtaDisponibile, and at least one class
        /// cycle row with ControlloIngresso. Any failing step returns the row as the base produced
        /// it.
        /// </summary>
        protected override R CreaRigaDocumento<R>(RigaDocumentoOperativo rigaSorgente)
        {
            R rigaDestinazione = base.CreaRigaDocumento<R>(rigaSorgente);
            RigaDocumentoAcquisto rigaDocumento = rigaDestinazione as RigaDocumentoAcquisto;
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Qualita)) {
                //Il tipo di Magazzino non viene calcolato
            } else if (rigaDocumento.IdClasseCollaudo == 0) {
                //Il tipo di Magazzino non viene calcolato
            } else {
                ClasseCollaudi classe = AlbeTorGestioneQualita.GetClasseCollaudo(this.AlbeTor, rigaDocumento.IdClasseCollaudo);
                if (!classe.IsValid) {
                    //Non trovata la classe di controllo
                } else if (rigaDocumento.Causale1_FlagQtaDisponibile != Segno.Positivo) {
                    //Il tipo di Magazzino non viene calcolato
                } else if (!classe.RigheCicliCollaudo.Any(a => a.ControlloIngresso)) {
                    //Nessun controllo in ingresso definito
                } else {                    
                    // Deposito1 becomes DepositoAccettazione. Its location flags, coordinate count
                    // and quality deposit type are reloaded from that deposit, so the row does not
                    // keep the settings of the deposit it had before.
                    rigaDocumento.Deposito1 = classe.DepositoAccettazione;
                    Deposito depositoInfo = AlbeTorCommon.GetDeposito(this.AlbeTor, rigaDocumento.Deposito1);
                    rigaDocumento.Deposito1_GestisceUbicazioni = depositoInfo.GestisceUbicazioni;
                    rigaDocumento.Deposito1_NumeroCoordinate = depositoInfo.NumeroCoordinate;
                    rigaDocumento.Deposito1_UbicazioniFacoltative = depositoInfo.UbicazioniFacoltative;
                    rigaDocumento.Deposito1_TipoDepositoQualita = depositoInfo.TipologiaDepositoQualita;

                    //Resetto la coordinate letta dal movimento kardex origine
                    foreach(RigaDettaglioMovimentazioneBase movimento in this.mEntityDestinazione.DettagliMovimentazione.Where(a => a.IdDocumento == rigaDocumento.IdDocumento && a.IdRiga == rigaDocumento.IdRiga))
                    {
                        // Only movements of this same document and row are touched. Ids go to 0
                        // and texts to empty on all four axes, since coordinates read before the
                        // change would refer to the previous deposit.
                        movimento.IdCoordinataX = 0;
                        movimento.IdCoordinataY = 0;
                        movimento.IdCoordinataZ = 0;
                        movimento.IdCoordinataW = 0;
                        movimento.CoordinataX = string.Empty;
                        movimento.CoordinataY = string.Empty;
                        movimento.CoordinataZ = string.Empty;
                        movimento.CoordinataW = string.Empty;
                    }
                }
            }
            return rigaDestinazione;
        }

        protected override void ImpostaOpzioniDocumento()
        {
            base.ImpostaOpzioniDocumento();
            // Only documents marked Accompagnatoria take RegistraMagazzino from the EDI criterion;
            // others keep the value the base set.
            if (mEntityDestinazione.Accompagnatoria)
            {
                mEntityDestinazione.OpzioniDocumento.RegistraMagazzino = Entity.CriterioTrasfomazioneEDI.RegistraMagazzino;
            }
        }

        protected override List<string> CampiEsclusiTesta()
        {
            var campiDaEscludere = base.CampiEsclusiTesta();
            // Bollettario is excluded from the head only when building a DDT; an invoice keeps it.
            if (!Entity.IsFattura)
                campiDaEscludere.Add("Bollettario");
            return campiDaEscludere;
        }

        protected override MessageItem ComponiMessaggio()
        {
            if (Entity.IsFattura)
                return new MessageItem("Ordine Fornitore n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Fattura Ricevuta con successo", -1, MessageType.Info);
            else
                return new MessageItem("Ordine Fornitore n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Ddt Ricevuta con successo", -1, MessageType.Info);
        }

        #endregion

        //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
    }
}
