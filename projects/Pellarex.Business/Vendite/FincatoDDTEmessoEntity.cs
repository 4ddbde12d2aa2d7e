/*
 * Selection parameters for issued-DDT reports. The constructor sets defaults for warehouse state,
 * document status, type and Accompagnatoria. StatoMagazzino is passed as a location parameter, and
 * StatoChiusuraArray turns the DDT status into the closure states to filter on.
 * DmsReportAttachment links a printed report to its document through IdDocumento.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;


namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class FincatoDDTEmessoEntity : FincatoDocumentiVenditaEntity
    {
        #region Member Variables

        private int mStatoMagazzino;
        
        #endregion   

        #region Constructor
        public FincatoDDTEmessoEntity()
        {
            // StatoMagazzino starts at 2 and StatoDocumento at Tutti, so StatoChiusuraArray is
            // empty by default.
            StatoMagazzino = 2;
            StatoDocumento = StatoDocumentoDDT.Tutti;
            TipoDocumento = TipologiaDocumento.DDTEmesso;
            Accompagnatoria = true;
        }
        #endregion

        #region Public Properties
        [DataMember]
        [DataParameter(Name = "StatoMagazzino", Group = "LocationParameters")]
        public int StatoMagazzino
        {
            get { return mStatoMagazzino; }
            set
            {
                if (mStatoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("StatoMagazzino");
                    mStatoMagazzino = value;
                    RaiseNotifyPropertyChanged("StatoMagazzino");
                }
            }
        }
        /// <summary>
        /// Only NonFatturato produces entries, namely both Aperto and Chiuso. Every other status,
        /// including Tutti, gives an empty array. The array is rebuilt on each read and, lacking
        /// DataMember, is not serialized.
        /// </summary>
        public StatoChiusuraDocumento[] StatoChiusuraArray
        {
            get
            {
                List<StatoChiusuraDocumento> statoChiusuraList = new List<StatoChiusuraDocumento>();

                if (StatoDocumento == StatoDocumentoDDT.NonFatturato)
                {
                    statoChiusuraList.Add(StatoChiusuraDocumento.Aperto);
                    statoChiusuraList.Add(StatoChiusuraDocumento.Chiuso);
                }
                return statoChiusuraList.ToArray();
            }
        }
        #endregion
        #region Public Methods
        public override DmsReportAttachment DmsReportAttachment()
        {
            return new DmsReportAttachment { ItemName = "DdtEmessi", PkLink = IdDocumento.ToString() };
        }
        #endregion
    }
}
