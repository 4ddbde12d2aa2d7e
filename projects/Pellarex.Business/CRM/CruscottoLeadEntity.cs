/*
 * Holds the lead dashboard data as a paged list of sales offers and a paged list whose name ends
 * in Righe, each assigned through a setter that raises changing and changed notifications only
 * when the value differs. The party type is fixed to Lead, and the other dashboard settings are
 * not overridden here, so they come from the base class.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CruscottoLeadEntity : CruscottoControparteEntity
    {
        #region MEMBRI
        AbstractPagedData1N mDettaglioOfferteVendita;
        Pellarex.EstroAF.AbstractPagedData mDettaglioOfferteVenditaRighe;
        #endregion

        #region COSTRUTTORI
        /// <summary>
        /// Both page fields stay null until a setter assigns them.
        /// </summary>
        public CruscottoLeadEntity()
        { }
        #endregion

        #region PROPRIETÀ
        [DataMember]
        public AbstractPagedData1N DettaglioOfferteVendita
        {
            get
            {
                return mDettaglioOfferteVendita;
            }
            set
            {
                if (mDettaglioOfferteVendita != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOfferteVendita");
                    mDettaglioOfferteVendita = value;
                    RaiseNotifyPropertyChanged("DettaglioOfferteVendita");
                }
            }
        }
        /// <summary>
        /// Independent of DettaglioOfferteVendita: replacing one leaves the other and its
        /// notifications untouched.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioOfferteVenditaRighe
        {
            get
            {
                return mDettaglioOfferteVenditaRighe;
            }
            set
            {
                if (mDettaglioOfferteVenditaRighe != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOfferteVenditaRighe");
                    mDettaglioOfferteVenditaRighe = value;
                    RaiseNotifyPropertyChanged("DettaglioOfferteVenditaRighe");
                }
            }
        }
        [DataMember]
        public override Pellarex.Enum.TipoAnagrafica TipoAnagrafica
        {
            get
            {
                // A constant with no setter, so every instance reports Lead.
                return Pellarex.Enum.TipoAnagrafica.Lead;
            }
        }
        #endregion
    }
}
