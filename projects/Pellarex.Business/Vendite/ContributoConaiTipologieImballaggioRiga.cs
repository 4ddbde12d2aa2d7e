/*
 * Child row of the material contribution card, carrying a material code, a description, a type id
 * and a row number. The class is sealed. Every property uses the same guarded setter as the parent
 * entity: the Changing event fires before the write and Changed after, and neither fires when the
 * value is unchanged.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class ContributoConaiTipologieImballaggioRiga : AbstractUpdatableEntity  
    {

        private string mMateriale;
        private string mDescrizione;
        private int mIDTipologiaConai;
        private int mNumeroRiga;

        #region Colonne

        [DataMember]
        [Column(Name = "CodMateriale")]
        public string Materiale
        {
            get { return mMateriale; }
            set
            {
                if (mMateriale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Materiale));
                    mMateriale = value;
                    RaiseNotifyPropertyChanged(nameof(Materiale));
                }
            }
        }

        /// <summary>
        /// Descrizione is the field the parent's OnIsValid checks on each row, so a null or
        /// whitespace value here makes that validation report an error.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

        [DataMember]
        [Column(Name = "IDTipologiaConai")]
        public int IDTipologiaConai
        {
            get { return mIDTipologiaConai; }
            set
            {
                if (mIDTipologiaConai != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IDTipologiaConai));
                    mIDTipologiaConai = value;
                    RaiseNotifyPropertyChanged(nameof(IDTipologiaConai));
                }
            }
        }

        /// <summary>
        /// Property NumeroRiga sits on column NrRiga; being an int, an unset row number reads 0.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroRiga));
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroRiga));
                }
            }
        }
        #endregion
    }
}
