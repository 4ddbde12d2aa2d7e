/*
 * Offer-specific filter entity whose constructor fixes the document type and presets
 * StatoDocumento and StatoEmissione to 2. StatoChiusuraArray derives the allowed closing states
 * from StatoDocumento, and DmsReportAttachment links the document to the OfferteVendita item by
 * its IdDocumento.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Operativi;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.ComponentModel.DataAnnotations;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoOffertaDiVenditaEntity : FincatoDocumentiEmessiEntity
    {
        private int mStatoDocumento;
        
        public FincatoOffertaDiVenditaEntity()
            : base()
        {
            TipoDocumento = TipologiaDocumento.OffertaDiVendita;
            // The backing field starts at 0, so this assignment goes through the setter and raises
            // change notifications during construction.
            StatoDocumento = 2;
            StatoEmissione = 2;
        }


        [DataMember]
        [MapInputProperty]
        public override TipoAnagrafica TipologiaAnagrafica { get; set; }

        [DataMember]
        public int StatoDocumento
        {
            get { return mStatoDocumento; }
            set
            {
                if (mStatoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumento");
                    mStatoDocumento = value;
                    RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }

        /// <summary>
        /// Computed on each read and not a DataMember, so it is not serialized. For example,
        /// StatoDocumento 0 gives Aperto and Chiuso, and 1 gives Sospeso. The constructor default
        /// of 2 falls to the default branch and yields an empty array.
        /// </summary>
        public StatoChiusuraDocumento[] StatoChiusuraArray
        {
            get
            {
                List<StatoChiusuraDocumento> temp = new List<StatoChiusuraDocumento>();
                switch (StatoDocumento)
                {
                    case 0:
                        temp.Add(StatoChiusuraDocumento.Aperto);
                        temp.Add(StatoChiusuraDocumento.Chiuso);
                        break;
                    case 1:
                        temp.Add(StatoChiusuraDocumento.Sospeso);
                        break;
                    default:
                        break;
                }
                return temp.ToArray();
            }
        }

        public override DmsReportAttachment DmsReportAttachment()
        {
            // Builds a new attachment on each call, with PkLink set to the string form of
            // IdDocumento.
            DmsReportAttachment mReport = new DmsReportAttachment() { ItemName = "OfferteVendita", PkLink = IdDocumento.ToString() };
            return mReport;
        }
    }
}
