/*
 * Sets the entity's ModuloUtilizzato flag when the IdModulo in a ConfermaModuloParamEntity is
 * referenced by any of four tables: QLTRapportoCollaudoTesta, QLTDichiarazioneTesta,
 * STDAnagraficaFornitoriQuestionari or QLTClasseCollaudiRighe. The lookups run one after another
 * on a single connection object, and the chain stops at the first match. When nothing matches, or
 * the parameter is of another type, Read leaves the flag untouched.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.Data;

using Pellarex.Common;

namespace Pellarex.Qualita
{
    public class ConfermaModuloEngine : ModalEngineBase
    {
        protected ConfermaModuloEntity Entity => (ConfermaModuloEntity)this.mEntity;

        protected ConfermaModuloEngine(string item) : base(item) { }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Only this parameter type carries IdModulo; with any other parameter the entity comes
            // back after base.Read alone.
            if (param is ConfermaModuloParamEntity paramEntity)
            {
                DataDB db = DataDBFactory.DBCreate();
                DataTable dt = new DataTable();
                DataParameters dp = new DataParameters();

                // One parameter set is shared by all four queries, because each of them binds only
                // @IdModulo.
                dp.Add(new DataParameter("IdModulo", DataType.Int, paramEntity.IdModulo));

                // TOP 1 is enough because only the existence of a row matters, not which row it
                // is.
                string q = @"SELECT TOP 1 IdRapporto
				               FROM QLTRapportoCollaudoTesta
				               WHERE IdModuloFornitura = @IdModulo OR IdModuloCampione = @IdModulo";
                db.ExecuteRead(dt, q, dp);

                if (dt.Rows.Count > 0)
                {
                    Entity.ModuloUtilizzato = true;
                }
                else
                {
                    // Reached only when the previous query left dt with no rows, so reusing the
                    // same table still gives a meaningful row count here.
                    q = @"SELECT TOP 1 IdDichiarazione
			                FROM QLTDichiarazioneTesta
			                WHERE IdModulo = @IdModulo";
                    db.ExecuteRead(dt, q, dp);

                    if (dt.Rows.Count > 0)
                    {
                        Entity.ModuloUtilizzato = true;
                    }
                    else
                    {
                        q = @"SELECT TOP 1 IdAnagrafica
			                    FROM STDAnagraficaFornitoriQuestionari
			                    WHERE IdModulo = @IdModulo";
                        db.ExecuteRead(dt, q, dp);

                        if (dt.Rows.Count > 0)
                        {
                            Entity.ModuloUtilizzato = true;
                        }
                        else
                        {
                            // A module can be referenced on either the supply side or the sample
                            // side of a test class row, so both columns are checked.
                            q = @"SELECT TOP 1 IdClasseCollaudo
			                        FROM QLTClasseCollaudiRighe
			                        WHERE IdModuloFornitura = @IdModulo OR IdModuloCampione = @IdModulo";
                            db.ExecuteRead(dt, q, dp);
                            if (dt.Rows.Count > 0)
                            {
                                Entity.ModuloUtilizzato = true;
                            }
                        }
                    }
                }
            }
            return Entity;
        }
    }
}
