/*
 * Holds the supplier dashboard data as paged lists of requests for quotation, supplier orders,
 * received delivery notes, received invoices, received credit notes, delivery notes issued to the
 * supplier, processing orders and payments in progress. Each list except payments is paired with a
 * second paged list whose name ends in Righe. Every setter compares the new value with the stored
 * one and, only when they differ, raises the changing notification, stores the value and raises
 * the changed notification, in that order. The overrides return constants for the party type, the
 * registry type and the name of the stored procedure that extracts revenue.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CruscottoFornitoreEntity : CruscottoControparteEntity
    {
        #region MEMBRI
        /// <summary>
        /// Each AbstractPagedData1N field is followed by an AbstractPagedData field with the same
        /// name plus the Righe suffix; the two are stored and notified independently.
        /// </summary>
        AbstractPagedData1N mDettaglioRichiesteOffertaFornitore;
        Pellarex.EstroAF.AbstractPagedData mDettaglioRichiesteOffertaFornitoreRighe;
        AbstractPagedData1N mDettaglioOrdiniFornitore;
        Pellarex.EstroAF.AbstractPagedData mDettaglioOrdiniFornitoreRighe;
        AbstractPagedData1N mDettaglioDDTRicevuti;
        Pellarex.EstroAF.AbstractPagedData mDettaglioDDTRicevutiRighe;
        AbstractPagedData1N mDettaglioFattureRicevute;
        Pellarex.EstroAF.AbstractPagedData mDettaglioFattureRicevuteRighe;
        AbstractPagedData1N mDettaglioNoteCreditoRicevute;
        Pellarex.EstroAF.AbstractPagedData mDettaglioNoteCreditoRicevuteRighe;
        AbstractPagedData1N mDettaglioDDTEmessiFornitore;
        Pellarex.EstroAF.AbstractPagedData mDettaglioDDTEmessiFornitoreRighe;
        AbstractPagedData1N mDettaglioOrdiniLavorazione;
        Pellarex.EstroAF.AbstractPagedData mDettaglioOrdiniLavorazioneRighe;
        /// <summary>
        /// The only AbstractPagedData1N field with no Righe companion.
        /// </summary>
        AbstractPagedData1N mDettaglioPagamentiInCorso;
        #endregion

        #region COSTRUTTORI
        /// <summary>
        /// Leaves every page field null until a property setter assigns it.
        /// </summary>
        public CruscottoFornitoreEntity()
        { }
        #endregion

        #region PROPRIETÀ
        /// <summary>
        /// The page properties below share this pattern: assigning a value equal to the stored one
        /// does nothing, so reassigning the same page raises no notifications.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioRichiesteOffertaFornitore
        {
            get
            {
                return mDettaglioRichiesteOffertaFornitore;
            }
            set
            {
                // On these reference types != compares references unless the type overloads the
                // operator.
                if (mDettaglioRichiesteOffertaFornitore != value)
                {
                    // The changing notification is raised before the field is written, so a
                    // listener that reads the property at that point still sees the old page.
                    RaiseNotifyPropertyChanging("DettaglioRichiesteOffertaFornitore");
                    mDettaglioRichiesteOffertaFornitore = value;
                    RaiseNotifyPropertyChanged("DettaglioRichiesteOffertaFornitore");
                }
            }
        }

        /// <summary>
        /// Setting this row page does not reset or notify DettaglioRichiesteOffertaFornitore, and
        /// setting that one does not touch this.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioRichiesteOffertaFornitoreRighe
        {
            get
            {
                return mDettaglioRichiesteOffertaFornitoreRighe;
            }
            set
            {
                if (mDettaglioRichiesteOffertaFornitoreRighe != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioRichiesteOffertaFornitoreRighe");
                    mDettaglioRichiesteOffertaFornitoreRighe = value;
                    RaiseNotifyPropertyChanged("DettaglioRichiesteOffertaFornitoreRighe");
                }
            }
        }

        /// <summary>
        /// Order page, paired with DettaglioOrdiniFornitoreRighe in the same independent way.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioOrdiniFornitore
        {
            get
            {
                return mDettaglioOrdiniFornitore;
            }
            set
            {
                if (mDettaglioOrdiniFornitore != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOrdiniFornitore");
                    mDettaglioOrdiniFornitore = value;
                    RaiseNotifyPropertyChanged("DettaglioOrdiniFornitore");
                }
            }
        }

        /// <summary>
        /// Rows page for DettaglioOrdiniFornitore; replacing it leaves the order page and its
        /// notifications untouched.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioOrdiniFornitoreRighe
        {
            get
            {
                return mDettaglioOrdiniFornitoreRighe;
            }
            set
            {
                if (mDettaglioOrdiniFornitoreRighe != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOrdiniFornitoreRighe");
                    mDettaglioOrdiniFornitoreRighe = value;
                    RaiseNotifyPropertyChanged("DettaglioOrdiniFornitoreRighe");
                }
            }
        }

        /// <summary>
        /// Received delivery notes page, paired with DettaglioDDTRicevutiRighe.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioDDTRicevuti
        {
            get
            {
                return mDettaglioDDTRicevuti;
            }
            set
            {
                if (mDettaglioDDTRicevuti != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioDDTRicevuti");
                    mDettaglioDDTRicevuti = value;
                    RaiseNotifyPropertyChanged("DettaglioDDTRicevuti");
                }
            }
        }

        /// <summary>
        /// Rows page for DettaglioDDTRicevuti, set and notified on its own.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioDDTRicevutiRighe
        {
            get
            {
                return mDettaglioDDTRicevutiRighe;
            }
            set
            {
                if (mDettaglioDDTRicevutiRighe != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioDDTRicevutiRighe");
                    mDettaglioDDTRicevutiRighe = value;
                    RaiseNotifyPropertyChanged("DettaglioDDTRicevutiRighe");
                }
            }
        }

        /// <summary>
        /// Received invoices page, paired with DettaglioFattureRicevuteRighe.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioFattureRicevute
        {
            get
            {
                return mDettaglioFattureRicevute;
            }
            set
            {
                if (mDettaglioFattureRicevute != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioFattureRicevute");
                    mDettaglioFattureRicevute = value;
                    RaiseNotifyPropertyChanged("DettaglioFattureRicevute");
                }
            }
        }

        /// <summary>
        /// Rows page for DettaglioFattureRicevute, set and notified on its own.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioFattureRicevuteRighe
        {
            get
            {
                return mDettaglioFattureRicevuteRighe;
            }
            set
            {
                if (mDettaglioFattureRicevuteRighe != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioFattureRicevuteRighe");
                    mDettaglioFattureRicevuteRighe = value;
                    RaiseNotifyPropertyChanged("DettaglioFattureRicevuteRighe");
                }
            }
        }

        /// <summary>
        /// Received credit notes page, paired with DettaglioNoteCreditoRicevuteRighe.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioNoteCreditoRicevute
        {
            get
            {
                return mDettaglioNoteCreditoRicevute;
            }
            set
            {
                if (mDettaglioNoteCreditoRicevute != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioNoteCreditoRicevute");
                    mDettaglioNoteCreditoRicevute = value;
                    RaiseNotifyPropertyChanged("DettaglioNoteCreditoRicevute");
                }
            }
        }

        /// <summary>
        /// Rows page for DettaglioNoteCreditoRicevute, set and notified on its own.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioNoteCreditoRicevuteRighe
        {
            get
            {
                return mDettaglioNoteCreditoRicevuteRighe;
            }
            set
            {
                if (mDettaglioNoteCreditoRicevuteRighe != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioNoteCreditoRicevuteRighe");
                    mDettaglioNoteCreditoRicevuteRighe = value;
                    RaiseNotifyPropertyChanged("DettaglioNoteCreditoRicevuteRighe");
                }
            }
        }

        /// <summary>
        /// Page of delivery notes issued to the supplier, paired with
        /// DettaglioDDTEmessiFornitoreRighe.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioDDTEmessiFornitore
        {
            get
            {
                return mDettaglioDDTEmessiFornitore;
            }
            set
            {
                if (mDettaglioDDTEmessiFornitore != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioDDTEmessiFornitore");
                    mDettaglioDDTEmessiFornitore = value;
                    RaiseNotifyPropertyChanged("DettaglioDDTEmessiFornitore");
                }
            }
        }
        /// <summary>
        /// Rows page for DettaglioDDTEmessiFornitore, set and notified on its own.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioDDTEmessiFornitoreRighe
        {
            get
            {
                return mDettaglioDDTEmessiFornitoreRighe;
            }
            set
            {
                if (mDettaglioDDTEmessiFornitoreRighe != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioDDTEmessiFornitoreRighe");
                    mDettaglioDDTEmessiFornitoreRighe = value;
                    RaiseNotifyPropertyChanged("DettaglioDDTEmessiFornitoreRighe");
                }
            }
        }

        /// <summary>
        /// Processing orders page, paired with DettaglioOrdiniLavorazioneRighe.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioOrdiniLavorazione
        {
            get
            {
                return mDettaglioOrdiniLavorazione;
            }
            set
            {
                if (mDettaglioOrdiniLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOrdiniLavorazione");
                    mDettaglioOrdiniLavorazione = value;
                    RaiseNotifyPropertyChanged("DettaglioOrdiniLavorazione");
                }
            }
        }

        /// <summary>
        /// Rows page for DettaglioOrdiniLavorazione, set and notified on its own.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioOrdiniLavorazioneRighe
        {
            get
            {
                return mDettaglioOrdiniLavorazioneRighe;
            }
            set
            {
                if (mDettaglioOrdiniLavorazioneRighe != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOrdiniLavorazioneRighe");
                    mDettaglioOrdiniLavorazioneRighe = value;
                    RaiseNotifyPropertyChanged("DettaglioOrdiniLavorazioneRighe");
                }
            }
        }

        /// <summary>
        /// Payments in progress page; it has no rows page, so all of its data lives in this single
        /// property.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioPagamentiInCorso
        {
            get
            {
                return mDettaglioPagamentiInCorso;
            }
            set
            {
                if (mDettaglioPagamentiInCorso != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioPagamentiInCorso");
                    mDettaglioPagamentiInCorso = value;
                    RaiseNotifyPropertyChanged("DettaglioPagamentiInCorso");
                }
            }
        }

        /// <summary>
        /// Il tipo di anagrafica associato a questa entità.
        /// </summary>
        [DataMember]
        public override Pellarex.Enum.TipoAnagrafica TipoAnagrafica
        {
            get
            {
                // A constant with no setter, so every instance reports Fornitore whatever data it
                // holds.
                return Pellarex.Enum.TipoAnagrafica.Fornitore;
            }
        }
        /// <summary>
        /// Il tipo del registro associato all'entità: in questo caso è Acquisti.
        /// </summary>
        [DataMember]
        public override Pellarex.Enum.TipoRegistro TipoRegistro
        {
            get
            {
                // No setter exists, so neither callers nor deserialized data can change this
                // value.
                return Pellarex.Enum.TipoRegistro.Acquisti;
            }
        }

        /// <summary>
        /// La stored procedure che estrae i dati del fatturato.
        /// </summary>
        [DataMember]
        public override string StoredProcedureFatturato
        {
            get
            {
                // Fixed name of the stored procedure for supplier revenue; renaming the procedure
                // in the database requires changing this literal too.
                return "CRMAnalisiFatturatoFornitore";
            }
        }
        #endregion

        #region METODI PUBBLICI
        #endregion

        #region METODI PRIVATI
        #endregion

        #region EVENTI
        #endregion

        /// <summary>Validazione dell'entità</summary>
        protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
        {
            // None of the page properties are checked here; messageList receives only what the
            // base validation adds.
            base.OnIsValid(messageList);
        }
    }
}
