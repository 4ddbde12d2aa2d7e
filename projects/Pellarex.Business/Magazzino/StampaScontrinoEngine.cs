/*
 * Drives a receipt-printing module: reading loads the receipt parameters into the entity. The
 * ScontrinoStampato action then marks the entity's document as printed in MAGScontriniTeste.
 */
#region using directives

using System;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

#endregion using directives

namespace Pellarex.Magazzino
{
    public class StampaScontrinoEngine : ModalEngineBase
    {
        #region Constructors
        /// <summary>
        /// Non usare direttamente oggetti della classe ma utilizza il factory object.
        /// </summary>
        protected StampaScontrinoEngine(string itemName) :base(itemName)
        {
        }
        #endregion Constructors

        #region Entity
        /// <summary>
        /// Restituisce l'entity come StampaScontrinoEntity
        /// </summary>
        protected StampaScontrinoEntity Entity
        {
            get { return mEntity as StampaScontrinoEntity; }
        }
        #endregion Entity

        #region Modal data access
        /// <summary>
        /// Metodo richiamato per la lettura dati.
        /// </summary>
        /// <param name="param">Parametri di lettura</param>
        /// <returns>L'entity del modulo</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // Read del padre
            base.Read(param);

            // Loads the receipt settings after the base read, so they are on the entity returned
            // to the caller.
            Entity.ParametriScontrini = Pellarex.Common.AlbeTorCommon.GetParametriScontrini(AlbeTor);

            //Read del modulo
            return Entity;
        }

        #endregion Modal data access

        #region Azioni
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // Only ScontrinoStampato is handled. Any other action name returns an empty
            // ResultEntity.
            if (actionName == "ScontrinoStampato")
            {
                return ScontrinoStampato();
            }
            return result;
        }

        private ResultEntity ScontrinoStampato()
        {
            ResultEntity result = new ResultEntity();
            StringBuilder sb = new StringBuilder();
            DataParameters parameters = new DataParameters();
            DataDB dataDb = DataDBFactory.DBCreate();

            // The document id is passed as a parameter rather than concatenated into the SQL.
            parameters.Add(new DataParameter("@IdDocScontrino", DataType.Int, Entity.IdDocumento));
            sb.Append("UPDATE MAGScontriniTeste SET Stampato = 1 ");
            sb.Append("WHERE IDDoc = @IdDocScontrino ");

            // Only the Stampato flag changes; if no row has that IDDoc, nothing is updated.
            dataDb.ExecuteCommand(sb.ToString(), parameters);
            // The result always carries IdDocScontrino as 0, whichever document was updated.
            result.Data.Add("IdDocScontrino", 0);

            return result;
        }
        #endregion
    }
}
