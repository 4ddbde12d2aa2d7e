/*
 * Card engine that, after the base read, sets the entity's operational party type from the
 * document's header. It looks up CodCausaleCont in the ATTDocTeste row for the entity's
 * IdDocumento and TipoDocumento. It then loads the CausaliContabili entry with that code through
 * AlbeTorCommon and copies its TipoAnagrafica onto the entity.
 */
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Interfaces;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Base class per la gestione dell'anagrafica di StatoDocumenti.
    /// </summary>
    [EDIAction("Card")]
    [EngineEntity(typeof(StatoDocumentiEntity))]
    public class StatoDocumentiEngine : CardEngineBase
    {
        #region Constructor

        protected StatoDocumentiEngine(string item) : base(item) { }

        #endregion

        #region Properties

        protected StatoDocumentiEntity Entity
        {
            // Reads mBusinessEntity rather than mEntity; the cast throws if it holds another type.
            get { return (StatoDocumentiEntity)mBusinessEntity; }
        }

        #endregion

        #region Protected Methods

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            DataTable dt = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters parameters = new DataParameters();

            // Parameters are taken from Entity after base.Read has run.
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.TipoDocumento));

            sb.Clear();
            sb.Append("SELECT CodCausaleCont FROM ATTDocTeste ");
            sb.Append("INNER JOIN ATTProprieta ON ATTproprieta.CodProprieta = ATTDocTeste.CodProprieta ");
            sb.Append("WHERE Iddoc = @iddoc AND ATTDocTeste.TipoDocumento = @TipoDocumento");
            db.ExecuteRead(dt, sb.ToString(), parameters);

            // With no header row, the party type is left as it was.
            if (dt.Rows.Count > 0)
            {
                CausaliContabili causale = AlbeTorCommon.GetCausaliContabili(AlbeTor, DataTableHelper.GetField<string>(dt.Rows[0], "CodCausaleCont"));

                // The type is copied only for a non-zero IdAnagrafica and only for Cliente,
                // Fornitore or ClienteFornitore. Any other TipoAnagrafica value leaves the
                // entity's value unchanged.
                if (Entity.IdAnagrafica != 0)
                {
                    switch (causale.TipoAnagrafica)
                    {
                        case TipoAnagraficaOperativa.Cliente:
                            Entity.TipoAnagraficaOperativa = TipoAnagraficaOperativa.Cliente;
                            break;
                        case TipoAnagraficaOperativa.Fornitore:
                            Entity.TipoAnagraficaOperativa = TipoAnagraficaOperativa.Fornitore;
                            break;
                        case TipoAnagraficaOperativa.ClienteFornitore:
                            Entity.TipoAnagraficaOperativa = TipoAnagraficaOperativa.ClienteFornitore;
                            break;
                    }
                }
            }

            return Entity;
        }

        #endregion
    }
}
