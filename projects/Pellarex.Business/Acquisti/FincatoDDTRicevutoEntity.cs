/*
 * Models a received delivery note in the purchase section, adding a warehouse-update state on top
 * of the purchase document entity. The constructor presets both the warehouse and the document
 * state to Confermato and flags the document as accompanying, and the DMS override ties the
 * printed report to this document's id.
 */
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità base per la sezione del fincato riferita ai Documenti Acquisto
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoDDTRicevutoEntity : FincatoDocumentoAcquistoEntity
    {

        /// <summary>
        /// Backing field for StatoMagazzino, which this class declares itself because it derives
        /// from FincatoDocumentoAcquistoEntity and not from FincatoDocumentiRicevutiEntity.
        /// </summary>
        private Int32 mStatoMagazzino;



        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public FincatoDDTRicevutoEntity()
        {
            // Assigned through the property, so change notifications fire only if Confermato
            // differs from the field's zero default.
            this.StatoMagazzino = (Int32)StatoDocumentoMagazzino.Confermato;
            this.StatoDocumento = (Int32)StatoDocumentoOperativo.Confermato;
            this.TipoDocumento = TipologiaDocumento.DDTRicevuto;
            this.Accompagnatoria = true;
        }


        /// <summary>
        /// Stato dell'aggiornamento di magazzino
        /// </summary>
        ///         
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = KnownNames.StatoMagazzino)]
        public Int32 StatoMagazzino
        {
            get
            {
                return this.mStatoMagazzino;
            }
            set
            {
                if (!(this.mStatoMagazzino == value))
                {
                    this.RaiseNotifyPropertyChanging("StatoMagazzino");
                    this.mStatoMagazzino = value;
                    this.RaiseNotifyPropertyChanged("StatoMagazzino");
                }
            }
        }
        ///<summary>
        /// DMS associato al report di stampa del documento
        ///</summary>
        public override DmsReportAttachment DmsReportAttachment()
        {
            DmsReportAttachment retVal = new DmsReportAttachment();
            retVal.ItemName = "DdtRicevuti";
            retVal.PkLink = this.IdDocumento.ToString();
            return retVal;
        }
    }
}
