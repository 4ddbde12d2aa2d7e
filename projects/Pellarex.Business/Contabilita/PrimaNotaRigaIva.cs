/*
 * Holds one VAT row of an accounting entry as an updatable entity whose properties map to table
 * columns and are serialized under short data member names. Each ordinary setter compares the new
 * value with its backing field, and only on a difference raises the changing notification, stores
 * the value, then raises the changed notification. The two "Modificata/Modificato" properties
 * store nothing of their own: a nonzero write is passed on to the Imposta or Indetraibile setter.
 * Most amounts come in pairs, a plain one and a VB one, each kept in its own field with no
 * arithmetic linking them.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Implementa un aggiornabile per le righe iva di prima nota
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class PrimaNotaRigaIva : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields start at their type defaults (0, false, null, the enum's zero value), and
        /// a setter that gets a value equal to the field raises no notification.
        /// </summary>
        private int mIdPrimaNota;
        private int mIdRiga;
        /// <summary>
        /// NumeroRiga is a short, so only row numbers from -32768 to 32767 fit.
        /// </summary>
        private short mNumeroRiga;
        private string mCodiceIva;
        private decimal mImponibile;
        /// <summary>
        /// The ImpostaModificata property never assigns this field and nothing else in the class
        /// does, so reads of that property return this initial 0.
        /// </summary>
        private decimal mImpostaModificata = 0;
        private decimal mImposta;
        private decimal mIndetraibile;
        /// <summary>
        /// Same rule as mImpostaModificata: only the initializer writes this field, so
        /// IndetraibileModificato always reads back as 0 from this class.
        /// </summary>
        private decimal mIndetraibileModificato = 0;
        private decimal mTotale;
        private decimal mImponibileVB;
        private decimal mImpostaVB;
        private decimal mIndetraibileVB;
        private decimal mTotaleVB;
        private bool mMonteAcquisti;
        private bool mReverseCharge;
        private string mDescrizione;
        private decimal mIvaACosto;
        private decimal mIvaACostoVB;
        private bool mPlafondSuAcquisti;
        /// <summary>
        /// Any value of the enum type, including values not declared in it, is accepted, because
        /// the setter only checks for a change.
        /// </summary>
        private Pellarex.Enum.TipoFiscalitaAgevolata mTipoBlackList;
        private bool mTipoNonImponibile;

        /// <summary>
        /// Id della ipdotetica fattura esportata in conta
        /// </summary>
        [DataMember(Name = "R33")]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                // The guard stops duplicate notifications: assigning the current id again leaves
                // the field alone and raises nothing.
                if (mIdPrimaNota != value)
                {
                    // The changing notification comes before the assignment, so a listener can
                    // still read the old value; the changed notification comes after it, when the
                    // new value is visible.
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        /// <summary>
        /// Id della riga in questione dell'ipotetica fattura esportata.
        /// per alcuni tipi di fattura esportata, come le note di credito,
        /// sernve aggiornare un precedente record presente in tabella,
        /// quindi la chiave di questa tabella sono IdPrimaNota e IdRiga.
        /// </summary>
        [DataMember(Name = "R34")]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Numero di riga dell'evenutale iva predisposta sulla riga di prima nota e questa rapppresenta
        /// </summary>
        [DataMember(Name = "R35")]
        [Column(Name = "NumeroRiga")]
        public short NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                // Comparison is on the short value, so 5 followed by 5 raises nothing and 5
                // followed by 6 raises both notifications.
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Codice Iva
        /// </summary>
        [DataMember(Name = "R36")]
        [Column(Name = "CodIva")]
        public string CodiceIva
        {
            get { return mCodiceIva; }
            set
            {
                // String != compares contents, not references, and treats null and an empty string
                // as different, so assigning "" over null raises both notifications.
                if (mCodiceIva != value)
                {
                    RaiseNotifyPropertyChanging("CodiceIva");
                    mCodiceIva = value;
                    RaiseNotifyPropertyChanged("CodiceIva");
                }
            }
        }

        /// <summary>
        /// Importo dell'imponibile
        /// </summary>
        [DataMember(Name = "R37")]
        [Column(Name = "Imponibile")]
        public decimal Imponibile
        {
            get { return mImponibile; }
            set
            {
                // Decimal equality ignores scale: 100.0m equals 100.00m, so such an assignment
                // raises nothing and the field keeps its old scale.
                if (mImponibile != value)
                {
                    RaiseNotifyPropertyChanging("Imponibile");
                    mImponibile = value;
                    RaiseNotifyPropertyChanged("Imponibile");
                }
            }
        }

        /// <summary>
        /// Imposta calcolata
        /// </summary>
        [DataMember(Name = "R52")]
        [Column(Name = "ImpostaModificata")]
        public decimal ImpostaModificata
        {
            // Reads give the untouched backing field, not the value last written, because the
            // setter forwards the value to Imposta instead of storing it.
            get { return mImpostaModificata; }
            set
            {
                // Zero means no override: writing 0 leaves Imposta as it was, while writing 12.50
                // calls the Imposta setter, which raises notifications for Imposta (not for
                // ImpostaModificata) if its current value differs. With DataContractSerializer's
                // default alphabetical member order, R52 is read after R38, so a nonzero override
                // replaces the deserialized Imposta.
                if (value != 0)
                    Imposta = value;
            }
        }

        /// <summary>
        /// Imposta effettiva
        /// </summary>
        [DataMember(Name = "R38")]
        [Column(Name = "Imposta")]
        public decimal Imposta
        {
            get { return mImposta; }
            set
            {
                // This setter is also reached through ImpostaModificata, so both paths share the
                // same change check and notifications.
                if (mImposta != value)
                {
                    RaiseNotifyPropertyChanging("Imposta");
                    mImposta = value;
                    RaiseNotifyPropertyChanged("Imposta");
                }
            }
        }
        /// <summary>
        /// Importo calcolato dell'iva indetraibile
        /// </summary>
        [DataMember(Name = "R39")]
        [Column(Name = "Indetraibile")]
        public decimal Indetraibile
        {
            get { return mIndetraibile; }
            set
            {
                if (mIndetraibile != value)
                {
                    RaiseNotifyPropertyChanging("Indetraibile");
                    mIndetraibile = value;
                    RaiseNotifyPropertyChanged("Indetraibile");
                }
            }
        }

        /// <summary>
        /// Importo calcolato dell'iva indetraibile
        /// </summary>
        [DataMember(Name = "R53")]
        [Column(Name = "IndetraibileModificato")]
        public decimal IndetraibileModificato
        {
            // Same pattern as ImpostaModificata: the getter returns the never-assigned backing
            // field, not the last value written.
            get { return mIndetraibileModificato; }
            set
            {
                // A nonzero value goes through the Indetraibile setter, and 0 is ignored, so
                // Indetraibile can only be set to zero directly. Under DataContractSerializer's
                // default ordering R53 comes after R39, so a nonzero serialized value overrides
                // Indetraibile.
                if (value != 0)
                    Indetraibile = value;
            }
        }

        /// <summary>
        /// Importo totale dell'iva relativa al riperiizionamento sull'imponibile.
        /// </summary>
        [DataMember(Name = "R40")]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            // Totale is stored as given: the class does not derive it from Imponibile, Imposta or
            // Indetraibile, so callers must keep them consistent.
            get { return mTotale; }
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }



        /// <summary>
        /// Importo dell'imponibile
        /// </summary>
        [DataMember(Name = "R41")]
        [Column(Name = "ImponibileVB")]
        public decimal ImponibileVB
        {
            // The VB amounts have their own fields and checks; changing ImponibileVB does not
            // touch Imponibile and the other way round.
            get { return mImponibileVB; }
            set
            {
                if (mImponibileVB != value)
                {
                    RaiseNotifyPropertyChanging("ImponibileVB");
                    mImponibileVB = value;
                    RaiseNotifyPropertyChanged("ImponibileVB");
                }
            }
        }

        /// <summary>
        /// Importo dell'imposta
        /// </summary>
        [DataMember(Name = "R42")]
        [Column(Name = "ImpostaVB")]
        public decimal ImpostaVB
        {
            get { return mImpostaVB; }
            set
            {
                if (mImpostaVB != value)
                {
                    RaiseNotifyPropertyChanging("ImpostaVB");
                    mImpostaVB = value;
                    RaiseNotifyPropertyChanged("ImpostaVB");
                }
            }
        }

        /// <summary>
        /// Importo calcolato dell'iva indetraibile
        /// </summary>
        [DataMember(Name = "R43")]
        [Column(Name = "IndetraibileVB")]
        public decimal IndetraibileVB
        {
            get { return mIndetraibileVB; }
            set
            {
                if (mIndetraibileVB != value)
                {
                    RaiseNotifyPropertyChanging("IndetraibileVB");
                    mIndetraibileVB = value;
                    RaiseNotifyPropertyChanged("IndetraibileVB");
                }
            }
        }

        /// <summary>
        /// Importo dell'iv risultatnet dalla sommatoria del valore imponibile e dell'imposta
        /// </summary>
        [DataMember(Name = "R44")]
        [Column(Name = "TotaleVB")]
        public decimal TotaleVB
        {
            // Like Totale, TotaleVB is a stored value, not a sum computed from ImponibileVB and
            // ImpostaVB.
            get { return mTotaleVB; }
            set
            {
                if (mTotaleVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleVB");
                    mTotaleVB = value;
                    RaiseNotifyPropertyChanged("TotaleVB");
                }
            }
        }

        /// <summary>
        /// Indica se il moe dell'iva contabilizzata
        /// </summary>
        [DataMember(Name = "R45")]
        [Column(Name = "MonteAcquisti")]
        public bool MonteAcquisti
        {
            get { return mMonteAcquisti; }
            set
            {
                // Boolean flags follow the same pattern: only a switch between true and false
                // raises notifications.
                if (mMonteAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("MonteAcquisti");
                    mMonteAcquisti = value;
                    RaiseNotifyPropertyChanged("MonteAcquisti");
                }
            }
        }

        /// <summary>
        /// Indica se l'iva:
        /// è un reverse charge oppure no
        /// </summary>
        [DataMember(Name = "R46")]
        [Column(Name = "ReverseCharge")]
        public bool ReverseCharge
        {
            get { return mReverseCharge; }
            set
            {
                if (mReverseCharge != value)
                {
                    RaiseNotifyPropertyChanging("ReverseCharge");
                    mReverseCharge = value;
                    RaiseNotifyPropertyChanged("ReverseCharge");
                }
            }
        }

        /// <summary>
        /// Descrizione dell'iva utilizzata nella prima nota
        /// </summary>
        [DataMember(Name = "R47")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Importo dell'iva al costo in euro
        /// </summary>
        [DataMember(Name = "R48")]
        [Column(Name = "ACosto")]
        public decimal IvaACosto
        {
            // Maps to the ACosto column, whose name differs from the property name, so
            // column-based queries must use ACosto.
            get { return mIvaACosto; }
            set
            {
                if (mIvaACosto != value)
                {
                    RaiseNotifyPropertyChanging("IvaACosto");
                    mIvaACosto = value;
                    RaiseNotifyPropertyChanged("IvaACosto");
                }
            }
        }

        /// <summary>
        /// Importo dell'iva al costo in valuta
        /// </summary>
        [DataMember(Name = "R49")]
        [Column(Name = "ACostoVB")]
        public decimal IvaACostoVB
        {
            get { return mIvaACostoVB; }
            set
            {
                if (mIvaACostoVB != value)
                {
                    RaiseNotifyPropertyChanging("IvaACostoVB");
                    mIvaACostoVB = value;
                    RaiseNotifyPropertyChanged("IvaACostoVB");
                }
            }
        }

        /// <summary>
        /// Indica se è soggetta alla verifica del plafon
        /// </summary>
        [DataMember(Name = "R50")]
        [Column(Name = "PlafondSuAcquisti")]
        public bool PlafondSuAcquisti
        {
            get { return mPlafondSuAcquisti; }
            set
            {
                if (mPlafondSuAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("PlafondSuAcquisti");
                    mPlafondSuAcquisti = value;
                    RaiseNotifyPropertyChanged("PlafondSuAcquisti");
                }
            }
        }

        /// <summary>
        /// Indica se l'acquisto è fatto da un soggetto che adoara a un reigme fiscale agevolata
        /// </summary>
        [DataMember(Name = "R51")]
        [Column(Name = "TipoBlackList")]
        public Pellarex.Enum.TipoFiscalitaAgevolata TipoBlackList
        {
            // The property name and its TipoBlackList column differ in meaning from the enum type
            // TipoFiscalitaAgevolata; go by the type when assigning values.
            get { return mTipoBlackList; }
            set
            {
                // Enum values are compared by their underlying numbers, so any number different
                // from the current one raises both notifications.
                if (mTipoBlackList != value)
                {
                    RaiseNotifyPropertyChanging("TipoBlackList");
                    mTipoBlackList = value;
                    RaiseNotifyPropertyChanged("TipoBlackList");
                }
            }
        }

        /// <summary>
        /// Indica se l'iva è di tipo non imponibile
        /// </summary>
        [DataMember]
        [Column(Name = "TipoNonImponibile")]
        public bool TipoNonImponibile
        {
            // Its DataMember has no Name, so unlike the other members it is serialized as
            // TipoNonImponibile rather than a short R code, while the column name is the same.
            get { return mTipoNonImponibile; }
            set
            {
                // Notification names are plain string literals, so renaming this or any other
                // property means updating the literals passed to both Raise calls to match.
                if (mTipoNonImponibile != value)
                {
                    RaiseNotifyPropertyChanging("TipoNonImponibile");
                    mTipoNonImponibile = value;
                    RaiseNotifyPropertyChanged("TipoNonImponibile");
                }
            }
        }
    }
}
