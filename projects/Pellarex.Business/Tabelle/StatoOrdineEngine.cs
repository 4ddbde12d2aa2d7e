/*
 * Prepares a StatoOrdine card. Read, ReadFromEntity and ReadFromTemplate each call their base and
 * then ImpostaId, which sets StatoOrdine to the next id. Read also picks TipoOrdine from the
 * enabled license modules.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Tabelle;

namespace Pellarex.Tabelle
{
    public class StatoOrdineEngine : CardEngineBase
    {
        protected StatoOrdineEngine(string item)
            : base(item)
        {
        }

        protected StatoOrdineEntity Entity
        {
            get { return (StatoOrdineEntity)mBusinessEntity; }
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();

            ImpostaId();

            // Without Produzione, TipoOrdine becomes 1, and without Acquisti it becomes 0. When
            // both are off the second check wins with 0, and with both enabled the value is left
            // as it was.
            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.Produzione))
            {
                Entity.TipoOrdine = 1;
            }
            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.Acquisti))
            {
                Entity.TipoOrdine = 0;
            }
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            ImpostaId();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            ImpostaId();
            return Entity;
        }

        private void ImpostaId()
        {
            var db = DataDBFactory.DBCreate();
            // The result is converted to SMALLINT so the scalar matches short, and ISNULL gives 1
            // on an empty table; a highest IdStato of 4 yields 5.
            Entity.StatoOrdine = db.ExecuteScalar<short>("SELECT CONVERT(SMALLINT,ISNULL(MAX(IdStato),0) + 1) AS IdStato FROM STDStatoOrdine", (DataParameters)null);
        }
    }
}
