/*
 * Sets up the master record of a service item on top of the operational-product engine. When a
 * record is loaded from another entity or a template, or a new one is set up, the no-warehouse
 * flag is forced on. A new record is also typed as a service. Before saving an added or modified
 * record, the engine warns about each missing unit of measure, then checks that the VAT rate fits
 * the fee-row type.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaServiziEngine : AnagraficaProdottiOperativiEngine
    {
        protected AnagraficaServiziEngine(String item)
            : base(item)
        {
        }

        /// <summary>
        /// Typed view of mBusinessEntity; the cast throws if the base engine holds an entity of
        /// another type.
        /// </summary>
        protected AnagraficaServiziEntity Entity
        {
            get { return (AnagraficaServiziEntity)mBusinessEntity; }
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            // Set after the base read, so whatever value the source entity carried is overwritten
            // with true.
            Entity.NoMagazzino = true;

            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(String templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.NoMagazzino = true;

            return Entity;
        }

        protected override void CheckUpdateMaster(MessageList messageList)
        {
            base.CheckUpdateMaster(messageList);

            // Only added or modified records get these checks; any other state passes with just
            // the base checks.
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    // The three unit checks are independent warnings, so a record missing all
                    // three gets three messages, each tied to its field name.
                    if (String.IsNullOrWhiteSpace(Entity.UnitaMisuraBase))
                    {
                        messageList.Add(new MessageItem("Unità di misura base mancante", -1, "UnitaMisuraBase", MessageType.Warning));
                    }
                    if (String.IsNullOrWhiteSpace(Entity.UnitaMisuraVendite))
                    {
                        messageList.Add(new MessageItem("Unità di misura di vendita mancante", -1, "UnitaMisuraVendite", MessageType.Warning));
                    }
                    if (String.IsNullOrWhiteSpace(Entity.UnitaMisuraAcquisti))
                    {
                        messageList.Add(new MessageItem("Unità di misura di acquisto mancante", -1, "UnitaMisuraAcquisti", MessageType.Warning));
                    }
                    CheckServizioParcella(messageList);
                    break;
            }
        }

        protected override void ImpostaAnagraficaDaNuovo()
        {
            base.ImpostaAnagraficaDaNuovo();
            Entity.TipoArticolo = TipoArticolo.Servizio;
            Entity.NoMagazzino = true;
        }

        /// <summary>
        /// Adds a message only for Compenso and AltriCompensi rows whose VAT code resolves to a
        /// valid rate. Compenso needs an Imponibile rate and AltriCompensi any other type. These
        /// messages carry no field name and no explicit type.
        /// </summary>
        private void CheckServizioParcella(MessageList messageList)
        { 
            if (Entity.TipoRigaParcella == TipoRigaParcella.Compenso ||
                Entity.TipoRigaParcella == TipoRigaParcella.AltriCompensi)
            {
                // A code of only spaces still passes this test and goes to the rate lookup.
                if (!String.IsNullOrEmpty(Entity.Iva))
                {
                    AliquotaIva aliq = AlbeTorCommon.GetAliquotaIva(AlbeTor, Entity.Iva);
                    // An unknown or invalid code adds no message here.
                    if (aliq.IsValid)
                    {
                        if (Entity.TipoRigaParcella == TipoRigaParcella.Compenso)
                        { 
                            if (aliq.TipologiaIva != TipoIva.Imponibile)
                            { 
                                messageList.Add(new MessageItem("Per un servizio di tipo Compenso occorre indicare un'aliquota iva Imponibile", -1));
                            }   
                        }
                        else
                        { 
                            if (aliq.TipologiaIva == TipoIva.Imponibile)
                            { 
                                messageList.Add(new MessageItem("Per un servizio di tipo Compenso Non Imponibile occorre indicare un'aliquota iva diversa da Imponibile", -1));
                            }
                        }
                    }
                }
            }
        }
    }
}
