/*
 * Extends the modal engine's read: after the base load, it checks whether the documentation named
 * by the IdDocumentazione parameter is referenced by any row of QLTModuloRigheCicloCollaudo and
 * records the answer in the entity's DocumentazioneUtilizzata flag.
 */
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
    public class ConfermaDocumentazioneQualitaEngine : ModalEngineBase
    {
        protected ConfermaDocumentazioneQualitaEntity Entity
        {
            get
            {
                return (ConfermaDocumentazioneQualitaEntity)this.mEntity;
            }
        }

        #region Costruttore

        protected ConfermaDocumentazioneQualitaEngine(string item)
            : base(item)
        { }

        #endregion



        #region Read

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // With no parameters the lookup is skipped, and the entity keeps whatever flag value
            // the base read left.
            if ((param.Parameters != null) && (param.Parameters.Count > 0))
            {
                DataDB dataDB = DataDBFactory.DBCreate();

                DataTable dataTable = new DataTable();

                DataParameters dataParams = new DataParameters();
                dataParams.Add(new DataParameter("IdDocumentazione", DataType.String, (int)param.Parameters.FindByName("IdDocumentazione").Value));

                // TOP 1 is enough, because only the existence of a referencing row matters.
                string commandText = @"SELECT TOP 1 IdDocumentazione
				               FROM QLTModuloRigheCicloCollaudo
				               WHERE IdDocumentazione = @IdDocumentazione";

                dataDB.ExecuteRead(dataTable, commandText, dataParams);

                // The flag is only ever set to true here; when no row is found it is left
                // unchanged.
                if (dataTable.Rows.Count > 0)
                {
                    Entity.DocumentazioneUtilizzata = true;
                }
            }

            return Entity;
        }

        #endregion
    }
}
