/*
 * Extends RigaMateriali with the fields of an order row: a relation string, a row number, and a
 * delivered and a still-to-deliver quantity. Each setter returns early on an equal value, and
 * otherwise wraps the assignment between a changing and a changed notification.
 */
using Pellarex.EstroAF;

namespace Pellarex.ProduzioneAvanzata
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaOrdiniFornitore : RigaMateriali
    {
        #region MEMBERS

        /// <summary>
        /// A plain string bound to a column of the same name; nothing here parses it or checks it
        /// against another entity.
        /// </summary>
        private string mOrdineFornitore_Relation;
        /// <summary>
        /// Bound to NrRiga, the same column name RigaOrdiniTerzisti uses for its own row number.
        /// </summary>
        private int mNumeroRiga;
        /// <summary>
        /// QuantitaEvasa and QuantitaDaEvadere are independent, so setting one never updates the
        /// other: for 10 ordered with 4 delivered, the caller must set 4 and 6 itself.
        /// </summary>
        private decimal mQuantitaEvasa;
        private decimal mQuantitaDaEvadere;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Proprietà OrdineFornitore_Relation
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "OrdineFornitore_Relation")]
        public string OrdineFornitore_Relation
        {
            get { return mOrdineFornitore_Relation; }
            set
            {
                if (mOrdineFornitore_Relation != value)
                {
                    RaiseNotifyPropertyChanging("OrdineFornitore_Relation");
                    mOrdineFornitore_Relation = value;
                    RaiseNotifyPropertyChanged("OrdineFornitore_Relation");
                }
            }
        }

        /// <summary>
        /// Proprietà NumeroRiga
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Proprietà QuantitaEvasa
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaEvasa")]
        public decimal QuantitaEvasa
        {
            get { return mQuantitaEvasa; }
            set
            {
                // decimal comparison ignores scale, so 4.0 and 4.00 count as the same value and
                // raise nothing.
                if (mQuantitaEvasa != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaEvasa");
                    mQuantitaEvasa = value;
                    RaiseNotifyPropertyChanged("QuantitaEvasa");
                }
            }
        }

        /// <summary>
        /// Proprietà QuantitaDaEvadere
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaDaEvadere")]
        public decimal QuantitaDaEvadere
        {
            get { return mQuantitaDaEvadere; }
            set
            {
                if (mQuantitaDaEvadere != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaEvadere");
                    mQuantitaDaEvadere = value;
                    RaiseNotifyPropertyChanged("QuantitaDaEvadere");
                }
            }
        }

        #endregion
    }
}
