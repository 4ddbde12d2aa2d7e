/*
 * Describes one row of a temporary table, built on AbstractTempTableItem, with a Column attribute
 * on every property to name its column. Each property's private field is declared just above it.
 * Its setter raises a changing notification, stores the value, then raises a changed notification,
 * and only when the value differs. Column and notification names come from nameof on
 * RigaScadenzaExpAnticipayInfo members, which gives the bare property name. The two flag
 * properties instead spell their column names as literals starting with a lowercase letter.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// No constructor or validation is declared here, so every field starts at its type default:
    /// null strings, 0 amounts and ids, false flags and DateTime.MinValue dates.
    /// </summary>
    [Serializable()]
    public class RigaScadenzaExpAnticipay : AbstractTempTableItem
    {
        private string mRagioneSociale;
        /// <summary>
        /// nameof(...RagioneSociale) evaluates at compile time to "RagioneSociale", so the column
        /// name and the notification name are the same text. Renaming the member on
        /// RigaScadenzaExpAnticipayInfo changes both strings at once, while renaming only this
        /// property changes neither.
        /// </summary>
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.RagioneSociale))]
        public String RagioneSociale
        {
            get { return mRagioneSociale; }
            // Ordinal string comparison: equal text raises nothing, while null and "" count as
            // different values.
            set { if(mRagioneSociale != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.RagioneSociale)); mRagioneSociale = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.RagioneSociale)); }}
        }
        private string mPartitaIva;
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.PartitaIva))]
        public String PartitaIva
        {
            get { return mPartitaIva; }
            set { if(mPartitaIva != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.PartitaIva)); mPartitaIva = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.PartitaIva)); }}
        }
        private string mCodiceFiscale;
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.CodiceFiscale))]
        public String CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set { if(mCodiceFiscale != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.CodiceFiscale)); mCodiceFiscale = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.CodiceFiscale)); }}
        }
        private DateTime mDataDocumento;
        /// <summary>
        /// The setter's != compares ticks only, so a value differing only in DateTime Kind is
        /// ignored and the old Kind stays in the field.
        /// </summary>
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.DataDocumento))]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set { if(mDataDocumento != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.DataDocumento)); mDataDocumento = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.DataDocumento)); }}
        }
        private string mNumeroDocumento;
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.NumeroDocumento))]
        public String NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set { if(mNumeroDocumento != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.NumeroDocumento)); mNumeroDocumento = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.NumeroDocumento)); }}
        }
        private string mTipoDocumento;
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.TipoDocumento))]
        public String TipoDocumento
        {
            get { return mTipoDocumento; }
            set { if(mTipoDocumento != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.TipoDocumento)); mTipoDocumento = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.TipoDocumento)); }}
        }
        private string mValuta;
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.Valuta))]
        public String Valuta
        {
            get { return mValuta; }
            set { if(mValuta != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.Valuta)); mValuta = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.Valuta)); }}
        }
        private string mSegno;
        /// <summary>
        /// The sign is kept as free text apart from Importo. The setter accepts any string, and
        /// nothing here checks it against the amount.
        /// </summary>
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.Segno))]
        public String Segno
        {
            get { return mSegno; }
            set { if(mSegno != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.Segno)); mSegno = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.Segno)); }}
        }
        private decimal mImporto;
        /// <summary>
        /// Decimal != compares numeric value, not scale. With 1.0m stored, assigning 1.00m counts
        /// as no change, so nothing is raised and the field keeps 1.0m with one decimal place.
        /// </summary>
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.Importo))]
        public decimal Importo
        {
            get { return mImporto; }
            set { if(mImporto != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.Importo)); mImporto = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.Importo)); }}
        }
        private DateTime mDataScadenza;
        /// <summary>
        /// Same DateTime comparison rules as DataDocumento.
        /// </summary>
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.DataScadenza))]
        public DateTime DataScadenza
        {
            get { return mDataScadenza; }
            set { if(mDataScadenza != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.DataScadenza)); mDataScadenza = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.DataScadenza)); }}
        }
        private string mModalitaPagamento;
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.ModalitaPagamento))]
        public String ModalitaPagamento
        {
            get { return mModalitaPagamento; }
            set { if(mModalitaPagamento != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.ModalitaPagamento)); mModalitaPagamento = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.ModalitaPagamento)); }}
        }
        private bool mFlagDistinta;
        /// <summary>
        /// The column name is the literal "flagDistinta", not a nameof. It differs from the
        /// property name in its first letter and is not updated by a rename, while the notification
        /// name still comes from nameof and is "FlagDistinta".
        /// </summary>
        [DataMember()]
        [Column(Name = "flagDistinta")]
        public Boolean FlagDistinta
        {
            get { return mFlagDistinta; }
            set { if(mFlagDistinta != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.FlagDistinta)); mFlagDistinta = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.FlagDistinta)); }}
        }
        private bool mFlagInsoluto;
        /// <summary>
        /// Same literal-name mapping as FlagDistinta: the column is "flagInsoluto" and the
        /// notifications use "FlagInsoluto".
        /// </summary>
        [DataMember()]
        [Column(Name = "flagInsoluto")]
        public Boolean FlagInsoluto
        {
            get { return mFlagInsoluto; }
            set { if(mFlagInsoluto != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.FlagInsoluto)); mFlagInsoluto = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.FlagInsoluto)); }}
        }
        private decimal mImportoPagato;
        /// <summary>
        /// Stored separately from Importo, and nothing here relates the two, so a paid amount above
        /// the due amount, or a negative one, is kept as given. Uses the same value-not-scale
        /// comparison as Importo.
        /// </summary>
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.ImportoPagato))]
		public Decimal ImportoPagato {
            get { return mImportoPagato; }
            set { if(mImportoPagato != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.ImportoPagato)); mImportoPagato = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.ImportoPagato)); }}
        }
        private DateTime mDataPagamento;
        /// <summary>
        /// Starts at DateTime.MinValue, the only way to tell an unset payment date, since the type
        /// is not nullable.
        /// </summary>
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.DataPagamento))]
        public DateTime DataPagamento
        {
            get { return mDataPagamento; }
            set { if(mDataPagamento != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.DataPagamento)); mDataPagamento = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.DataPagamento)); }}
        }
        private int mIdPrimaNota;
        /// <summary>
        /// Int32 with no range check; it stays 0 until assigned.
        /// </summary>
        [DataMember()]
        [Column(Name = nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.IdPrimaNota))]
        public Int32 IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set { if(mIdPrimaNota != value)
            { RaiseNotifyPropertyChanging(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.IdPrimaNota)); mIdPrimaNota = value; RaiseNotifyPropertyChanged(nameof(Pellarex.Info.Entity.RigaScadenzaExpAnticipayInfo.IdPrimaNota)); }}
        }
    }
}
