/*
 * Models a request for quotation to a supplier, extending the purchase document entity with an
 * emission state. The constructor presets both StatoDocumento and StatoEmissione to Inviato, and
 * the DMS override points the printed report at this document's id.
 */
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
using Pellarex.Operativi;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità base per la sezione del fincato riferita ai Documenti.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoRichiestaDiOffertaEntity : FincatoDocumentoAcquistoEntity
    {

        private Int32 mStatoEmissione;

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public FincatoRichiestaDiOffertaEntity()
        {
            this.TipoDocumento = TipologiaDocumento.RichiestaDiOffertaFornitore;
            // The inherited StatoChiusuraArray offers closing options only when StatoDocumento is
            // 0 or 1, so this preset decides which closing choices a new request starts with.
            this.StatoDocumento = (Int32)StatoDocumentoOperativo.Inviato;
            this.StatoEmissione = (Int32)StatoDocumentoOperativo.Inviato;
        }
        /// <summary>
        /// Stato dell'emissione dell'ordine
        /// </summary>
        ///         
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = KnownNames.StatoEmissione)]
        public Int32 StatoEmissione
        {
            get
            {
                return this.mStatoEmissione;
            }
            set
            {
                // Changing is raised before the field is written and Changed after it, and neither
                // fires when the new value equals the stored one.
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
        /// </summary>
        public override DmsReportAttachment DmsReportAttachment()
        {
            DmsReportAttachment retVal = new DmsReportAttachment();
            // Each purchase entity uses its own ItemName, always paired with the document id as
            // PkLink.
            retVal.ItemName = "RichiesteOffertaFornitore";
            retVal.PkLink = this.IdDocumento.ToString();
            return retVal;
        }
    }
}
