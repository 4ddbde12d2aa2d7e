/*
 * Builds an XML tree of accounting movement types. CercaTipiMovimento loads every row of
 * COGTipiMovimentiContabili, and CreateEDI writes one Node per row under a Root element keyed
 * kRoot, then passes the string to TipiMovimentiContabiliXML.
 */
using System;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using System.Data;

namespace Pellarex.Contabilita
{
    public class TipoMovimentiContabiliXMLDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(TipiMovimentiContabiliXML);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder xmlString = new StringBuilder();
            DataTable M;
            
            M = CercaTipiMovimento();
            
            xmlString.Append(@"<Root Text= ""Tipi Movimenti Contabili"" Key=""kRoot"" xmlns="""">");
            // Rows are written in ascending IdTipoMovimento order. Each description is XML-escaped
            // so characters such as & or < do not break the markup, and the short id becomes the
            // Key. An empty table gives a Root with no Node children.
            foreach (DataRow row in M.Select("", "IdTipoMovimento ASC "))
            {
                xmlString.AppendFormat(@"<Node Text=""{0}"" Key=""{1}""/>",
                    System.Security.SecurityElement.Escape(DataTableHelper.GetField<string>(row, "Descrizione")),
                    DataTableHelper.GetField<short>(row, "IdTipoMovimento"));
            }
            xmlString.Append(@"</Root>");
            return new TipiMovimentiContabiliXML(xmlString.ToString());
        }

        private DataTable CercaTipiMovimento()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            
            DataTable TipiMovimentiContabili = new DataTable();
            
            StringBuilder lSQL = new StringBuilder();
            // There is no WHERE clause, so every movement type is read.
            lSQL.Append(@"SELECT IdTipoMovimento, Descrizione FROM COGTipiMovimentiContabili ");
            dataDB.ExecuteRead(TipiMovimentiContabili,lSQL.ToString());

            return TipiMovimentiContabili;
        }

    }

}
