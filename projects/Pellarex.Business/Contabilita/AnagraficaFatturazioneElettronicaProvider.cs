/*
 * Finds the supplier record that an incoming electronic invoice belongs to, using the VAT number,
 * tax code and receipt date from the PrimaNotaFatturazioneElettronicaParam in EDIParam. CreateEDI
 * queries suppliers and can narrow the rows by validity date and VAT number. When the query does
 * not return exactly one row, it tries to match on tax code. The answer goes into one reused
 * AnagraficaFatturazioneElettronicaEDI instance, and IdAnagrafica is zero when no single supplier
 * is found.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System;
using System.Data;
using System.Linq;
using Pellarex.EstroAF.Factories;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class AnagraficaFatturazioneElettronicaProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// One result instance shared by every call. CreateEDI overwrites its IdAnagrafica each
        /// time and returns this same object.
        /// </summary>
        private AnagraficaFatturazioneElettronicaEDI mEntityInstance = new AnagraficaFatturazioneElettronicaEDI();

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(AnagraficaFatturazioneElettronicaEDI);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            PrimaNotaFatturazioneElettronicaParam param = (PrimaNotaFatturazioneElettronicaParam)EDIParam;

            DataDB dataDb = DataDBFactory.DBCreate();
            var sqlCommand = new System.Text.StringBuilder();
            var parameters = new DataParameters();

            parameters.Add(new DataParameter("dataRicezione", DataType.Date, param.DataRicezione));
            parameters.Add(new DataParameter("partitaIva", DataType.String, param.PartitaIva));

            // WHERE 1 = 1 lets each optional filter below start with AND. Both parameters are
            // bound even when their clause is not appended.
            sqlCommand.Append(@"select STDAnagrafiche.idanagrafica, STDAnagrafiche.codicefiscale, STDAnagrafiche.partitaiva 
                            FROM STDAnagrafiche
                            INNER JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica 
                            WHERE 1 = 1 ");

            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

            // A null FineValidita is replaced by a fixed date literal, so suppliers with no end
            // date stay eligible.
            if (parametriAzienda.AbilitaGestioneDateValidita)
                sqlCommand.AppendFormat("AND ISNULL(STDAnagraficaFornitori.FineValidita, '29001231') > @dataRicezione ");

            if (!string.IsNullOrWhiteSpace(param.PartitaIva))
            {
                sqlCommand.AppendFormat("AND partitaiva = @partitaIva ");
            }


            List<AnagraficaFatturazioneElettronicaEDI> anagrafica = dataDb.ExecuteRead<List<AnagraficaFatturazioneElettronicaEDI>>(sqlCommand.ToString(), parameters);

            // Example: if two rows share the VAT number and only one has the invoice's tax code,
            // that one's id is used. Zero rows, or several rows with the same tax code, give
            // IdAnagrafica 0.
            if (anagrafica.Count == 1)
            {
                this.mEntityInstance.IdAnagrafica = anagrafica[0].IdAnagrafica;
            }
            else
            {
                anagrafica = anagrafica.Where(a => a.CodiceFiscale == param.CodiceFiscale).ToList();

                if (anagrafica.Count == 1)
                {
                    this.mEntityInstance.IdAnagrafica = anagrafica[0].IdAnagrafica;
                }
                else
                {
                    this.mEntityInstance.IdAnagrafica = 0;
                }
            }

            return this.mEntityInstance;           
        }
    }
}
