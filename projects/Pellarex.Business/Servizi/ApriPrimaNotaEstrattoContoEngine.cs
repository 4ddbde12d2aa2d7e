/*
 * Backs a modal view that lists the prime note rows reconciled against one bank statement line.
 * Read copies the statement id and line id from the incoming parameter entity into the modal
 * entity. LeggiDatiPrimeNote then uses those two ids as query parameters, so they must be set
 * before it runs. Actions go to the base engine.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
    [EDIAction("Modal")]
    [EngineEntity(typeof(ApriPrimaNotaEstrattoContoEntity))]
    public class ApriPrimaNotaEstrattoContoEngine : ModalEngineBase
    {
        #region Constructor

        protected ApriPrimaNotaEstrattoContoEngine(string itemName) : base(itemName) { }

        #endregion

        #region Properties

        /// <summary>
        /// Typed view of the inherited mEntity; the cast throws if the base engine holds any other
        /// entity type.
        /// </summary>
        protected ApriPrimaNotaEstrattoContoEntity Entity
        {
            get { return (ApriPrimaNotaEstrattoContoEntity)this.mEntity; }
        }

        #endregion

        #region Protected Methods

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // With no parameter the ids keep whatever values they already had, and the query below
            // still runs with them.
            if (param != null)
            {
                EstrattoContoBancaParamEntity estrattoContoParam = param as EstrattoContoBancaParamEntity;
                this.Entity.IdEstratto = estrattoContoParam.IdEstratto;
                this.Entity.IdRiga = estrattoContoParam.IdRiga;
            }
            
            this.Entity.RighePrimaNotaContabile = LeggiDatiPrimeNote();

            return this.Entity;
        }

        private ObservableList<RigaPrimaNota> LeggiDatiPrimeNote()
        {
            DataParameters cmdParms = new DataParameters()
            {
                new DataParameter("@IdEstratto", DataType.Int, this.Entity.IdEstratto),
                new DataParameter("@IdRiga", DataType.Int, this.Entity.IdRiga)
            };

            // Returns one row per reconciliation link between a prime note line and the statement
            // line, with that prime note's header fields. ImportoRiconciliato is the larger of the
            // line's ImportoDare and ImportoAvere: Dare 150 and Avere 0 give 150. When the two are
            // equal, the ELSE branch returns Avere, which is the same value.
            string sql = @"
                            SELECT 
                                COGPrimeNoteRiconciliate.IdPrimaNota, COGPrimeNoteTeste.CodCausale, COGPrimeNoteTeste.DataRegistrazione, COGPrimeNoteTeste.DataCompetenza, 
                                COGPrimeNoteTeste.CodProprieta, COGPrimeNoteTeste.Protocollo, COGPrimeNoteTeste.Commento, 
                                (CASE 
                                    WHEN COGPrimeNoteRCont.ImportoDare > COGPrimeNoteRCont.ImportoAvere 
                                    THEN COGPrimeNoteRCont.ImportoDare 
                                    ELSE COGPrimeNoteRCont.ImportoAvere 
                                END) AS ImportoRiconciliato 
                            FROM 
                                COGPrimeNoteRiconciliate 
                                INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteRiconciliate.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota 
                                INNER JOIN COGPrimeNoteRCont ON COGPrimeNoteRiconciliate.IdPrimaNota = COGPrimeNoteRCont.IdPrimaNota AND COGPrimeNoteRiconciliate.IdRigaPrimaNota = COGPrimeNoteRCont.IdRiga 
                            WHERE 
                                COGPrimeNoteRiconciliate.IdEstratto = @IdEstratto AND COGPrimeNoteRiconciliate.IdRigaEstratto = @IdRiga 
                            ";

            return DataDBFactory.DBCreate().ExecuteRead<ObservableList<RigaPrimaNota>>(sql, cmdParms);
        }

        /// <summary>
        /// Adds no actions of its own; every action name is handled by the base engine.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            return base.Action(actionName);
        }

        #endregion
    }
}
