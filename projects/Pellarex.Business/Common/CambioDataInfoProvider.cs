using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Text;

namespace Pellarex.Common
{
    public class CambioDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(Cambio);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        /// <summary>
        /// Builds the exchange rate between the base currency and the document currency. The
        /// CodDivisaDoc, Fixing, DataFixing and Inverso parameters are all optional.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            long ticks = Logger.StartTime("**** Provider Cambio", mItemName);
            Valuta valutaBase = AlbeTorCommon.GetValuta(AlbeTor);
            Valuta valutaDocumento;
            // 9999 marks a rate that was neither supplied nor found. It becomes 1 before the
            // Cambio is built.
            decimal fixing = 9999;
            DateTime dataFixing = DBHelper.NullDateValue;
            bool inverso = false;
            string codValutaDoc = string.Empty;
            DateTime dataCambio = DBHelper.NullDateValue;

            if (Parameters.FindByName("CodDivisaDoc") != null)
            {
                codValutaDoc = (string)Parameters["CodDivisaDoc"].Value;
            }
            if (Parameters.FindByName("Fixing") != null)
            {
                fixing = (decimal)Parameters["Fixing"].Value;
            }
            if (Parameters.FindByName("DataFixing") != null)
            {
                dataFixing = (DateTime)Parameters["DataFixing"].Value;
            }

            // Without a document currency code, the document currency is the base one.
            if (string.IsNullOrWhiteSpace(codValutaDoc))
                valutaDocumento = AlbeTorCommon.GetValuta(AlbeTor);
            else
                valutaDocumento = AlbeTorCommon.GetValuta(AlbeTor, codValutaDoc);

            // Without a reference date there is no rate lookup: the supplied fixing, or 1, is used
            // with inverso false.
            if (!DBHelper.IsNullDate(dataFixing))
            {
                if (fixing == 9999)
                {
                    // Ricerca del fixing e del nuovo valore di dataFixing basandosi sulla data fixing e sulle date dei fixing.
                    ImpostaFixing(valutaBase.Divisa, valutaDocumento.Divisa, dataFixing, ref fixing, ref dataCambio, ref inverso);
                }
                else
                {
                    // When an Inverso parameter is present, the direction lookup is skipped.
                    if (Parameters.FindByName("Inverso") == null)
                    {
                        //  Imposta inverso in base alla data fixing.
                        ImpostaInverso(valutaBase.Divisa, valutaDocumento.Divisa, dataFixing, fixing, dataCambio, ref inverso);

                    }
                    else
                    {
                        inverso = (bool)Parameters["Inverso"].Value;
                    }
                }
            }

            // Example: with no Fixing parameter and no STDFixing row on or before the date, the
            // rate is 1 and the direction comes from TassoInverso of the document currency.
            if (fixing == 9999)
            {
                fixing = 1;
            }
            var cambio = new Cambio(valutaBase, valutaDocumento, fixing, dataFixing, inverso);
            Logger.StopTime(ticks);
            return cambio;
        }

        ///<summary>
        /// Imposta il parametro inverso.
        /// Cerca all'indietro il fixing tra la divisa del documento e quella di base ordinandolo per data decrescente.
        /// Poi lo stesso per il fixing tra la divisa di base e quella del documento.
        /// Se entrambe le ricerche portano a risultati ritorna vero se il risultato del fixing con la divisa documento
        /// per seconda ha data più recente, altrimenti legge il diretto o inverso dalla divisa del documento.
        ///</summary>
        private void ImpostaInverso(String divisaBase, String divisaDocumento, DateTime dataFixing, decimal fixing, DateTime dataCambio, ref bool inverso)
        {
            DateTime dataFixingDirettoInterna = DBHelper.NullDateValue;
            DateTime dataFixingInversoInterna = DBHelper.NullDateValue;
            bool fixingInversoOk, fixingDirettoOk;
            decimal fixingDirettoInterno = 0;
            decimal fixingInversoInterno = 0;
            // Indipendentemente dei risultati delle ricerche effettua comunque il controllo su entrambe.
            fixingDirettoOk = LeggiFixing(divisaDocumento, divisaBase, dataFixing, ref dataFixingDirettoInterna, ref fixingDirettoInterno);
            fixingInversoOk = LeggiFixing(divisaBase, divisaDocumento, dataFixing, ref dataFixingInversoInterna, ref fixingInversoInterno);
            // On equal dates inverso is false, because the comparison is strict. The rate value is
            // never changed here.
            if (fixingDirettoOk && fixingInversoOk)
            {
                // Se sono state trovate entrambe ritorna vero se il fixing trovato con divisa del documento come seconda divisa ha la data più recente
                inverso = dataFixingInversoInterna > dataFixingDirettoInterna;
                return;
            }
            // Se non sono state trovate entrambe controlla il diretto o inverso sulla divisa del documento.
            inverso = LeggiDirettoInversoDaDivisa(divisaDocumento);
        }

        ///<summary>
        /// Imposta il parametro fixing.
        /// Cerca all'indietro il fixing tra la divisa del documento e quella di base ordinandolo per data decrescente.
        /// Poi lo stesso per il fixing tra la divisa di base e quella del documento.
        /// Se una sola ricerca porta a risultati viene utilizzato quel fixing. Se entrambe le ricerche portano a risultati
        /// viene utilizzato il fixing che ha data più recente. In base a quale fixing sia stato scelto imposta inverso.
        ///</summary>
        private void ImpostaFixing(String divisaBase, String divisaDocumento, DateTime dataFixing, ref decimal fixing, ref DateTime dataCambio, ref bool inverso)
        {
            // Direct means the document currency as CodDivisa1 and the base as CodDivisa2; inverse
            // is the opposite pair.
            DateTime dataFixingDirettoInterna = DBHelper.NullDateValue;
            DateTime dataFixingInversoInterna = DBHelper.NullDateValue;
            bool fixingDirettoOk, fixingInversoOk;
            decimal fixingDirettoInterno = 0;
            decimal fixingInversoInterno = 0;
            // Basandosi sulla data fixing ricerca i fixing diretto ed inverso per entrambe le divise.
            fixingDirettoOk = LeggiFixing(divisaDocumento, divisaBase, dataFixing, ref dataFixingDirettoInterna, ref fixingDirettoInterno);
            fixingInversoOk = LeggiFixing(divisaBase, divisaDocumento, dataFixing, ref dataFixingInversoInterna, ref fixingInversoInterno);
            // Example: reference date 10 March, direct row 8 March, inverse row 5 March, so the
            // direct rate of 8 March wins. On equal dates the inverse rate is taken.
            if (fixingDirettoOk && fixingInversoOk)
            {
                //Se sono stati trovati entrambi bisogna scegliere quale dei due utilizzare.
                if (dataFixingDirettoInterna > dataFixingInversoInterna)
                {
                    fixing = fixingDirettoInterno;
                    dataCambio = dataFixingDirettoInterna;
                    inverso = false;
                    return;
                }
                else
                {
                    fixing = fixingInversoInterno;
                    dataCambio = dataFixingInversoInterna;
                    inverso = true;
                    return;
                }
            }
            // Se ne è stato trovato solo uno attribuisce tutto al solo parametro trovato.
            if (fixingDirettoOk)
            {
                fixing = fixingDirettoInterno;
                dataCambio = dataFixingDirettoInterna;
                inverso = false;
            }
            // At most one of these two blocks runs, since the case where both were found returned
            // above.
            if (fixingInversoOk)
            {
                fixing = fixingInversoInterno;
                dataCambio = dataFixingInversoInterna;
                inverso = true;
            }
            // Se nessuna ricerca ha trovato risultati controlla il diretto o inverso sulla divisa del documento.
            if (!(fixingDirettoOk || fixingInversoOk))
            {
                // With no rate found, fixing stays at 9999 and the caller turns it into 1.
                inverso = LeggiDirettoInversoDaDivisa(divisaDocumento);
            }
        }

        ///<summary>
        /// Legge la data fixing ed il fixing per le divise passate; ritorna vero se esistono.
        ///</summary>
        private bool LeggiFixing(String divisa1, String divisa2, DateTime dataRiferimento, ref DateTime dataCambio, ref decimal fixing)
        {
            // Rows come newest first, so row 0 is the latest rate on or before dataRiferimento;
            // later rates are never used. When no row is found the ref arguments are left
            // unchanged.
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodDivisa1", DataType.String, divisa1));
            parameters.Add(new DataParameter("@CodDivisa2", DataType.String, divisa2));
            parameters.Add(new DataParameter("@DataFixing", DataType.Date, dataRiferimento));
            sql.Append("SELECT DataFixing, Fixing ");
            sql.Append("FROM STDFixing ");
            sql.Append("WHERE CodDivisa1 = @CodDivisa1 AND ");
            sql.Append("CodDivisa2 = @CodDivisa2 AND ");
            sql.Append("DataFixing <= @DataFixing ");
            sql.Append("ORDER BY DataFixing DESC");
            DataTable fixingTable = new DataTable();
            db.ExecuteRead(fixingTable, sql.ToString(), parameters);
            if (fixingTable.Rows.Count > 0)
            {
                dataCambio = Convert.ToDateTime(fixingTable.Rows[0]["DataFixing"]);
                fixing = Convert.ToDecimal(fixingTable.Rows[0]["Fixing"]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the TassoInverso flag of a currency. A currency missing from STDDivise counts as
        /// direct (false).
        /// </summary>
        private bool LeggiDirettoInversoDaDivisa(String divisa)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodDivisa", DataType.String, divisa));
            sql.Append("SELECT TassoInverso ");
            sql.Append("FROM STDDivise ");
            sql.Append("WHERE CodDivisa = @CodDivisa");
            DataTable cambioTable = new DataTable();
            db.ExecuteRead(cambioTable, sql.ToString(), parameters);
            return cambioTable.Rows.Count > 0 && Convert.ToBoolean(cambioTable.Rows[0]["TassoInverso"]);
        }
    }
}
