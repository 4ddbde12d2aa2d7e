/*
 * Defines one row of a temporary table of registry records. Each row holds the registry type and
 * id, company name, VAT and tax codes, last update time, and a risk score with its description.
 * Every property is a DataMember, mapped through ColumnAttribute to a column with the same name.
 * Every setter raises the changing and changed notifications only when the value actually differs.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Rows derive from AbstractTempTableItem, and each column is declared on its own property
    /// rather than on the class.
    /// </summary>
    public class RigaAggiornamentoAnagraficaAnticipay : AbstractTempTableItem
    {
        private TipoAnagrafica mTipoAnagrafica;
        /// <summary>
        /// Zero until assigned, as for any int field.
        /// </summary>
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mPartitaIva;
        private string mCodiceFiscale;
        /// <summary>
        /// DateTime.MinValue until assigned.
        /// </summary>
        private DateTime mUltimoAggiornamento;
        private string mDescrizionePunteggioRischio;
        /// <summary>
        /// Held as a string rather than a number, so the score is stored and compared as text.
        /// </summary>
        private string mPunteggioRischio;

        /// <summary>
        /// Column names are string literals, not nameof, so renaming a property leaves its column
        /// name unchanged unless the attribute is edited too.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                // Enum values compare by their underlying value, so reassigning the same type
                // raises no events.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoAnagrafica));
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(TipoAnagrafica));
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // Setting the current id again, including 0 on a fresh row, raises nothing.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSociale));
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged(nameof(RagioneSociale));
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "PartitaIva")]
        public string PartitaIva
        {
            get { return mPartitaIva; }
            set
            {
                // The comparison is ordinal, so a VAT number that differs only in case or spacing
                // counts as a new value and notifies.
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PartitaIva));
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged(nameof(PartitaIva));
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceFiscale));
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceFiscale));
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "UltimoAggiornamento")]
        public DateTime UltimoAggiornamento
        {
            get { return mUltimoAggiornamento; }
            set
            {
                // DateTime inequality compares ticks only, so two values that differ only in Kind
                // are equal here and raise no events.
                if (mUltimoAggiornamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UltimoAggiornamento));
                    mUltimoAggiornamento = value;
                    RaiseNotifyPropertyChanged(nameof(UltimoAggiornamento));
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "DescrizionePunteggioRischio")]
        public string DescrizionePunteggioRischio
        {
            get { return mDescrizionePunteggioRischio; }
            set
            {
                if (mDescrizionePunteggioRischio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizionePunteggioRischio));
                    mDescrizionePunteggioRischio = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizionePunteggioRischio));
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "PunteggioRischio")]
        public string PunteggioRischio
        {
            get { return mPunteggioRischio; }
            set
            {
                // Because the score is text, "7" and "07" are different values, and changing one
                // to the other notifies.
                if (mPunteggioRischio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PunteggioRischio));
                    mPunteggioRischio = value;
                    RaiseNotifyPropertyChanged(nameof(PunteggioRischio));
                }
            }
        }
    }
}
