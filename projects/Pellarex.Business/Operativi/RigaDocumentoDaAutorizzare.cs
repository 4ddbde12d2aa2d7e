/*
 * Describes one row of document data, derived from AbstractTempTableItem, holding seventeen values
 * such as TipoDocumento, IdDoc, NumeroDocumento, TotaleDocumento, StatoAutorizzazione and
 * IdPratica. Each field is exposed through a property whose setter raises a changing notification,
 * stores the value and raises a changed notification, and only when the value actually differs.
 * Every property carries a DataMember with no explicit name and a Column attribute whose name
 * sometimes differs from the property name. Its first fourteen columns match
 * RigaDocumentoDaCancellare's one for one, and it adds StatoAutorizzazione, IdAnagrafica and
 * IdPratica.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Its DataMember attributes give no Name, so the serialized member names follow the C#
    /// property names. Renaming a property here changes the serialized name, unlike in
    /// RigaDocumentoDaCancellare.
    /// </summary>
    public class RigaDocumentoDaAutorizzare : AbstractTempTableItem
    {
        #region Fields
        private TipologiaDocumento mTipoDocumento;
        private string mDescrizioneTipoDocumento;
        /// <summary>
        /// IdDoc and IdAnagrafica are Int32 and hold 0 until assigned, whereas IdPratica is a
        /// string and holds null.
        /// </summary>
        private Int32 mIdDoc;
        private string mRagioneSociale;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private string mProprieta;
        private string mProprietaDescrizione;
        private string mClasse;
        private string mBollettario;
        private string mSezionaleIva;
        /// <summary>
        /// Decimal field, holding 0 until assigned.
        /// </summary>
        private Decimal mTotaleDocumento;
        private string mDivisaDocumento;
        private DateTime mDataRegistrazione;
        /// <summary>
        /// The field's type and the property are both named StatoAutorizzazione, which C# allows.
        /// The field holds the enum's zero value until assigned.
        /// </summary>
        private StatoAutorizzazione mStatoAutorizzazione;
        private Int32 mIdAnagrafica; 
        private string mIdPratica; 
        #endregion Fields

        #region Properties
        /// <summary>
        /// The Column name here matches the property name. Where the two differ, for example
        /// Proprieta with "CodProprieta" or TotaleDocumento with "TotDocumento", the attribute
        /// carries the Column string and not the property name.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// This text sits beside TipoDocumento but is not derived from it in this class. Setting
        /// one without the other can leave them disagreeing.
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneTipoDocumento")]
        public string DescrizioneTipoDocumento
        {
            get { return mDescrizioneTipoDocumento; }
            set
            {
                if (mDescrizioneTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipoDocumento");
                    mDescrizioneTipoDocumento = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipoDocumento");
                }
            }
        }

        /// <summary>
        /// Maps to column "IdDoc", the same column used by RigaDocumentoDaCancellare.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdDoc")]
        public Int32 IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // Strings compare by value, so reassigning an equal string, even a different
                // instance, raises no notifications.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember()]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only. Assigning the same instant with another DateTimeKind is
        /// treated as no change and keeps the stored Kind.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Maps to column "CodProprieta". Its companion ProprietaDescrizione maps to
        /// "CodProprietaDescrizione" and is set independently.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodProprieta")]
        public string Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodProprietaDescrizione")]
        public string ProprietaDescrizione
        {
            get { return mProprietaDescrizione; }
            set
            {
                if (mProprietaDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaDescrizione");
                    mProprietaDescrizione = value;
                    RaiseNotifyPropertyChanged("ProprietaDescrizione");
                }
            }
        }

        /// <summary>
        /// Classe and Bollettario map to "CodClasse" and "CodBollettario", each with a "Cod" prefix
        /// that the property name lacks.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodClasse")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodBollettario")]
        public string Bollettario
        {
            get { return mBollettario; }
            set
            {
                if (mBollettario != value)
                {
                    RaiseNotifyPropertyChanging("Bollettario");
                    mBollettario = value;
                    RaiseNotifyPropertyChanged("Bollettario");
                }
            }
        }

        /// <summary>
        /// SezionaleIva keeps the same name for the property and its Column.
        /// </summary>
        [DataMember()]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                if (mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        /// <summary>
        /// Maps to "TotDocumento". Decimal equality ignores scale: with 1.0m stored, assigning
        /// 1.00m counts as unchanged, so the stored value keeps one decimal place and no
        /// notification fires.
        /// </summary>
        [DataMember()]
        [Column(Name = "TotDocumento")]
        public Decimal TotaleDocumento
        {
            get { return mTotaleDocumento; }
            set
            {
                if (mTotaleDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }

        /// <summary>
        /// Maps to column "CodDivisa". The string is stored as given, with no format check.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDivisa")]
        public string DivisaDocumento
        {
            get { return mDivisaDocumento; }
            set
            {
                if (mDivisaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DivisaDocumento");
                    mDivisaDocumento = value;
                    RaiseNotifyPropertyChanged("DivisaDocumento");
                }
            }
        }

        /// <summary>
        /// Held separately from DataDocumento. The two dates are not compared or kept in step here.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Only this row type carries the authorization state. It is compared by enum value, so
        /// reassigning the current state is silent.
        /// </summary>
        [DataMember()]
        [Column(Name = "StatoAutorizzazione")]
        public StatoAutorizzazione StatoAutorizzazione
        {
            get { return mStatoAutorizzazione; }
            set
            {
                if (mStatoAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("StatoAutorizzazione");
                    mStatoAutorizzazione = value;
                    RaiseNotifyPropertyChanged("StatoAutorizzazione");
                }
            }
        }


        /// <summary>
        /// Int32 mapped to "IdAnagrafica". Assigning 0 while the field is still at its default
        /// raises nothing.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Unlike the Int32 ids, IdPratica is a string. Null and an empty string therefore count as
        /// different values, and switching between them raises both notifications.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdPratica")]
        public string IdPratica
        {
            get { return mIdPratica; }
            set
            {
                if (mIdPratica != value)
                {
                    RaiseNotifyPropertyChanging("IdPratica");
                    mIdPratica = value;
                    RaiseNotifyPropertyChanged("IdPratica");
                }
            }
        }
        #endregion Properties

    }
}
