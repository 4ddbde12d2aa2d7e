/*
 * Holds the per-type settings of purchase documents as change-notifying properties, each bound to
 * a storage column by Column and to a serialized element by DataMember. Every setter follows one
 * sequence: compare with the backing field, raise the changing notice, assign, then raise the
 * changed notice, so listeners hear nothing when the same value is assigned again. The document
 * family is fixed by a getter-only override rather than stored. No property validates or depends
 * on another, so they can be set in any order.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Settings for a purchase document type; the family is always Acquisto. Property names, column
    /// names and wire names often differ, so keep all three when renaming.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ProprietaDocumentoAcquistoEntity : ProprietaDocumentoOperativoEntity
    {
        /// <summary>
        /// Backing fields hold the CLR defaults until loaded or set: false for the flags, the zero
        /// member for the enums and null for the code string. None is initialised here.
        /// </summary>
        private bool mNoteControparteInTesta;
        /// <summary>
        /// As an enum this starts at its zero member, which is therefore what an instance that was
        /// never loaded reports for CondizionePagamentoFE.
        /// </summary>
        private Pellarex.Enum.CondizionePagamentoFE mCondizionePagamentoFE;
        private bool mUtilizzaDataRegistrazioneInConsegna;
        private bool mDuplicaParcelle;
        /// <summary>
        /// Four fields of the same enum type back four independent settings, and nothing ties them
        /// together or keeps their values distinct.
        /// </summary>
        private Pellarex.Enum.TipoDefaultContropartitaPercipiente mTipoContropartitaPercipiente;
        private Pellarex.Enum.TipoDefaultContropartitaPercipiente mTipoContropartitaPercipiente2;
        private Pellarex.Enum.TipoDefaultContropartitaPercipiente mTipoContropartitaPercipiente3;
        private Pellarex.Enum.TipoDefaultContropartitaPercipiente mTipoContropartitaPercipiente4;
        /// <summary>
        /// The only reference-typed setting, so callers reading ContropartitaPercipiente must be
        /// ready for null.
        /// </summary>
        private string mContropartitaPercipiente;
        /// <summary>
        /// Three supplier-type slots, each independent; assigning one neither clears nor checks the
        /// others.
        /// </summary>
        private Pellarex.Enum.TipoFornitoreAcquisto mTipoFornitore1;
        private Pellarex.Enum.TipoFornitoreAcquisto mTipoFornitore2;
        private Pellarex.Enum.TipoFornitoreAcquisto mTipoFornitore3;
        private bool mChiusuraAValore;
        private bool mCaricaDettagliAutomatici;
        private Pellarex.Enum.TipoProvenienza mProvenienza;
        private bool mContoLavoro;
        /// <summary>
        /// Also exposed through the ChiusuraRDAsuRDO property under wire name PA17.
        /// </summary>
        [DataMember]
        private bool mChiusuraRDAsuRDO;



        /// <summary>
        /// Getter-only, so the shown code never reads this value from a column or writes it to one,
        /// and it cannot differ between instances.
        /// </summary>
        public override Pellarex.Enum.TipoFamigliaDocumento TipoFamiglia
        {
            // Returns CicloPassivo, the same family OrdineAFornitoreEntity reports, whatever
            // settings are loaded.
            get { return Pellarex.Enum.TipoFamigliaDocumento.CicloPassivo; }
        }

        #region Proprietà

        /// <summary>
        /// The column is NoteFornitoriInTesta. Without a Name, the wire name is the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "NoteFornitoriInTesta")]
        public bool NoteControparteInTesta
        {
            get
            {
                // Returns the backing field directly, with no lazy loading or computation.
                return mNoteControparteInTesta;
            }
            set
            {
                // Compares before notifying, so reassigning the current value, for example true
                // over true, raises no events and leaves change tracking untouched.
                if (mNoteControparteInTesta != value)
                {
                    // The changing notice is raised while the field still holds the old value, and
                    // the changed notice only after assignment. Swapping these steps would let
                    // listeners see the new value too early or the old value too late.
                    base.RaiseNotifyPropertyChanging("NoteControparteInTesta");
                    mNoteControparteInTesta = value;
                    base.RaiseNotifyPropertyChanged("NoteControparteInTesta");
                }
            }
        }

        /// <summary>
        /// Indica la Condizione di Pagamento da riportare nella Fattura Elettronica
        /// </summary>
        [DataMember]
        [Column(Name = "CondizionePagamentoFE")]
        public Pellarex.Enum.CondizionePagamentoFE CondizionePagamentoFE
        {
            get
            {
                return mCondizionePagamentoFE;
            }
            set
            {
                // Enum comparison uses the underlying numeric value, so two members sharing a
                // number count as equal and raise nothing.
                if (mCondizionePagamentoFE != value)
                {
                    base.RaiseNotifyPropertyChanging("CondizionePagamentoFE");
                    mCondizionePagamentoFE = value;
                    base.RaiseNotifyPropertyChanged("CondizionePagamentoFE");
                }
            }
        }




        /// <summary>
        /// PA codes are the wire names. Without an explicit Order, DataContract serializes members
        /// alphabetically, so these codes set the element order.
        /// </summary>
        [DataMember(Name="PA01")]
        [Column(Name = "UtilizzaDataRegInConsegna")]
        public bool UtilizzaDataRegistrazioneInConsegna
        {
            get
            {
                return mUtilizzaDataRegistrazioneInConsegna;
            }
            set
            {
                if (mUtilizzaDataRegistrazioneInConsegna != value)
                {
                    base.RaiseNotifyPropertyChanging("UtilizzaDataRegistrazioneInConsegna");
                    mUtilizzaDataRegistrazioneInConsegna = value;
                    base.RaiseNotifyPropertyChanged("UtilizzaDataRegistrazioneInConsegna");
                }
            }
        }

        /// <summary>
        /// Wire name PA02 with a column matching the property name. Renaming the property alone
        /// leaves both the column and the wire element as they are.
        /// </summary>
        [DataMember(Name="PA02")]
        [Column(Name = "DuplicaParcelle")]
        public bool DuplicaParcelle
        {
            get
            {
                return mDuplicaParcelle;
            }
            set
            {
                if (mDuplicaParcelle != value)
                {
                    base.RaiseNotifyPropertyChanging("DuplicaParcelle");
                    mDuplicaParcelle = value;
                    base.RaiseNotifyPropertyChanged("DuplicaParcelle");
                }
            }
        }

        /// <summary>
        /// The first of four parallel settings sharing the same enum; PA05, PA06, PA07 and PA09
        /// carry them in that order.
        /// </summary>
        [DataMember(Name = "PA05")]
        [Column(Name = "TipoContropartitaPercipiente")]
        public Pellarex.Enum.TipoDefaultContropartitaPercipiente TipoContropartitaPercipiente
        {
            get
            {
                return mTipoContropartitaPercipiente;
            }
            set
            {
                if (mTipoContropartitaPercipiente != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoContropartitaPercipiente");
                    mTipoContropartitaPercipiente = value;
                    base.RaiseNotifyPropertyChanged("TipoContropartitaPercipiente");
                }
            }
        }

        /// <summary>
        /// The second of the four counterpart-type settings, stored in column
        /// TipoContropartitaPercipiente2.
        /// </summary>
        [DataMember(Name = "PA06")]
        [Column(Name = "TipoContropartitaPercipiente2")]
        public Pellarex.Enum.TipoDefaultContropartitaPercipiente TipoContropartitaPercipiente2
        {
            get
            {
                return mTipoContropartitaPercipiente2;
            }
            set
            {
                if (mTipoContropartitaPercipiente2 != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoContropartitaPercipiente2");
                    mTipoContropartitaPercipiente2 = value;
                    base.RaiseNotifyPropertyChanged("TipoContropartitaPercipiente2");
                }
            }
        }

        /// <summary>
        /// The third counterpart-type setting, stored and notified independently of the other
        /// three.
        /// </summary>
        [DataMember(Name = "PA07")]
        [Column(Name = "TipoContropartitaPercipiente3")]
        public Pellarex.Enum.TipoDefaultContropartitaPercipiente TipoContropartitaPercipiente3
        {
            get
            {
                return mTipoContropartitaPercipiente3;
            }
            set
            {
                if (mTipoContropartitaPercipiente3 != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoContropartitaPercipiente3");
                    mTipoContropartitaPercipiente3 = value;
                    base.RaiseNotifyPropertyChanged("TipoContropartitaPercipiente3");
                }
            }
        }

        /// <summary>
        /// This fourth setting uses PA09, while PA08 belongs to ContropartitaPercipiente, so code
        /// order does not follow property order.
        /// </summary>
        [DataMember(Name = "PA09")]
        [Column(Name = "TipoContropartitaPercipiente4")]
        public Pellarex.Enum.TipoDefaultContropartitaPercipiente TipoContropartitaPercipiente4
        {
            get
            {
                return mTipoContropartitaPercipiente4;
            }
            set
            {
                if (mTipoContropartitaPercipiente4 != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoContropartitaPercipiente4");
                    mTipoContropartitaPercipiente4 = value;
                    base.RaiseNotifyPropertyChanged("TipoContropartitaPercipiente4");
                }
            }
        }



        /// <summary>
        /// Stored as a code string in CodContropartitaPercipiente; null is accepted and nothing
        /// validates it here.
        /// </summary>
        [DataMember(Name = "PA08")]
        [Column(Name = "CodContropartitaPercipiente")]
        public string ContropartitaPercipiente
        {
            get
            {                              

                // Returns the stored code as it is, with no trimming or lookup, so null stays
                // null.
                return mContropartitaPercipiente;
            }
            set
            {
                // String != compares by value and ordinally, so null and an empty string differ
                // and switching between them raises both notices. A change of case, such as "abc"
                // to "ABC", also counts as a change.
                if (mContropartitaPercipiente != value)
                {
                    base.RaiseNotifyPropertyChanging("ContropartitaPercipiente");
                    mContropartitaPercipiente = value;
                    base.RaiseNotifyPropertyChanged("ContropartitaPercipiente");
                }
            }
        }

        /// <summary>
        /// The first of three supplier-type settings, PA10 to PA12, mapped to columns
        /// TipoFornitoreAcquisto1 to 3.
        /// </summary>
        [DataMember(Name = "PA10")]
        [Column(Name = "TipoFornitoreAcquisto1")]
        public Pellarex.Enum.TipoFornitoreAcquisto TipoFornitore1
        {
            get
            {
                return mTipoFornitore1;
            }
            set
            {
                if (mTipoFornitore1 != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoFornitore1");
                    mTipoFornitore1 = value;
                    base.RaiseNotifyPropertyChanged("TipoFornitore1");
                }
            }
        }

        /// <summary>
        /// The second supplier-type slot, stored in column TipoFornitoreAcquisto2.
        /// </summary>
        [DataMember(Name = "PA11")]
        [Column(Name = "TipoFornitoreAcquisto2")]
        public Pellarex.Enum.TipoFornitoreAcquisto TipoFornitore2
        {
            get
            {
                return mTipoFornitore2;
            }
            set
            {
                if (mTipoFornitore2 != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoFornitore2");
                    mTipoFornitore2 = value;
                    base.RaiseNotifyPropertyChanged("TipoFornitore2");
                }
            }
        }

        /// <summary>
        /// The third and last supplier-type slot, stored in column TipoFornitoreAcquisto3.
        /// </summary>
        [DataMember(Name = "PA12")]
        [Column(Name = "TipoFornitoreAcquisto3")]
        public Pellarex.Enum.TipoFornitoreAcquisto TipoFornitore3
        {
            get
            {
                return mTipoFornitore3;
            }
            set
            {
                if (mTipoFornitore3 != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoFornitore3");
                    mTipoFornitore3 = value;
                    base.RaiseNotifyPropertyChanged("TipoFornitore3");
                }
            }
        }

        /// <summary>
        /// OrdineAFornitoreEntity.SetProprieta copies this when defaults apply. On the order it
        /// limits lines to services or notes.
        /// </summary>
        [DataMember(Name = "PA13")]
        [Column(Name = "ChiusuraAValore")]
        public bool ChiusuraAValore
        {
            get
            {
                return mChiusuraAValore;
            }
            set
            {
                // Only a real flip, false to true or true to false, raises the notices below.
                if (mChiusuraAValore != value)
                {
                    base.RaiseNotifyPropertyChanging("ChiusuraAValore");
                    mChiusuraAValore = value;
                    base.RaiseNotifyPropertyChanged("ChiusuraAValore");
                }
            }
        }


        /// <summary>
        /// Plain flag with no validation; the column name matches the property.
        /// </summary>
        [DataMember(Name = "PA14")]
        [Column(Name = "CaricaDettagliAutomatici")]
        public bool CaricaDettagliAutomatici
        {
            get
            {
                return mCaricaDettagliAutomatici;
            }
            set
            {
                if (mCaricaDettagliAutomatici != value)
                {
                    base.RaiseNotifyPropertyChanging("CaricaDettagliAutomatici");
                    mCaricaDettagliAutomatici = value;
                    base.RaiseNotifyPropertyChanged("CaricaDettagliAutomatici");
                }
            }
        }

        /// <summary>
        /// Enum stored in column Provenienza; an unset value is the enum's zero member.
        /// </summary>
        [DataMember(Name = "PA15")]
        [Column(Name = "Provenienza")]
        public Pellarex.Enum.TipoProvenienza Provenienza
        {
            get
            {
                return mProvenienza;
            }
            set
            {
                // Notices fire on any numeric difference, including numbers that are not named
                // members of the enum, because nothing here restricts the range.
                if (mProvenienza != value)
                {
                    base.RaiseNotifyPropertyChanging("Provenienza");
                    mProvenienza = value;
                    base.RaiseNotifyPropertyChanged("Provenienza");
                }
            }
        }

        /// <summary>
        /// Plain flag mapped to column ContoLavoro under wire name PA16.
        /// </summary>
        [DataMember(Name = "PA16")]
        [Column(Name = "ContoLavoro")]
        public bool ContoLavoro
        {
            get
            {
                return mContoLavoro;
            }
            set
            {
                if (mContoLavoro != value)
                {
                    // Raised before assignment, so a handler that reads ContoLavoro at this point
                    // still sees the previous flag.
                    base.RaiseNotifyPropertyChanging("ContoLavoro");
                    mContoLavoro = value;
                    base.RaiseNotifyPropertyChanged("ContoLavoro");
                }
            }
        }

        /// <summary>
        /// Wire name PA17, column ChiusuraRDAsuRDO.
        /// </summary>
        [DataMember(Name = "PA17")]
        [Column(Name = "ChiusuraRDAsuRDO")]
        public bool ChiusuraRDAsuRDO
        {
            get
            {
                return mChiusuraRDAsuRDO;
            }
            set
            {
                // Follows the same compare-then-notify sequence as every other setter here.
                // Because the private field also carries DataMember, its value is serialized under
                // the field's own name as well as under PA17.
                if (mChiusuraRDAsuRDO != value)
                {
                    base.RaiseNotifyPropertyChanging("ChiusuraRDAsuRDO");
                    mChiusuraRDAsuRDO = value;
                    base.RaiseNotifyPropertyChanged("ChiusuraRDAsuRDO");
                }
            }
        }
        #endregion
    }
}
