/*
 * Supplies a fixed import schema for consolidated data, built entirely from SQL literals rather
 * than from stored tables. CreateEDI reads the single header and, if one comes back, attaches the
 * column rows through SetRighe. The provider's Parameters are passed to both reads, but neither
 * query refers to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class SchemaImportazioneConsolidatiDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(SchemaImportazioneFile);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Create the context
            var context = DataDBFactory.DBCreate();

            // Lettura della testata
            var ediEntity = context.ExecuteRead<SchemaImportazioneFile>(this.CercaTesta(), this.Parameters);

            // The empty entity is a fallback if the header read yields nothing, so the caller
            // always gets an object.
            if (ediEntity == null)
            {
                // Se non ho la testata, non può morire
                ediEntity = new SchemaImportazioneFile();
            }
            else
            {
                // Altrimenti leggo le righe
                ediEntity.SetRighe(context.ExecuteRead<List<SchemaImportazioneFileRighe>>(this.CercaRighe(), this.Parameters));
            }

            return ediEntity;
        }

        private string CercaTesta()
        {
            // Create the query
            var strRead = new StringBuilder();
            // A constant header row: the schema code 'CONS' ties it to the rows built in
            // CercaRighe.
            strRead.Append("SELECT CodSchema = 'CONS', Descrizione = 'Schema fisso Consolidato' ");

            return strRead.ToString();
        }

        /// <summary>
        /// Seven constant rows, one per import column: period, company, account, amount,
        /// intercompany flag, counterpart company and currency. IdRiga and NrRiga both equal the
        /// column's position. DataType holds a .NET type name.
        /// </summary>
        private string CercaRighe()
        {
            // Create the query
            var strRead = new StringBuilder();
            // Lunghezza is 0 and Obbligatorio is false on every row. CONVERT fixes their SQL types
            // as int and bit, so every UNION ALL branch yields the same column types.
            strRead.Append("SELECT CodSchema = 'CONS',IdRiga = 1,NrRiga = 1,Codice='CodPeriodo',Descrizione='Periodo',Lunghezza=Convert(int,0),Obbligatorio = Convert(bit,0),DescrizioneXLS='Periodo', DataType = 'System.String'");
            // UNION ALL keeps every branch without a duplicate check. A new column needs another
            // branch with the same column list and the next IdRiga and NrRiga.
            strRead.Append(" UNION ALL ");
            strRead.Append("SELECT CodSchema = 'CONS',IdRiga = 2,NrRiga = 2,Codice='CodAzienda',Descrizione='Azienda',Lunghezza=Convert(int,0),Obbligatorio = Convert(bit,0),DescrizioneXLS='Azienda', DataType = 'System.String'");
            strRead.Append(" UNION ALL ");
            strRead.Append("SELECT CodSchema = 'CONS',IdRiga = 3,NrRiga = 3,Codice='CodConto',Descrizione='Conto',Lunghezza=Convert(int,0),Obbligatorio = Convert(bit,0),DescrizioneXLS='Conto', DataType = 'System.String'");
            strRead.Append(" UNION ALL ");
            strRead.Append("SELECT CodSchema = 'CONS',IdRiga = 4,NrRiga = 4,Codice='Importo',Descrizione='Importo',Lunghezza=Convert(int,0),Obbligatorio = Convert(bit,0),DescrizioneXLS='Importo', DataType = 'System.Decimal'");
            strRead.Append(" UNION ALL ");
            strRead.Append("SELECT CodSchema = 'CONS',IdRiga = 5,NrRiga = 5,Codice='Intercompany',Descrizione='Intercompany',Lunghezza=Convert(int,0),Obbligatorio = Convert(bit,0),DescrizioneXLS='Intercompany', DataType = 'System.Boolean'");
            strRead.Append(" UNION ALL ");
            strRead.Append("SELECT CodSchema = 'CONS',IdRiga = 6,NrRiga = 6,Codice='CodAziendaControparte',Descrizione='Azienda Controparte',Lunghezza=Convert(int,0),Obbligatorio = Convert(bit,0),DescrizioneXLS='Azienda Controparte', DataType = 'System.String'");
            strRead.Append(" UNION ALL ");
            strRead.Append("SELECT CodSchema = 'CONS',IdRiga = 7,NrRiga = 7,Codice='CodDivisa',Descrizione='Divisa',Lunghezza=Convert(int,0),Obbligatorio = Convert(bit,0),DescrizioneXLS='Divisa', DataType = 'System.String'");

            return strRead.ToString();
        }
    }
}
