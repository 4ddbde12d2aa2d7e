/*
 * Abstract base for the header of an importable supplier document, stored as an EstroAF temp-table
 * item and exposed through data-contract serialization. Every property wraps a private field and
 * maps through EstroAF.Column to a column name, which mostly matches the property but differs for
 * Reparto, NostroRiferimento and VostroRiferimento. Each setter raises the changing notification,
 * writes the field and raises the changed notification, in that order, and does so only when the
 * new value differs from the stored one. Notifications always carry the property name, not the
 * column name. No setter validates its input, so dates, codes and flags are kept exactly as
 * assigned.
 */
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    /// <summary>
    ///  Classe che rappresenta la testa di un documento importabile per le variazioni distinta transportrt
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class TestaImportatoreFornitore : EstroAF.AbstractTempTableItem
    {
        #region Field
        /// <summary>
        /// Private state behind the properties; without DataMember on the fields, only the
        /// properties take part in serialization, and each field stays at its type default until
        /// assigned.
        /// </summary>
        private int mIdDoc;
        /// <summary>
        /// Same enum type the TipoDocumento property exposes as Pellarex.Enum.TipologiaDocumento,
        /// since the getter returns it directly.
        /// </summary>
        private Enum.TipologiaDocumento mTipoDocumento;
        private int mPriorita;
        private System.DateTime mDataEvasione;
        private System.DateTime mDataDocumento;
        private string mNumeroDocumento;
        private string mCodDivisa;
        private bool mLeads;
        private string mRagioneSociale;
        private string mCodiceCIG;
        private string mCodiceCUP;
        private string mReparto;
        private bool mChiusuraAValore;
        private string mCodArea;
        private string mNostroRiferimento;
        private string mVostroRiferimento;

        #endregion Field

        #region Properties 

        /// <summary>
        /// ID Documento
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return this.mIdDoc; }
            set
            {
                // Value comparison on int: assigning the current id again raises no notification
                // at all.
                if (!this.mIdDoc.Equals(value))
                {
                    // Fired before mIdDoc changes, so a handler reading IdDoc here still gets the
                    // old id.
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        ///  Tipo Documento/Modulo
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                // Enum equality compares the underlying number, so an undefined value cast to
                // TipologiaDocumento is accepted and stored.
                if (!this.mTipoDocumento.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        ///  Priorità del documento
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "Priorita")]
        public int Priorita
        {
            get { return this.mPriorita; }
            set
            {
                // No range is enforced: zero, negative or very large priorities are stored as
                // given.
                if (!this.mPriorita.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("Priorita");
                    this.mPriorita = value;
                    this.RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// Data Evasione
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "DataEvasione")]
        public System.DateTime DataEvasione
        {
            get { return this.mDataEvasione; }
            set
            {
                // DataEvasione and DataDocumento are set independently; nothing requires the
                // evasion date to follow the document date. DateTime.Equals compares ticks only,
                // so a differing Kind alone is not stored.
                if (!this.mDataEvasione.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("DataEvasione");
                    this.mDataEvasione = value;
                    this.RaiseNotifyPropertyChanged("DataEvasione");
                }
            }
        }

        /// <summary>
        ///  Data Documento
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "DataDocumento")]
        public System.DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                if (!this.mDataDocumento.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Numero Documento
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                // NumeroDocumento is text compared ordinally, so "10" and "010" are different
                // numbers here and switching between them raises both notifications.
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Codice della Divisa
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "CodDivisa")]
        public string CodDivisa
        {
            get { return this.mCodDivisa; }
            set
            {
                // Null and "" count as different currency codes, so clearing a null code to ""
                // still notifies.
                if (this.mCodDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDivisa");
                    this.mCodDivisa = value;
                    this.RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }

        /// <summary>
        /// Leads del documento Indica se il documento è stato generato dal processo LEADS
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "Leads")]
        public bool Leads
        {
            get { return this.mLeads; }
            set
            {
                // A bool setter notifies only on an actual flip; writing true over true does
                // nothing.
                if (!this.mLeads.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("Leads");
                    this.mLeads = value;
                    this.RaiseNotifyPropertyChanged("Leads");
                }
            }
        }

        /// <summary>
        /// Ragione Sociale del Terzista
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Codice CIG (Codice Identificativo della Gara) del fornitore
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "CodiceCIG")]
        public string CodiceCIG
        {
            get { return this.mCodiceCIG; }
            set
            {
                // The CIG code is stored without any check of length or format; only content
                // inequality decides whether the setter acts.
                if (this.mCodiceCIG != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCIG");
                    this.mCodiceCIG = value;
                    this.RaiseNotifyPropertyChanged("CodiceCIG");
                }
            }
        }

        /// <summary>
        /// Codice CUP (Codice Unico di Progetto) del fornitore
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "CodiceCUP")]
        public string CodiceCUP
        {
            get { return this.mCodiceCUP; }
            set
            {
                // Same rule as CodiceCIG: any string, null included, is accepted.
                if (this.mCodiceCUP != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCUP");
                    this.mCodiceCUP = value;
                    this.RaiseNotifyPropertyChanged("CodiceCUP");
                }
            }
        }

        /// <summary>
        /// Codice Reparto del Terzista
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "CodReparto")]
        public string Reparto
        {
            // Bound to column CodReparto, while notifications use "Reparto"; code that maps column
            // names to property names must handle this pair.
            get { return this.mReparto; }
            set
            {
                if (this.mReparto != value)
                {
                    // Uses the property name, not the column name, so listeners key on "Reparto".
                    this.RaiseNotifyPropertyChanging("Reparto");
                    this.mReparto = value;
                    this.RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        /// <summary>
        /// Chiusura a Valore
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "ChiusuraAValore")]
        public bool ChiusuraAValore
        {
            get { return this.mChiusuraAValore; }
            set
            {
                // ChiusuraAValore is a plain flag; nothing in this class reads it or changes other
                // properties when it flips.
                if (!this.mChiusuraAValore.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("ChiusuraAValore");
                    this.mChiusuraAValore = value;
                    this.RaiseNotifyPropertyChanged("ChiusuraAValore");
                }
            }
        }

        /// <summary>
        /// Codice Area
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "CodArea")]
        public string CodArea
        {
            get { return this.mCodArea; }
            set
            {
                // Ordinal content comparison: changing only the case of the area code counts as a
                // change.
                if (this.mCodArea != value)
                {
                    this.RaiseNotifyPropertyChanging("CodArea");
                    this.mCodArea = value;
                    this.RaiseNotifyPropertyChanged("CodArea");
                }
            }
        }

        /// <summary>
        /// Nostro Riferimento
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "NostroRif")]
        public string NostroRiferimento
        {
            // Stored under column NostroRif while notifications name it "NostroRiferimento".
            get { return this.mNostroRiferimento; }
            set
            {
                if (this.mNostroRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("NostroRiferimento");
                    this.mNostroRiferimento = value;
                    this.RaiseNotifyPropertyChanged("NostroRiferimento");
                }
            }
        }

        /// <summary>
        /// Vostro Riferimento
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "VostroRif")]
        public string VostroRiferimento
        {
            // Column VostroRif pairs with the notification name "VostroRiferimento", mirroring
            // NostroRiferimento.
            get { return this.mVostroRiferimento; }
            set
            {
                if (this.mVostroRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("VostroRiferimento");
                    this.mVostroRiferimento = value;
                    this.RaiseNotifyPropertyChanged("VostroRiferimento");
                }
            }
        }
        #endregion Properties 
    }
}
