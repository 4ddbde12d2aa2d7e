/*
 * Lists the recipients an e-mail template would be sent to, without sending it. The "Refresh"
 * action asks the engine named by Entity.ItemName for the composed mail and splits its To, Cc and
 * Bcc fields into one row per address, returned under "Righe". Read starts with the full registry
 * type and an empty list, and other actions go to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Servizi
{ 
    public class SimulazioneInvioMailEngine : DataViewEngineBase    
    {        
        protected SimulazioneInvioMailEngine(string itemName)
            : base(itemName)
        {
        }

        public SimulazioneInvioMailEntity Entity
        {
            get { return (SimulazioneInvioMailEntity)mEntity; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override Pellarex.EstroAF.AbstractDataViewEntity Read(GenericParamEntity param)
        {
            // Every read resets TipoAnagrafica to AnagraficaCompleta and replaces Righe with an
            // empty list, so no earlier simulation is shown.
            SimulazioneInvioMailEntity entity = (SimulazioneInvioMailEntity)base.Read(param);
            entity.TipoAnagrafica = TipoAnagrafica.AnagraficaCompleta;
            entity.Righe = new ObservableList<SimulazioneInvioEmailRiga>();
            return entity;
        }

        /// <summary>
        /// simula l'invio
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "Refresh":
                    EseguiRefresh(result);
                    break;
                default:
                    // Actions other than "Refresh" return the base class's result directly instead
                    // of the local one.
                    return base.Action(actionName);
            }

            return result;
        }

        /// <summary>
        /// simula l'invio della mail ricavandone i destinatari
        /// </summary>
        /// <param name="result"></param>
        private void EseguiRefresh(ResultEntity result)
        {
            CommonBusinessBase oggetto = this.CreateEngine<CommonBusinessBase>(Entity.ItemName);
            // Only engines implementing IInvioMailEngine get the registry id and type copied onto
            // the entity returned by their ExecuteRead; other engines go straight to
            // ExecuteGetMail.
            if (oggetto is IInvioMailEngine)
            {
                IInvioMailEntity entityEMail = ((IInvioMailEngine)oggetto).ExecuteRead();
                entityEMail.IdAnagrafica = Entity.IdAnagrafica;
                entityEMail.TipologiaAnagrafica = Entity.TipoAnagrafica;
            }

            EMailEntity emailDaInviare = oggetto.ExecuteGetMail(Entity.TemplateId, null);

            List<SimulazioneInvioEmailRiga> destinatari = new List<SimulazioneInvioEmailRiga>();

            // Splitting on ";" with RemoveEmptyEntries drops empty pieces, so "a;;b;" gives two To
            // rows, "a" and "b". To is split in every case, while Cc and Bcc are split only when
            // they are non-empty; rows come in To, Cc, Bcc order.
            emailDaInviare.To.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(a => destinatari.Add(new SimulazioneInvioEmailRiga { TipoIndirizzo = TipoInvioMail.To, IndirizzoMail = a }));
            if (!string.IsNullOrEmpty(emailDaInviare.Cc))
            {
                emailDaInviare.Cc.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(a => destinatari.Add(new SimulazioneInvioEmailRiga { TipoIndirizzo = TipoInvioMail.Cc, IndirizzoMail = a }));
            }
            if (!string.IsNullOrEmpty(emailDaInviare.Bcc))
            {
                emailDaInviare.Bcc.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(a => destinatari.Add(new SimulazioneInvioEmailRiga { TipoIndirizzo = TipoInvioMail.Bcc, IndirizzoMail = a }));
            }

            // The rows are returned in a new ObservableList under "Righe"; this method does not
            // assign Entity.Righe.
            result.Data.Add("Righe", new ObservableList<SimulazioneInvioEmailRiga>(destinatari));
        }
    }
}
