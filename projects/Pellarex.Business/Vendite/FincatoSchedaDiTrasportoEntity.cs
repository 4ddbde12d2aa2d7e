/*
 * Filter entity for printing transport sheets. The constructor presets the print origin and sets
 * StatoDocumento to Tutti, and OnIsValid limits which document types may be printed.
 * StatoChiusuraArray offers closing states only when StatoDocumento is NonFatturato.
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
    public class FincatoSchedaDiTrasportoEntity : FincatoDocumentiVenditaEntity
    {
        private int mStatoMagazzino;

        public FincatoSchedaDiTrasportoEntity()
            : base()
        {
            OrigineDocumenti = TipoOrigineStampaDocumenti.Documenti;
            StatoDocumento = StatoDocumentoDDT.Tutti;
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Base checks run first, so their messages come before the ones added here.
            base.OnIsValid(messageList);
            if (TipoDocumento == TipologiaDocumento.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare un Tipo Documento", -1, MessageType.Error));
            }
            // Only DDTEmesso, FatturaAccompagnatoria, DocDDTContoLavoro and DocDDTReso pass this
            // check. Nessuno is not among them, so an unset type adds both error messages.
            if (TipoDocumento != TipologiaDocumento.DDTEmesso && TipoDocumento != TipologiaDocumento.FatturaAccompagnatoria && TipoDocumento != TipologiaDocumento.DocDDTContoLavoro
             && TipoDocumento != TipologiaDocumento.DocDDTReso)
            {
                messageList.Add(new MessageItem("Non è possibile effettuare la stampa per il Tipo Documento specificato", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Tagged under the explicit name StatoMagazzino in the LocationParameters group and marked
        /// for input mapping.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "StatoMagazzino")]
        [MapInputProperty]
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
        /// Computed on each read and not serialized. NonFatturato gives Aperto and Chiuso, and
        /// every other state, including the constructor default Tutti, gives an empty array.
        /// </summary>
        public StatoChiusuraDocumento[] StatoChiusuraArray
        {
            get
            {
                List<StatoChiusuraDocumento> temp = new List<StatoChiusuraDocumento>();
                if (StatoDocumento == StatoDocumentoDDT.NonFatturato)
                {
                    temp.Add(StatoChiusuraDocumento.Aperto);
                    temp.Add(StatoChiusuraDocumento.Chiuso);
                }
                return temp.ToArray();
            }
        }
    }
}
