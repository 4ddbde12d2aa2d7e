/*
 * Defines a temp-table row describing a document header: ids of the document, the anagrafica and
 * the cash register, RagioneSociale, number and registration date, three decimal amounts, a
 * payment code and a flag. Each member is a data-contract field mapped to a column, several under
 * column names that differ from the property names. Each setter raises a changing event, stores
 * the value, then raises a changed event, and skips both when the value equals the current one.
 */
namespace Pellarex.Vendite
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TesteDocumentoFatturazioneScontrini : AbstractTempTableItem
    {

        #region Variabili interne

        private int mIdDocumento;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mNumeroDocumento;
        private DateTime mDataRegistrazione;
        private decimal mTotaleDocumentoVB;
        private decimal mTotaleDaPagareVB;
        private decimal mAbbuonoVB;
        private string mCodPagamento;
        private bool mChiusuraAutomaticaScadenze;
        private int mIdCassaCorrispettivo;

        #endregion Variabili interne

        #region Proprietà

        #endregion Proprietà

        #region DataMember veri e propri (stato ed eventuali validazioni)

       /// <summary>
       /// Mapped to column "IdDoc", not "IdDocumento", whereas the positive outcome row maps its
       /// IdDocumento to a column named "IdDocumento".
       /// </summary>
       [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Same name as the wizard entity's IdAnagrafica filter, but nothing in this class links
        /// the two values.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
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
        /// Unlike on the two outcome rows, no StringLen is declared on this member.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Limited by StringLen to 20 characters, the same limit as on the positive outcome row.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        [StringLen(20)]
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

        [DataMember]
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
        /// The three amounts map to the columns "TotDocumentoVB", "TotDaPagareVB" and "AbbuonoVB".
        /// No relation among them is computed or checked here, and decimal equality ignores scale,
        /// so 10.0m replacing 10m raises no events.
        /// </summary>
        [DataMember]
        [Column(Name = "TotDocumentoVB")]
        public decimal TotaleDocumentoVB
        {
            get { return mTotaleDocumentoVB; }
            set
            {
                if (mTotaleDocumentoVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumentoVB");
                    mTotaleDocumentoVB = value;
                    RaiseNotifyPropertyChanged("TotaleDocumentoVB");
                }
            }
        }

        /// <summary>
        /// Mapped to column "TotDaPagareVB"; the property name spells out Totale while the column
        /// does not.
        /// </summary>
        [DataMember]
        [Column(Name = "TotDaPagareVB")]
        public decimal TotaleDaPagareVB
        {
            get { return mTotaleDaPagareVB; }
            set
            {
                if (mTotaleDaPagareVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDaPagareVB");
                    mTotaleDaPagareVB = value;
                    RaiseNotifyPropertyChanged("TotaleDaPagareVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "AbbuonoVB")]
        public decimal AbbuonoVB
        {
            get { return mAbbuonoVB; }
            set
            {
                if (mAbbuonoVB != value)
                {
                    RaiseNotifyPropertyChanging("AbbuonoVB");
                    mAbbuonoVB = value;
                    RaiseNotifyPropertyChanged("AbbuonoVB");
                }
            }
        }

        /// <summary>
        /// A free string with no length attribute. String != is ordinal, so a change in letter case
        /// alone counts as a change.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagamento")]
        public string CodPagamento
        {
            get { return mCodPagamento; }
            set
            {
                if (mCodPagamento != value)
                {
                    RaiseNotifyPropertyChanging("CodPagamento");
                    mCodPagamento = value;
                    RaiseNotifyPropertyChanged("CodPagamento");
                }
            }
        }

        /// <summary>
        /// Defaults to false until assigned, because the field is never initialized here.
        /// </summary>
        [DataMember]
        [Column(Name = "ChiusuraAutomaticaScadenze")]
        public bool ChiusuraAutomaticaScadenze
        {
            get { return mChiusuraAutomaticaScadenze; }
            set
            {
                if (mChiusuraAutomaticaScadenze != value)
                {
                    RaiseNotifyPropertyChanging("ChiusuraAutomaticaScadenze");
                    mChiusuraAutomaticaScadenze = value;
                    RaiseNotifyPropertyChanged("ChiusuraAutomaticaScadenze");
                }
            }
        }

        /// <summary>
        /// Mapped to a column of the same name. The field stays 0 until a setter runs, so 0 is what
        /// an unassigned row carries.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCassaCorrispettivo")]
        public int IdCassaCorrispettivo
        {
            get { return mIdCassaCorrispettivo; }
            set
            {
                if (mIdCassaCorrispettivo != value)
                {
                    RaiseNotifyPropertyChanging("IdCassaCorrispettivo");
                    mIdCassaCorrispettivo = value;
                    RaiseNotifyPropertyChanged("IdCassaCorrispettivo");
                }
            }
        }

        #endregion DataMember veri e propri (stato ed eventuali validazioni)
    }
}
