using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità base per la sezione del fincato riferita ai Documenti Ricevuti.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoOrdineAFornitoreEntity : FincatoDocumentiRicevutiEntity
    {
        /// <summary>
        /// Campo di appoggio per la proprietà StatoEmissione.
        /// </summary>
        private Int32 mStatoEmissione;

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public FincatoOrdineAFornitoreEntity()
        {
            // Runs after FincatoDocumentiRicevutiEntity, so StatoRegistrazione and StatoMagazzino
            // stay confirmed while StatoDocumento and StatoEmissione start as Inviato.
            // FincatoOrdineDiLavorazioneEntity inherits these values and changes only the type.
            this.TipoDocumento = TipologiaDocumento.OrdineAFornitore;
            this.StatoDocumento = (Int32)StatoDocumentoOperativo.Inviato;
            this.StatoEmissione = (Int32)StatoDocumentoOperativo.Inviato;
        }

        ///<summary>
        /// Stato dell'emissione dell'ordine
        ///</summary>
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = KnownNames.StatoEmissione)]
        public Int32 StatoEmissione
        {
            // StatoEmissione is published as a location parameter; the inherited StatoDocumento is
            // not.
            get
            {
                return this.mStatoEmissione;
            }
            set
            {
                if (!(this.mStatoEmissione == value))
                {
                    this.RaiseNotifyPropertyChanging("StatoEmissione");
                    this.mStatoEmissione = value;
                    this.RaiseNotifyPropertyChanged("StatoEmissione");
                }
            }
        }

        /// <summary>
        ///Dms associato al report Legato all'entità
        ///</summary>
        public override DmsReportAttachment DmsReportAttachment()
        {
            DmsReportAttachment retVal = new DmsReportAttachment();
            retVal.ItemName = "OrdiniFornitore";
            retVal.PkLink = this.IdDocumento.ToString();
            return retVal;
        }
    }
}
