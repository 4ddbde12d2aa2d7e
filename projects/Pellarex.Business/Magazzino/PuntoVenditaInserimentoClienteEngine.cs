/*
 * Creates a customer record from the data entered at the point of sale when the "InserisciCliente"
 * action is run. A new card is obtained from the customer registry engine and filled with the form
 * fields. Its payment condition is set to the cash payment code from the receipt parameters. It
 * may also get a default sales price list row. The card is then checked and saved through the same
 * engine. The new IdAnagrafica is returned on success, and the check messages are returned
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Listini;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class PuntoVenditaInserimentoClienteEngine : CodeWindowEngineBase
    {
        #region Constructor
        protected PuntoVenditaInserimentoClienteEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public PuntoVenditaInserimentoClienteEntity Entity
        {
            get { return mEntity as PuntoVenditaInserimentoClienteEntity; }
        }
        #endregion

        #region Overrides
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            if (actionName == "InserisciCliente")
                return InserisciCliente();

            return result;
        }
        #endregion

        #region Methods
        private ResultEntity InserisciCliente()
        {
            ResultEntity result = new ResultEntity();

            var engineClienti = CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");

            // The check and update below are called on the engine, and card.IsValidated is read
            // afterwards, so every edit must be made on this same card instance.
            var card = engineClienti.ExecuteRead<AnagraficaClientiEntity>();

            card.RagioneSociale = Entity.RagioneSociale;
            card.RagioneSociale2 = Entity.RagioneSociale2;
            card.CodiceFiscale = Entity.CodiceFiscale;
            card.PartitaIva = Entity.PartitaIva;
            card.Indirizzo = Entity.Indirizzo;
            card.Citta = Entity.Citta;
            card.Cap = Entity.Cap;
            card.Telefono = Entity.Telefono;
            card.Portatile = Entity.Portatile;
            card.E_mail = Entity.E_mail;

            card.E_mailPecFatturazioneEl = Entity.E_mailPecFatturazioneEl;
            card.AltriDati.CodiceDestinatario = Entity.CodiceDestinatario;

            var paramsContrini = Pellarex.Common.AlbeTorCommon.GetParametriScontrini(AlbeTor);
            card.AltriDati.CondizionePagamento = paramsContrini.CodPagamentoContanti;

            //Listino cliente
            if (paramsContrini.IsValid)
            {
                // A ListinoDefault of 0 means no price list row is added. A row is added only when
                // the receipt parameters are valid, the code is non-zero and the sales price list
                // it names is found valid.
                if( paramsContrini.ListinoDefault != 0)
                {
                    var listino  = AlbeTorListini.GetListino(AlbeTor, paramsContrini.ListinoDefault, TipoListino.Vendita, true);

                    if( listino.IsValid )
                    {
                        var riga = card.RigheListini.CreateRow();
                        // The row is added to the collection before its fields are filled in.
                        card.RigheListini.Add(riga);

                        riga.IdAnagrafica = card.IdAnagrafica;
                        riga.TipoAnagrafica = TipoAnagrafica.Cliente;
                        riga.TipoListino = TipoListino.Vendita;
                        riga.IdListino = paramsContrini.ListinoDefault;
                        riga.DescrizioneListino = listino.Descrizione;
                    }
                }
            }


            
            // WarningOff is set before the check so the check runs with warnings switched off for
            // this card.
            card.WarningOff = true;
            var messageList = engineClienti.ExecuteCheckEntity();

            // Only a validated card is saved, and its id is returned under the key "IdAnagrafica".
            // Otherwise nothing is saved and the check messages are passed back to the caller.
            if (card.IsValidated)
            {
                engineClienti.ExecuteUpdate();
                result.Data.Add("IdAnagrafica", card.IdAnagrafica);
            }
            else
            {
                result.MessageList.AddRange(messageList);
            }

            return result;
        }
        #endregion
    }
}
