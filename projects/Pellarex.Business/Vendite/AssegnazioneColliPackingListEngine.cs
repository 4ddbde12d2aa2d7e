/*
 * Fills the modal entity for assigning packing-list rows to packages from its parameter entity.
 * Read lets the base build the entity and then copies the packing-list header and options from the
 * parameter. It wraps the parameter's rows in an ObservableList and turns on lot, serial-number,
 * variant and location handling when any row needs it. CheckEntity adds nothing to the base
 * checks, and Action returns an empty AssegnazioneColliResult whatever action is requested.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Engine for managing Assegnazione Colli PackingList entity
    /// </summary>
    public class AssegnazioneColliPackingListEngine : ModalEngineBase
    {
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="itemName">Item name</param>
        protected AssegnazioneColliPackingListEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Gets Entity casted
        /// </summary>
        protected AssegnazioneColliPackingListEntity Entity { get { return mEntity as AssegnazioneColliPackingListEntity; } }

        /// <summary>
        /// Check standard
        /// </summary>  
        /// <param name="messageList">message item</param>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// Perform UI action
        /// </summary>
        /// <param name="actionName">Action name</param>
        protected override ResultEntity Action(string actionName)
        {
            // Every action name yields this empty result, and no entity data is copied into it.
            AssegnazioneColliResult result = new AssegnazioneColliResult();

            return result;
        }

        /// <summary>
        /// Read function
        /// </summary>
        /// <param name="param">GenericParamEntity</param>
        /// <returns>An AbstractModalEntity</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base read creates mEntity first, and Entity then casts that instance with `as`,
            // so an entity of another type makes Entity null.
            mEntity = base.Read(param);

            AssegnazioneColliPackingListParamEntity info = param as AssegnazioneColliPackingListParamEntity;

            // With a null parameter, the entity is returned as the base read left it.
            if (param != null)
            {
                Entity.IdDocumentoPackingList = info.IdDocumentoPackingList;
                Entity.NumeroPackingList = info.NumeroPackingList;
                Entity.NumeroColliPackingList = info.NumeroColliPackingList;
                Entity.UtilizzaBarCodePerColli = info.UtilizzaBarCodePerColli;
                Entity.AbilitaGestioneDateValidita = info.AbilitaGestioneDateValidita;
                Entity.DataRegistrazione = info.DataRegistrazione;
                Entity.ControlloRiempimentoColloSuNumeroConfezioni = info.ControlloRiempimentoColloSuNumeroConfezioni;
                // The rows become the list still to be assigned, held in an ObservableList built
                // from the parameter's sequence.
                Entity.DettagliMovimentazioneDaAssegnare = new ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione>(info.RigheDettagliPackingList);
                Entity.TipoAnagrafica = info.TipoAnagrafica;

                // These flags are only ever set to true here; when no row needs lots or serial
                // numbers, they keep whatever value the base read gave them.
                if ((from a in info.RigheDettagliPackingList where a.GestitoLotti == true select a).Count() > 0) Entity.GestitoLotti = true;
                if ((from a in info.RigheDettagliPackingList where a.GestitoMatricole == true select a).Count() > 0) Entity.GestitoMatricole = true;

                // Variant handling turns on if any row uses variants, and NumeroVarianti then
                // takes the largest count among those rows: rows with 2 and 4 variants give 4.
                if ((from a in info.RigheDettagliPackingList where a.GestitoVarianti == true select a).Count() > 0)
                {
                    Entity.GestitoVarianti = true;

                    List<RigaDettaglioMovimentazionePackingListAssegnazione> listaVarianti = (from a in info.RigheDettagliPackingList where a.GestitoVarianti == true orderby a.NumeroVarianti descending select a).ToList();
                    if (listaVarianti.Count > 0)
                    {
                        Entity.NumeroVarianti = listaVarianti[0].NumeroVarianti;
                    }
                }
                // Locations follow the same rule: NumeroCoordinate becomes the highest coordinate
                // count among the rows that manage locations.
                if ((from a in info.RigheDettagliPackingList where a.GestisceUbicazioni == true select a).Count() > 0)
                {
                    Entity.GestisceUbicazioni = true;
                    List<RigaDettaglioMovimentazionePackingListAssegnazione> listaCoordinate = (from a in info.RigheDettagliPackingList where a.GestisceUbicazioni == true orderby a.NumeroCoordinate descending select a).ToList();
                    if (listaCoordinate.Count > 0)
                    {
                        Entity.NumeroCoordinate = listaCoordinate[0].NumeroCoordinate;
                    }
                }
            }

            // Returns the same instance that the Entity property exposes.
            return mEntity;
        }
    }
}
