/*
 * Negative-outcome record of a spend and discount update: it adds an error id column to the
 * positive-outcome record it extends.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Magazzino;

namespace Pellarex.Statistiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AggiornamentoSpeseScontiNegativo : AggiornamentoSpeseScontiEsitoPositivo
    {
        private int mIdErrore;
        [DataMember, Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }
            // Change events fire only when the new id differs from the stored one.
            set { if (mIdErrore != value) { RaiseNotifyPropertyChanging("IdErrore"); mIdErrore = value; RaiseNotifyPropertyChanged("IdErrore"); } }
        }
    }
}
