/*
 * Customer-order entity whose main extra logic tracks advance payment. SetDefaultPagamento moves
 * SituazionePagamentoOrdine into or out of AttesaPagamentoAnticipato based on the payment
 * condition. That state, together with the OrdiniCliente license module, switches on
 * GeneraScadenze and GeneraPrimaNota; when a prima nota id also exists, it redirects the
 * linked-entity type and id to the prima nota. Row setup copies the header priority, delivery
 * dates, purchase supplier and prepaid service into each RigaDocumentoOrdineDaCliente, and rows
 * already produced can be locked. Validation requires an order class and, for advance-payment
 * orders, an advance-payment account in the company settings.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections;

namespace Pellarex.Vendite
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class OrdineDaClienteEntity : DocumentoVenditaEntity
    {
        private string mClasseOrdine;
        private int mIdDocContrattoCollegato;
        [ColumnAttribute(Name = "CodClasse")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "TOC1")]
        [RequiredAttribute]
        public string ClasseOrdine
        {
            get
            {
                return this.mClasseOrdine;
            }
            set
            {
                if ((this.mClasseOrdine != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(ClasseOrdine));
                    this.mClasseOrdine = value;
                    this.RaiseNotifyPropertyChanged(nameof(ClasseOrdine));
                }
            }
        }

        [ColumnAttribute(Name = "IdDocContratto")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "TOC2")]
        public int IdDocContrattoCollegato
        {
            get
            {
                return this.mIdDocContrattoCollegato;
            }
            set
            {
                if ((this.mIdDocContrattoCollegato != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdDocContrattoCollegato));
                    this.mIdDocContrattoCollegato = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdDocContrattoCollegato));
                }
            }
        }

        [ColumnAttribute(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento => TipologiaDocumento.OrdineDaCliente;

        public override string CodiceNumerazione => this.ClasseOrdine;

        public override TipoFamigliaDocumento TipoFamiglia => TipoFamigliaDocumento.CicloAttivo;

        [ColumnAttribute(Name = "TipoAnagrafica")]
        public override TipoAnagrafica TipologiaAnagrafica => TipoAnagrafica.Cliente;

        /// <summary>
        /// True only while the order awaits advance payment and the OrdiniCliente module is
        /// licensed; GeneraPrimaNota below uses the same test.
        /// </summary>
        public override bool GeneraScadenze => this.SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato && LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente);

        public override bool GeneraPrimaNota => this.SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato && LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente);

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool FromGenerazioneOrdiniFatturazione { get; set; }

        public override TipologiaDocumento TipoDocumentoEntitaCollegate
        {
            get
            {
                // The switch is reached only when a prima nota is generated and has a non-zero id.
                // Ordinario, unlisted values and every path that skips the switch all report the
                // order's own type.
                if (this.GeneraPrimaNota && this.IdPrimaNota != 0)
                {
                    switch (this.SituazionePagamentoOrdine)
                    {
                        case TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato:
                            return TipologiaDocumento.PrimaNotaGenerataDaOrdineCliente;
                        case TipoSituazionePagamentoOrdini.Differito:
                            return TipologiaDocumento.PrimaNotaGenerataDaOrdineClienteDifferito;
                        case TipoSituazionePagamentoOrdini.Ordinario:
                            return this.TipoDocumento;
                        default:
                            return this.TipoDocumento;
                    }
                }
                return this.TipoDocumento;
            }
        }

        public override int IdDocumentoEntitaCollegate
        {
            get
            {
                // Pairs with TipoDocumentoEntitaCollegate: the prima nota id is used only when one
                // is generated, exists and the situation is not Ordinario. An order with
                // IdPrimaNota 0 therefore always links by its own IdDocumento.
                if (this.GeneraPrimaNota && this.IdPrimaNota != 0 && this.SituazionePagamentoOrdine != TipoSituazionePagamentoOrdini.Ordinario)
                {
                    return this.IdPrimaNota;
                }
                else
                {
                    return this.IdDocumento;
                }
            }
        }

        public override ParametriDettagli GeneraParametriDettagli(RigaDocumentoBase rigaDocumentoBase, bool fromImportazione)
        {
            ParametriDettagli parametri = base.GeneraParametriDettagli(rigaDocumentoBase, fromImportazione);
            // && binds tighter than ||, so a row already read-only stays read-only. Otherwise it
            // locks when it has a produced quantity and BloccaModificaRigaOrdineProdotta is set.
            // Example: with base false and the setting on, QtaProdotta 5 gives true and
            // QtaProdotta 0 gives false. The cast runs only when the base result is false, and
            // then the row must be a RigaDocumentoOrdineDaCliente.
            parametri.IsReadOnly = parametri.IsReadOnly || ((RigaDocumentoOrdineDaCliente)rigaDocumentoBase).QtaProdotta > 0 && Impostazioni.BloccaModificaRigaOrdineProdotta;

            return parametri;
        }

        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);
            if (applicaDefault)
            {
                // Defaults apply only with applicaDefault, and proprietaDocumento must then be a
                // ProprietaDocumentoVendita. The prepaid kind comes from ProprietaVenditaEDI, not
                // from the passed properties.
                this.ClasseOrdine = ((ProprietaDocumentoVendita)proprietaDocumento).ClasseOrdine;
                this.TipoDocumentoPrepagati = this.ProprietaVenditaEDI.TipoDocumentoPrepagati;
            }
        }
        
        public override void SetControparte(ControparteResult controparteResult, bool applicaDefault)
        {
            base.SetControparte(controparteResult, applicaDefault);
            if (applicaDefault)
            {
                // Any counterpart is cast to ClienteResult when defaults apply. A blank billing
                // type keeps the current one, while Priorita is always taken from the customer.
                ClienteResult cliente = (ClienteResult)controparteResult;
                if (!string.IsNullOrWhiteSpace(cliente.TipologiaFatturazione))
                {
                    this.TipologiaFatturazione = cliente.TipologiaFatturazione;
                }
                this.Priorita = cliente.Priorita;
            }
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, 
            RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            RigaDocumentoOrdineDaCliente ordine = rigaBase as RigaDocumentoOrdineDaCliente;

            // The header priority is written first and replaced below only by a non-zero
            // row-result priority, so zero in the result means no override.
            ordine.Priorita = this.Priorita;
            if (!DBHelper.IsNullDate(this.DataPresConsConfermata))
            {
                ordine.DataPresConsegnaConfermata = this.DataPresConsConfermata;
            }
            if (!DBHelper.IsNullDate(this.DataPresConsRichiesta))
            {
                ordine.DataPresConsegnaRichiesta = this.DataPresConsRichiesta;
            }
            // Without a RigaDocumentoVenditaResult, the supplier, prepaid service and multiples
            // flag keep their current values.
            RigaDocumentoVenditaResult rigaDocVenditaResult = rigaDocumentoBaseResult as RigaDocumentoVenditaResult;
            if (rigaDocVenditaResult != null)
            {
                ordine.IdAnagraficaFornitore = rigaDocVenditaResult.IdFornitoreAcquisto;
                ordine.RagioneSociale = rigaDocVenditaResult.RagioneSocialeFornitoreAcquisto;
                if (this.TipoDocumentoPrepagati == TipoOrdinePrepagati.Pagati || this.TipoDocumentoPrepagati == TipoOrdinePrepagati.PagatiAccantonati)
                {
                    // The prepaid service is copied only for Pagati or PagatiAccantonati orders,
                    // the same rule the invoice and credit note use.
                    ordine.ServizioPrepagato = rigaDocVenditaResult.ServizioPrepagato;
                }
                ordine.GestisciMultipli = rigaDocVenditaResult.GestisciMultipli;
                if (rigaDocVenditaResult.Priorita != 0)
                {
                    ordine.Priorita = rigaDocVenditaResult.Priorita;
                }
            }
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase,
            RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);
        }

        public override void SetDefaultPagamento(CondizionePagamento condizioniPagamento)
        {
            base.SetDefaultPagamento(condizioniPagamento);
            // An invalid condition changes nothing beyond the base call.
            if (condizioniPagamento.IsValid)
            {
                if (condizioniPagamento.PagamentoAnticipato)
                {
                    this.SituazionePagamentoOrdine = TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato;
                }
                else
                {
                    // Whenever a valid condition is not advance payment, the current prima nota id
                    // is recorded in IdPNContabileProvvDaCancellare, even if it is 0 or the order
                    // was never awaiting advance payment.
                    this.IdPNContabileProvvDaCancellare = this.IdPrimaNota;
                    // Only an order awaiting advance payment falls back to Ordinario; Differito
                    // and Ordinario orders keep their situation.
                    if (this.SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato)
                    {
                        this.SituazionePagamentoOrdine = TipoSituazionePagamentoOrdini.Ordinario;
                    }
                }
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            switch (this.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    if (string.IsNullOrWhiteSpace(this.ClasseOrdine))
                    {
                        messageList.Add(new MessageItem("Impostare la Classe Ordine"
                            , -1, nameof(ClasseOrdine), MessageType.Error));
                    }
                    // Advance-payment orders need Impostazioni.ContoPagamentoAnticipato to be
                    // non-empty; like the class check, this runs only for Added or Modified
                    // entities.
                    if (this.SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato)
                    {
                        if (string.IsNullOrEmpty(Impostazioni.ContoPagamentoAnticipato))
                        {
                            messageList.Add(new MessageItem($"Impostare nei Parametri Azienda il conto anticipi per i pagamenti anticipati"
                                , -1, MessageType.Error));
                        }
                    }
                    break;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ObservableSlave1N<RigaDocumentoOrdineDaCliente> RigheDocumento { get; set; }

        public override IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }
    }
}
