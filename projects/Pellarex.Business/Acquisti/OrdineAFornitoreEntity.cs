/*
 * Defines the OrdineAFornitore document entity, with a fixed document type, family CicloPassivo
 * and counterpart Fornitore, and with prima nota, scadenze and Intrastat generation switched off.
 * ClasseOrdine is filled from the document properties in SetProprieta and also serves as the
 * numbering code. OnIsValid checks ClasseOrdine together with the ChiusuraAValore row rules, but
 * only for documents in the Added or None state. SetRigaDocumento copies the header delivery dates
 * and GestisciMultipli onto each RigaDocumentoOrdineAFornitore before handing the row to the base.
 * The ClasseOrdine and Protocollo setters raise changing and changed notifications only when the
 * value actually differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class OrdineAFornitoreEntity : DocumentoAcquistoEntity
    {
        /// <summary>
        /// Backing field of ClasseOrdine; it stays null until it is set directly or through
        /// SetProprieta with applicaDefault true.
        /// </summary>
        private string mClasseOrdine;

        public OrdineAFornitoreEntity()
        {
        }

        [DataMember(Name = "TOF1")]
        [Column(Name = "CodClasse")]
        [Required]
        public string ClasseOrdine
        {
            get
            {
                return mClasseOrdine;
            }
            set
            {
                // Assigning the same value is ignored, so listeners see no notification and the
                // entity is not marked as changed.
                if (mClasseOrdine != value)
                {
                    // Changing is raised before the field is written and Changed after it, so
                    // handlers can read the old value and then the new one.
                    base.RaiseNotifyPropertyChanging("ClasseOrdine");
                    mClasseOrdine = value;
                    base.RaiseNotifyPropertyChanged("ClasseOrdine");
                }
            }
        }

        /// <summary>
        /// Budget checks apply only when all four hold: the check is not disabled, the options
        /// register the document, SegueFattura is true and the entity is not being deleted.
        /// </summary>
        public override bool CanCheckBudgetEconomici()
        {
            return !(DisabilitaControlloBDGEconomico) && OpzioniDocumento.RegistraDocumento && SegueFattura && !(EntityState == CardEntityState.Deleted);
        }

        [Column(Name = "TipoDocumento")]
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.OrdineAFornitore;
            }
        }

        /// <summary>
        /// Backing field of Protocollo, which this entity stores itself; the setter follows the
        /// same notify-on-change pattern as ClasseOrdine.
        /// </summary>
        private int mProtocollo;
        [Column(Name = "Protocollo")]
        public override int Protocollo
        {
            get
            {
                return mProtocollo;
            }
            set
            {
                if (mProtocollo != value)
                {
                    base.RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    base.RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        /// <summary>
        /// Indica il codice di numerazione utilizzato per indicare il tipo numerazione associato all'ordine a fornitore.
        /// </summary>
        public override string CodiceNumerazione
        {
            // The order class is reused as the numbering code, so an empty ClasseOrdine leaves the
            // numbering code empty as well.
            get
            {
                return ClasseOrdine;
            }
        }

        public override Pellarex.Enum.TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                return Pellarex.Enum.TipoFamigliaDocumento.CicloPassivo;
            }
        }

        [Column(Name = "TipoAnagrafica")]
        public override Pellarex.Enum.TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                return Pellarex.Enum.TipoAnagrafica.Fornitore;
            }
        }

        /// <summary>
        /// Together with GeneraScadenze and GeneraIntrastat, this always returns false, whatever
        /// the options say.
        /// </summary>
        public override bool GeneraPrimaNota
        {
            get
            {
                return false;
            }
        }

        public override bool GeneraScadenze
        {
            get
            {
                return false;
            }
        }

        public override bool GeneraIntrastat
        {
            get
            {
                return false;
            }
        }

        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            // The base runs first, so its defaults are in place before the order-specific values
            // are copied over them.
            base.SetProprieta(proprietaDocumento, applicaDefault);
            // With applicaDefault false, ClasseOrdine and ChiusuraAValore keep their current
            // values.
            if (applicaDefault)
            {
                ClasseOrdine = proprietaDocumento.ClasseOrdine;
                // The argument must actually be a ProprietaDocumentoAcquisto, otherwise the cast
                // throws InvalidCastException.
                ChiusuraAValore = ((ProprietaDocumentoAcquisto)proprietaDocumento).ChiusuraAValore;
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Any other state, such as a deleted entity, gets only the base checks.
            switch (EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.None:
                    // This is a warning rather than an error, so an order without a class is only
                    // flagged and is not blocked here.
                    if (string.IsNullOrWhiteSpace(ClasseOrdine))
                        messageList.Add(new MessageItem("Impostare la Classe Ordine", -1, "ClasseOrdine",
                            MessageType.Warning));

                    #region verifica opzioni

                    // The row rules below apply only to orders with ChiusuraAValore and at least
                    // one row, and at most one of the two warnings is added.
                    if (ChiusuraAValore)
                    {
                        if (GetRigheDocumento<RigaDocumentoAcquisto>().Count() > 0)
                        {
                            // Any row that is neither Servizio nor Nota triggers the first
                            // warning, and the quantity check is then skipped.
                            if (GetRigheDocumento<RigaDocumentoAcquisto>().Count(
                                    a =>
                                        a.TipoRiga != Pellarex.Enum.TipoRigaDocumento.Servizio &&
                                        a.TipoRiga != Pellarex.Enum.TipoRigaDocumento.Nota) > 0)
                            {
                                messageList.Add(new MessageItem(
                                    "In un Ordine a Fornitore con Chiusura a Valore è possibile inserire solo righe di tipo servizio o nota.",
                                    -1, MessageType.Warning));
                            }
                            else if (GetRigheDocumento<RigaDocumentoAcquisto>().Count(
                                         a =>
                                             (a.TipoRiga == Pellarex.Enum.TipoRigaDocumento.Servizio ||
                                              a.TipoRiga != Pellarex.Enum.TipoRigaDocumento.Nota) &&
                                             a.Quantita > 1) > 0)
                                messageList.Add(
                                    new MessageItem(
                                        "In un Ordine a Fornitore con Chiusura a Valore è possibile inserire solo righe con quantità uguale a 1.",
                                        -1, MessageType.Warning));
                        }


                    }


                    #endregion

                    break;
            }
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase,
            RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            // rigaBase is expected to be a RigaDocumentoOrdineAFornitore, because the result of
            // the as-cast is used below without a check.
            var rigaDocumento = rigaBase as RigaDocumentoOrdineAFornitore;
            // Header dates are copied only when DBHelper.IsNullDate returns false; otherwise the
            // row keeps its own date.
            if (!DBHelper.IsNullDate(DataPresConsConfermata))
                rigaDocumento.DataPresConsegnaConfermata = this.DataPresConsConfermata;

            if (!DBHelper.IsNullDate(DataPresConsRichiesta))
                rigaDocumento.DataPresConsegnaRichiesta = this.DataPresConsRichiesta;

            // GestisciMultipli is copied only when the source result is a
            // RigaDocumentoAcquistoResult, and any other result type leaves the row's value
            // unchanged.
            var rigaResult = rigaDocumentoBaseResult as RigaDocumentoAcquistoResult;
            if (rigaResult != null)
            {
                rigaDocumento.GestisciMultipli = rigaResult.GestisciMultipli;
            }

            // The base is called last, so the order-specific fields are already on the row when
            // the base runs.
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase,
            RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            // Delegates unchanged to the base overload, without the date and GestisciMultipli
            // copying done by the other overload.
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);
        }

        #region Navigazione N ^ 1

        [DataMember]
        public ObservableSlave1N<RigaDocumentoOrdineAFornitore> RigheDocumento { get; set; }

        /// <summary>
        /// Returns the same RigheDocumento collection, not a copy, so callers that modify the IList
        /// change the order's rows.
        /// </summary>
        public override IList GetRigheDocumento()
        {
            return RigheDocumento;
        }
        #endregion
    }
}
