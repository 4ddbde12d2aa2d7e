/*
 * Base modal engine for turning a starting document into an operational destination document. Read
 * takes ProprietaOfferta and ClasseOrdine from the call parameters, looks up the transformation
 * criterion between the source and destination document types, and starts an empty error list. The
 * "Ok" action then builds the destination engine and entity and runs the transformation. Those
 * steps, and the error text, are virtual hooks that throw here, so a derived class must override
 * all of them. Error helpers turn messages into result messages or error grid rows, and three
 * helpers return fixed lists of field names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Linq.Expressions;

namespace Pellarex.Operativi
{
    public class TrasformaOffertaEngine : ModalEngineBase
    {
        /// <summary>
        /// Shared with derived classes, which work with the destination engine and entity.
        /// </summary>
        protected DocumentoOperativoEngine mEngineDestinazione = null;
        protected DocumentoOperativoEntity mEntityDestinazione = null;

        /// <summary>
        /// Protected, so only derived engines can create an instance.
        /// </summary>
        protected TrasformaOffertaEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Uses an "as" cast, so this is null if mEntity is not a TrasformaOffertaEntity.
        /// </summary>
        protected TrasformaOffertaEntity Entity => this.mEntity as TrasformaOffertaEntity;
        
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            // Any other action name returns an empty result with no messages.
            if (actionName == "Ok")
            {
                // Must run first: the destination engine and entity it prepares are what the
                // transformation works on.
                this.CreaEngineEdEntity();
                this.EffettuaTrasformazione(result);
            }
            return result;
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);
            var proprietaOfferta = string.Empty;
            if (param.Parameters.Contains("ProprietaOfferta"))
            {
                proprietaOfferta = param.Parameters["ProprietaOfferta"].Value.ToString();
            }
            this.Entity.ProprietaOfferta = proprietaOfferta;

            var classeOrdine = string.Empty;
            // A missing parameter or a null value both leave ClasseOrdine as an empty string.
            if (param.Parameters.Contains("ClasseOrdine") && param.Parameters["ClasseOrdine"].Value != null)
            {
                classeOrdine = param.Parameters["ClasseOrdine"].Value.ToString();
            }
            this.Entity.ClasseOrdine = classeOrdine;
            // The final argument is always false here. The criterion is stored only when the
            // lookup is valid; otherwise the entity keeps the values base.Read set.
            var criteriEDI = AlbeTorCommon.GetCriteriTrasformazione(this.AlbeTor,
                                                                     this.Entity.TipoDocumentoPartenza,
                                                                     this.Entity.TipoDocumentoDestinazione,
                                                                     proprietaOfferta, false);
            if (criteriEDI.IsValid)
            {
                this.Entity.CriterioTrasformazione = criteriEDI.IdCriterio;
                this.Entity.CriterioTrasfomazioneEDI = criteriEDI;
            }
            // Each Read starts with a new, empty error list, so errors never carry over from an
            // earlier session.
            this.Entity.RigheErrore = new ObservableList<RigaErrore>();
            return this.mEntity;
        }

        /// <summary>
        /// Builds a list that starts with the derived class's error text and then has each message
        /// with its type kept. For example, two messages give three entries. Every entry uses -1 as
        /// its second argument.
        /// </summary>
        protected void PopolaMessaggiDiErrore(ResultEntity result,
                                              MessageList messages)
        {
            var errori = new MessageList();
            errori.Add(new MessageItem(this.GetTestoErrore(), -1, MessageType.Error));
            foreach (var m in messages)
            {
                errori.Add(new MessageItem(m.Text, -1, m.Type));
            }
            result.MessageList.AddRange(errori);
        }

        protected void PopolaGrigliaMessaggiDiErrore(ResultEntity result,
                                              MessageList messages)
        {
            var errori = new MessageList();
            // Clearing first means a second call replaces the grid rows instead of appending to
            // them.
            this.Entity.RigheErrore.Clear();
            // The result gets one fixed generic message. The individual messages go into the grid
            // rows instead.
            errori.Add(new MessageItem("Sono presenti degli errori", -1, MessageType.Error));
            foreach (var m in messages)
            {
                var riga = this.Entity.RigheErrore.CreateRow();
                riga.TipoErrore = m.Type;
                riga.Messaggio = m.Text;
                this.Entity.RigheErrore.Add(riga);
            }

            // Exposes the error rows to the caller under the "RigheErrore" key in the result data.
            result.Data.Add("RigheErrore", this.Entity.RigheErrore);
            result.MessageList.AddRange(errori);
        }

        protected void CreaEngineEdEntity()
        {
            this.CreaEngineDocumento();
            this.GetEntityDestinazione();
        }

        /// <summary>
        /// This hook and the three below throw NotSupportedException, so "Ok" fails unless a
        /// derived class overrides them.
        /// </summary>
        protected virtual string GetTestoErrore()
        {
            throw new NotSupportedException("Non va MAI usato, va usato solo quello al livello più specializzato.");
        }

        protected virtual void GetEntityDestinazione()
        {
            throw new NotSupportedException("Non va MAI usato, va usato solo quello al livello più specializzato.");
        }

        protected virtual void CreaEngineDocumento()
        {
            throw new NotSupportedException("Non va MAI usato, va usato solo quello al livello più specializzato.");
        }

        protected virtual void EffettuaTrasformazione(ResultEntity result)
        {
            throw new NotSupportedException("Non va MAI usato, va usato solo quello al livello più specializzato.");
        }

        /// <summary>
        /// Builds a new list on each call, so a caller can change the returned list without
        /// affecting later calls. The row and tail helpers below do the same.
        /// </summary>
        protected List<string> CampiEsclusiTesta()
        {
            List<string> valoriEsclusi = new List<string>
            {
                "IdDocumento",
                "NumeroDocumento",
                "EntityState",
                "ClasseOrdine",
                "Emesso",
                "Registrato",
                "Magazzino",
                "Riferimento",
                "State",
                "DataDocumento",
                "DataRegistrazione",
                "DataCompetenza",
                "DataIva"
            };
            return valoriEsclusi;
        }

        protected List<string> CampiEsclusiRiga()
        {
            List<string> valoriEsclusi = new List<string>
            {
                "IdDocumento",
                "IdRiga",
                "NumeroRiga",
                "EntityState",
                "State"
            };
            return valoriEsclusi;
        }

        protected List<string> CampiEsclusiCoda()
        {
            return new List<string> { "IdDocumento", "EntityState", "State" };
        }
    }
}
