/*
 * Abstract base for an importable supplier item that joins header and row data in one EstroAF
 * temp-table item, repeating properties defined separately in the header and row bases. Each
 * property keeps a private field, maps through EstroAF.Column to a column of the same name and is
 * serialized via DataMember. Every setter compares the new value with the stored one and, only on
 * a difference, raises the changing notification, writes the field and raises the changed
 * notification, in that order. Equal assignments are silent, and no setter validates ranges, nulls
 * or consistency between fields, so any combination of header and row values can be stored.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe che rappresenta la testa di un documento importabile (Riga + Testa)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class TestaRigaImportatoreFornitore : EstroAF.AbstractTempTableItem
    {
        #region Field
        /// <summary>
        /// Fields hold the data; only the properties are DataMember, so these are not serialized
        /// directly and start at their type defaults until set.
        /// </summary>
        private int mIdDoc;
        /// <summary>
        /// Fully qualified here, matching the type returned by the TipoRiga property.
        /// </summary>
        private Pellarex.Enum.TipoRigaDocumento mTipoRiga;
        private int mNrRiga;
        private int mPriorita;
        private System.DateTime mDataPresConsegna;
        private System.DateTime mDataDocumento;
        private string mNumeroDocumento;
        private string mCodDivisa;
        private string mCodArt;
        private string mDescrizione;
        private string mArticoloControparte;
        private string mCodUnMis;
        private decimal mQta;
        private decimal mQtaDaEvadere;
        private decimal mValoreUnitario;
        private string mRagioneSociale;
        private string mCodiceCIG;
        private string mCodiceCUP;
        /// <summary>
        /// Totale and ValoreEvaso are plain stored amounts, not computed from quantity and unit
        /// value.
        /// </summary>
        private decimal mTotale;
        private decimal mValoreEvaso;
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
                // Value comparison on int: re-assigning the same document id raises no
                // notification.
                if (!this.mIdDoc.Equals(value))
                {
                    // Raised before the write, so handlers reading IdDoc still see the old id; the
                    // changed notification follows once the field holds the new one.
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Tipo della riga
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "TipoRiga")]
        public Pellarex.Enum.TipoRigaDocumento TipoRiga
        {
            get { return this.mTipoRiga; }
            set
            {
                // Enum equality uses the underlying number; any integer cast to TipoRigaDocumento,
                // defined or not, is accepted.
                if (!this.mTipoRiga.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    this.mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Numero della riga
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return this.mNrRiga; }
            set
            {
                // No uniqueness or ordering check: two items can carry the same NrRiga.
                if (!this.mNrRiga.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Priorità del documento
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "Priorita")]
        public int Priorita
        {
            get { return this.mPriorita; }
            set
            {
                // Priorita is stored without range checks; zero and negatives pass.
                if (!this.mPriorita.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("Priorita");
                    this.mPriorita = value;
                    this.RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// Data di Presunta consegna
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "DataPresConsegna")]
        public System.DateTime DataPresConsegna
        {
            get { return this.mDataPresConsegna; }
            set
            {
                // DateTime.Equals compares ticks only, so a value differing just in Kind is
                // treated as unchanged and not written.
                if (!this.mDataPresConsegna.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("DataPresConsegna");
                    this.mDataPresConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresConsegna");
                }
            }
        }

        /// <summary>
        /// Data Documento
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "DataDocumento")]
        public System.DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                // Independent of DataPresConsegna; no rule keeps the expected delivery after the
                // document date.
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
                // Ordinal string comparison: "A1" and "a1" are different document numbers and null
                // differs from "".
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
                // Currency code stored as text with no lookup or length check.
                if (this.mCodDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDivisa");
                    this.mCodDivisa = value;
                    this.RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }

        /// <summary>
        /// Codice dell'articolo
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "CodArt")]
        public string CodArt
        {
            get { return this.mCodArt; }
            set
            {
                // Case matters in the comparison, so changing only the article code's casing
                // notifies.
                if (this.mCodArt != value)
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    this.mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        /// <summary>
        /// Descrizione del dettaglio
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                // Null and "" are distinct here, so clearing a null description to "" raises both
                // notifications.
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Dipendende dal cliente
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "ArticoloControparte")]
        public string ArticoloControparte
        {
            get { return this.mArticoloControparte; }
            set
            {
                // Kept separate from CodArt; nothing links the two codes.
                if (this.mArticoloControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloControparte");
                    this.mArticoloControparte = value;
                    this.RaiseNotifyPropertyChanged("ArticoloControparte");
                }
            }
        }

        /// <summary>
        /// Unità di misura dell'articolo, nella quale la quantità è espressa
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get { return this.mCodUnMis; }
            set
            {
                // The unit is only stored; Qta is not converted when CodUnMis changes.
                if (this.mCodUnMis != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnMis");
                    this.mCodUnMis = value;
                    this.RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        /// <summary>
        /// Quantità
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "Qta")]
        public decimal Qta
        {
            get { return this.mQta; }
            set
            {
                // Decimal equality is numeric: 2.0m and 2.00m are equal, so assigning 2.00m over
                // 2.0m neither notifies nor updates the stored scale.
                if (!this.mQta.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("Qta");
                    this.mQta = value;
                    this.RaiseNotifyPropertyChanged("Qta");
                }
            }
        }

        /// <summary>
        /// Quantità da Evadere
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "QtaDaEvadere")]
        public decimal QtaDaEvadere
        {
            get { return this.mQtaDaEvadere; }
            set
            {
                // Not bounded by Qta; a stored Qta of 5 allows any QtaDaEvadere, including 7 or a
                // negative value.
                if (!this.mQtaDaEvadere.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("QtaDaEvadere");
                    this.mQtaDaEvadere = value;
                    this.RaiseNotifyPropertyChanged("QtaDaEvadere");
                }
            }
        }

        /// <summary>
        /// Valore unitario
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get { return this.mValoreUnitario; }
            set
            {
                // Changing the unit value leaves Totale as it was; both must be assigned
                // separately.
                if (!this.mValoreUnitario.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    this.mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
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
                // RagioneSociale is a header value repeated on every item, and each item's copy
                // changes on its own.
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
                // CIG code accepted in any form, null included.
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
                // Same unchecked handling as CodiceCIG.
                if (this.mCodiceCUP != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCUP");
                    this.mCodiceCUP = value;
                    this.RaiseNotifyPropertyChanged("CodiceCUP");
                }
            }
        }

        /// <summary>
        /// Totale
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "Totale")]
        public decimal Totale
        {
            get { return this.mTotale; }
            set
            {
                // Stored as given: with Qta 4 and ValoreUnitario 2.5 Totale is not set to 10 here.
                if (!this.mTotale.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("Totale");
                    this.mTotale = value;
                    this.RaiseNotifyPropertyChanged("Totale");
                }
            }
        }
        /// <summary>
        /// Valore evaso
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "ValoreEvaso")]
        public decimal ValoreEvaso
        {
            get { return this.mValoreEvaso; }
            set
            {
                // No check against Totale or QtaDaEvadere, so ValoreEvaso may exceed either.
                if (!this.mValoreEvaso.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("ValoreEvaso");
                    this.mValoreEvaso = value;
                    this.RaiseNotifyPropertyChanged("ValoreEvaso");
                }
            }
        }
        #endregion Properties 
    }
}
