/*
 * Finds rows of COGScadenze that fail a set of consistency checks, shows them in a data view and
 * can delete them. Read turns on the three check flags and gives the view an empty Errori temp
 * table. The Refresh action builds a new table and fills it according to the flags.
 * CancellaScadenze deletes every COGScadenze row listed in the table held in Entity.Errori, after
 * which an empty table is returned.
 */
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
    [EDIAction("DataView")]
    [EngineEntity(typeof(CongruenzaScadenzeEntity))]
    public class CongruenzaScadenzeEngine : DataViewEngineBase
    {
        #region Constructors

        protected CongruenzaScadenzeEngine(string itemName) : base(itemName) { }

        #endregion

        #region Properties

        protected CongruenzaScadenzeEntity Entity
        {
            get { return this.mEntity as CongruenzaScadenzeEntity; }
        }

        #endregion

        #region Protected Methods

        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);

            Entity.PrimeNote = true;
            Entity.CicloAttivo = true;
            Entity.CicloPassivo = true;
            // Only the empty structure is created here, so the first view shows no rows until a
            // Refresh runs the checks.
            Entity.Errori = CreateTempTableScadenzeErrate();

            return this.mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // A null result from the base engine is replaced, so the Data.Add calls below always
            // have a target.
            ResultEntity risultato = base.Action(actionName) ?? new ResultEntity();

            switch (actionName)
            {
                case "Refresh":
                    // Passes false so the checks actually run and the filled table is sent back in
                    // the result.
                    TempTable error = CreateTempTableScadenzeErrate(false);
                    risultato.Data.Add(error);
                    break;
                case "CancellaScadenze":
                    CancellaScadenze();
                    // After the delete a fresh structure-only table is returned, so the view is
                    // emptied rather than re-checked.
                    TempTable errorDeleted = CreateTempTableScadenzeErrate();
                    risultato.Data.Add(errorDeleted);
                    break;
            }

            return risultato;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Deletes each COGScadenze row whose IdScadenza and NrRata pair appears in the Errori temp
        /// table; an empty table deletes nothing.
        /// </summary>
        private void CancellaScadenze()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("DELETE COGScadenze ");
            sb.AppendFormat("FROM COGScadenze INNER JOIN {0} ", Entity.Errori.TableName);
            sb.AppendFormat("ON COGScadenze.IdScadenza = {0}.IdScadenza AND COGScadenze.NrRata = {0}.NrRata ", Entity.Errori.TableName);

            DataDBFactory.DBCreate().ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Shared column list for the structure query and every check branch. The closings query
        /// below repeats the same columns under other aliases, so a column change must be made in
        /// both places to keep the UNION and the INSERT aligned.
        /// </summary>
        private string GetSelectClause()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT S.IdScadenza, S.NrRata, S.NumeroDocumento AS NrDoc, S.IdDoc, S.DataDoc, ");
            sb.Append("TD.Descrizione AS TipoDocumento, A.RagioneSociale, S.ImportoDare, S.ImportoAvere, ");
            sb.Append("S.ImportoDareVB, S.ImportoAvereVB, S.Partita, S.Annotazioni ");

            return sb.ToString();
        }

        /// <summary>
        /// With soloStruttura true, only the empty table is created and returned. With false, the
        /// same table is filled from a CTE that joins the enabled checks with UNION, plus one check
        /// that always runs.
        /// </summary>
        private TempTable CreateTempTableScadenzeErrate(bool soloStruttura = true)
        {
            string defaultSelect = GetSelectClause();
            bool unionNeeded = false;
            StringBuilder sb = new StringBuilder();

            sb.Append(defaultSelect);
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM COGScadenze S ");
            sb.Append("INNER JOIN STDTipologieDocumento TD ON S.TipoDocumento = TD.TipoDocumento ");
            sb.Append("INNER JOIN STDAnagrafiche A ON S.IdAnagrafica = A.IdAnagrafica ");
            // WHERE 0 = 1 makes SELECT ... INTO copy the column layout without copying any row.
            sb.Append("WHERE 0 = 1 ");

            TempTable tt = CreateTempTable<RigaErrori>("Errori", sb.ToString());

            if (soloStruttura)
                return tt;

            sb.Clear();
            sb.Append(";With ScadenzeErrate AS ( ");

            // unionNeeded records whether a branch has been written, so UNION goes only between
            // branches. With CicloAttivo off and CicloPassivo on, the text is the passive branch,
            // then UNION, then the closings query. With all three flags off, only the closings
            // query remains.
            if (Entity.CicloAttivo)
            {
                unionNeeded = true;
                sb.Append(defaultSelect);
                sb.Append("FROM COGScadenze S ");
                sb.Append("INNER JOIN STDTipologieDocumento TD ON S.TipoDocumento = TD.TipoDocumento ");
                sb.Append("INNER JOIN STDAnagrafiche A ON S.IdAnagrafica = A.IdAnagrafica ");
                sb.Append("LEFT OUTER JOIN ATTDocTeste ON (S.TipoDocumento = ATTDocTeste.TipoDocumento AND S.IdDoc = ATTDocTeste.IdDoc) ");
                // Keeps rows of document family 1 that have no matching ATTDocTeste header, seen
                // as a null or zero IdDoc from the outer join.
                sb.Append("WHERE TD.Famiglia = 1 AND isnull(ATTDocTeste.idDoc,0) = 0 ");
            }

            if (Entity.CicloPassivo)
            {
                if (unionNeeded)
                    sb.Append("UNION ");

                unionNeeded = true;
                sb.Append(defaultSelect);
                sb.Append("FROM COGScadenze S ");
                sb.Append("INNER JOIN STDTipologieDocumento TD ON S.TipoDocumento = TD.TipoDocumento ");
                sb.Append("INNER JOIN STDAnagrafiche A ON S.IdAnagrafica = A.IdAnagrafica ");
                sb.Append("LEFT OUTER JOIN PASDocTeste ON (S.TipoDocumento = PASDocTeste.TipoDocumento AND S.IdDoc = PASDocTeste.IdDoc) ");
                // Same check for family 2 against PASDocTeste.
                sb.Append("WHERE TD.Famiglia = 2 AND isnull(PASDocTeste.idDoc,0) = 0 ");
            }

            if (Entity.PrimeNote)
            {
                if (unionNeeded)
                    sb.Append("UNION ");

                unionNeeded = true;
                sb.Append(defaultSelect);
                sb.Append("FROM COGScadenze S ");
                sb.Append("INNER JOIN STDTipologieDocumento TD ON S.TipoDocumento = TD.TipoDocumento ");
                sb.Append("INNER JOIN STDAnagrafiche A ON S.IdAnagrafica = A.IdAnagrafica ");
                // Two checks for document types 21 and 22: the first finds no COGPrimeNoteRCont
                // row whose IdPrimaNota equals the row's IdDoc, the second finds none linked
                // through IdScadenza. UNION drops the duplicate when a row fails both.
                sb.Append("LEFT OUTER JOIN COGPrimeNoteRCont ON S.IdDoc = COGPrimeNoteRCont.IdPrimaNota ");
                sb.Append("WHERE isnull(COGPrimeNoteRCont.IdPrimaNota, 0) = 0 AND (S.TipoDocumento = 21 OR S.TipoDocumento = 22) ");

                sb.Append("UNION ");
                sb.Append(defaultSelect.ToString());
                sb.Append("FROM COGScadenze S ");
                sb.Append("INNER JOIN STDTipologieDocumento TD ON S.TipoDocumento = TD.TipoDocumento ");
                sb.Append("INNER JOIN STDAnagrafiche A ON S.IdAnagrafica = A.IdAnagrafica ");
                sb.Append("LEFT OUTER JOIN COGPrimeNoteRCont ON S.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
                sb.Append("WHERE isnull(COGPrimeNoteRCont.IdPrimaNota, 0) = 0 AND (S.TipoDocumento = 21 OR S.TipoDocumento = 22)");
            }

            if (unionNeeded)
                sb.Append("UNION ");

            // Always included: rows with TipoRata 1 and type 21 or 22 whose LinkApertura and
            // RataApertura point to no row with TipoRata 0, found through the outer join with IS
            // NULL.
            sb.Append("SELECT COGScadenzeChiusure.IdScadenza,  COGScadenzeChiusure.NrRata, COGScadenzeChiusure.NumeroDocumento as NrDoc, COGScadenzeChiusure.IdDoc, COGScadenzeChiusure.DataDoc, ");
            sb.Append("STDTipologieDocumento.Descrizione as TipoDocumento, STDAnagrafiche.RagioneSociale, COGScadenzeChiusure.ImportoDare, COGScadenzeChiusure.ImportoAvere, ");
            sb.Append("COGScadenzeChiusure.ImportoDareVB, COGScadenzeChiusure.ImportoAvereVB, COGScadenzeChiusure.Partita, COGScadenzeChiusure.Annotazioni ");
            sb.Append("FROM COGScadenze AS COGScadenzeChiusure ");
            sb.Append("INNER JOIN STDTipologieDocumento ON COGScadenzeChiusure.TipoDocumento = STDTipologieDocumento.TipoDocumento ");
            sb.Append("INNER JOIN STDAnagrafiche ON COGScadenzeChiusure.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            sb.Append("LEFT OUTER JOIN COGScadenze AS COGScadenzeAperture ");
            sb.Append("ON (COGScadenzeAperture.TipoRata = 0  AND COGScadenzeChiusure.LinkApertura = COGScadenzeAperture.IdScadenza ");
            sb.Append("AND COGScadenzeChiusure.RataApertura = COGScadenzeAperture.NrRata ");
            sb.Append("AND (COGScadenzeChiusure.TipoDocumento = 21 OR COGScadenzeChiusure.TipoDocumento = 22)) ");
            sb.Append("WHERE COGScadenzeChiusure.TipoRata = 1 AND COGScadenzeAperture.IdScadenza IS NULL ");
            sb.Append("AND (COGScadenzeChiusure.TipoDocumento = 21 OR COGScadenzeChiusure.TipoDocumento = 22) ");

            // Column order in the INSERT and in the inner SELECT must match the CTE's columns,
            // which come from GetSelectClause.
            sb.AppendFormat(") INSERT INTO {0} ", tt.TableName);
            sb.Append("(IdScadenza, NrRata, NrDoc, IdDoc, DataDoc, TipoDocumento, RagioneSociale, ");
            sb.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, Partita, Annotazioni) ");
            sb.Append("SELECT IdScadenza, NrRata, NrDoc, IdDoc, DataDoc, TipoDocumento, RagioneSociale, ");
            sb.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, Partita, Annotazioni ");
            sb.Append("FROM ScadenzeErrate ");

            DataDBFactory.DBCreate().ExecuteCommand(sb.ToString());
            Refresh(tt);

            return tt;
        }

        #endregion
    }
}
