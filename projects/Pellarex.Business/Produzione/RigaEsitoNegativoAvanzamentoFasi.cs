/*
 * Holds one error record as four values (two int keys, an error text and a 16-bit code), each read
 * and written through a property. Each property is a data-contract member, serialized under its
 * property name, and carries a Column attribute naming a column of the same name. Every setter
 * first compares the new value with the field, and only when they differ does it wrap the write in
 * the changing and changed notifications inherited from AbstractTempTableItem.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaEsitoNegativoAvanzamentoFasi : AbstractTempTableItem
    {
        #region PRIVATE
        private int mIdDocLink;
        private int mIdErrore;
        private string mErrore;
        private Int16 mTipoErrore;
        #endregion

        #region API

        [DataMember]
        [Column(Name = "IdDocLink")]
        public int IdDocLink
        {
            get { return mIdDocLink; }

            set
            {
                // Equal values skip both notifications, so assigning 0 to a fresh object, whose
                // int fields already hold 0, raises nothing.
                if (mIdDocLink != value)
                {
                    RaiseNotifyPropertyChanging("IdDocLink");
                    mIdDocLink = value;
                    RaiseNotifyPropertyChanged("IdDocLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }

            set
            {
                if (mIdErrore != value)
                {
                    RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }

        [DataMember]
        [Column(Name = "Errore")]
        public string Errore
        {
            get { return mErrore; }

            set
            {
                // String inequality compares characters, so a different string instance with the
                // same text raises nothing, while null and an empty string count as different and
                // do notify.
                if (mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoErrore")]
        public Int16 TipoErrore
        {
            get { return mTipoErrore; }

            set
            {
                // Int16 compares by numeric value, so an equal code passed in after a cast raises
                // no events.
                if (mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
        #endregion
    }
}
