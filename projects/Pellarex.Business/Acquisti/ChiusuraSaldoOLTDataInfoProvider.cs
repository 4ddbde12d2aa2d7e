/*
 * Builds the balance-closing result for order rows identified by IdDocOlt and IdRigaOlt. CreateEDI
 * sorts the incoming material rows by that pair and sums their quantities per pair. For each pair
 * it asks LeggiQuantitàDaEvadere how much is still outstanding in the database, and when that is
 * larger than the summed quantity it adds the difference as a new row on the shared result
 * instance. It then attaches the company's balance-closing unload cause and its resolved warehouse
 * cause to the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    public class ChiusuraSaldoOLTDataInfoProvider : EntityDataInfoProviderBase
    {

        /// <summary>
        /// Every EDI name maps to ChiusuraSaldoOLTResult; the name argument is ignored.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ChiusuraSaldoOLTResult);
        }

        /// <summary>
        /// No generic parameter type is used for this result.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // EDIParam is cast directly; when it is null, all work is skipped and the instance is
            // returned as it stands.
            ChiusuraSaldoOLTParamEntity param = (ChiusuraSaldoOLTParamEntity)EDIParam;
            if (param != null)
            {
                // Running key of the group being summed; 0/0 means no group has started yet.
                int IdDocOltCorrente = 0;
                int IdRigaOltCorrente = 0;
                int IdRigaDdtCorrente = 0;

                decimal quantità = 0;
                decimal quantitàDaEvadere = 0;

                // Reset on each call so rows from an earlier call on the same provider do not pile
                // up.
                mEntityInstance.RigheMP = new List<RigaMPOLT>();

                //Leggo le righe che agganciano i dettagli di lavorazione (ordinandole per idDocOlt e IdRigaOlt)
                //e le riporto nel dataset EDI
                foreach (RigaMPOLT riga in param.RigheMP.OrderBy(a => a.IdDocOlt).ThenBy(a => a.IdRigaOlt))
                {
                    // The first row opens the group. Example: rows (doc 5, row 1, qty 3), (5, 1,
                    // 2), (5, 2, 4) sum the first two to 5, and the third row closes that group.
                    if (IdDocOltCorrente == 0 && IdRigaOltCorrente == 0)
                    {
                        IdDocOltCorrente = riga.IdDocOlt;
                        IdRigaOltCorrente = riga.IdRigaOlt;
                        IdRigaDdtCorrente = riga.IdRigaDdt;
                        quantità = riga.Quantita;
                    }
                    else if (IdDocOltCorrente != riga.IdDocOlt || IdRigaOltCorrente != riga.IdRigaOlt)
                    {

                        // verifica se la quantità da evadere è superiore alla quantità copiata
                        quantitàDaEvadere = LeggiQuantitàDaEvadere(IdDocOltCorrente, IdRigaOltCorrente);
                        // Example: outstanding 10 against a summed 5 adds a row of 5; when the
                        // summed quantity meets or exceeds the outstanding one, nothing is added.
                        if (quantitàDaEvadere > quantità)
                        {
                            // se si aggiunge la differenza alla quantità da copiare
                            mEntityInstance.RigheMP.Add(new RigaMPOLT(IdRigaDdtCorrente, IdDocOltCorrente, IdRigaOltCorrente, quantitàDaEvadere - quantità));
                        }

                        IdDocOltCorrente = riga.IdDocOlt;
                        IdRigaOltCorrente = riga.IdRigaOlt;
                        // IdRigaDdt is taken only from the first row of each group; later rows of
                        // the same group only add quantity.
                        IdRigaDdtCorrente = riga.IdRigaDdt;
                        quantità = riga.Quantita;
                    }
                    else
                    {
                        quantità = quantità + riga.Quantita;
                    }

                }

                // ultimo calcolo
                quantitàDaEvadere = LeggiQuantitàDaEvadere(IdDocOltCorrente, IdRigaOltCorrente);
                // The loop closes a group only when the key changes, so the last group is checked
                // here; with an empty list this runs for key 0/0 against quantity 0.
                if (quantitàDaEvadere > quantità)
                {
                    // se si aggiunge la differenza alla quantità da copiare
                    mEntityInstance.RigheMP.Add(new RigaMPOLT(IdRigaDdtCorrente, IdDocOltCorrente, IdRigaOltCorrente, quantitàDaEvadere - quantità));
                }

                // Company parameters supply the unload cause, and the cause result is resolved
                // against the registration date from the parameter.
                ParametriAziendaTerzisti parametriAzienda =  ((EDIAbstractFactoryBase)AlbeTor).GetParametriAziendaTerzisti();

                mEntityInstance.CausaleScaricoChiusuraSaldo = parametriAzienda.CausaleScaricoChiusuraSaldo;
                mEntityInstance.CausaleScaricoResult = ((EDIAbstractFactoryBase)AlbeTor).GetCausaleMagazzinoResult(mEntityInstance.CausaleScaricoChiusuraSaldo, param.DataRegistrazione, false);

            }
            return mEntityInstance;
        }

        private decimal LeggiQuantitàDaEvadere(int idDocOlt, int idRigaOlt)
        {
            // Sums QtaDettaglio minus QtaLavorata over the detail lines with NrDettaglio 2 of one
            // order row, passing both ids as parameters.
            DataDB db = DataDBFactory.DBCreate();

            System.Text.StringBuilder sqlCommand = new System.Text.StringBuilder();
            DataParameters dataPars = new DataParameters();

            dataPars.Add(new DataParameter("@IdDoc", DataType.Int, idDocOlt));
            dataPars.Add(new DataParameter("@IdRiga", DataType.Int, idRigaOlt));

            sqlCommand.Append("SELECT QtaDaEvadere = SUM(QtaDettaglio) - SUM(QtaLavorata) ");
            sqlCommand.Append("FROM PASDocDettaglioEvasione ");
            sqlCommand.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga AND NrDettaglio = 2 ");
            sqlCommand.Append("GROUP BY IdDoc, IdRiga ");

            System.Data.DataTable dt = new System.Data.DataTable();
            db.ExecuteRead(dt, sqlCommand.ToString(), dataPars);

            // No matching detail rows yields 0, so the caller never adds a difference for that
            // row.
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0].GetField<decimal>("QtaDaEvadere");
            }
            else
            {
                return 0;
            }
        }



        /// <summary>
        /// Single result instance per provider, filled and returned by CreateEDI.
        /// </summary>
        private ChiusuraSaldoOLTResult mEntityInstance = new ChiusuraSaldoOLTResult();
    }
}
