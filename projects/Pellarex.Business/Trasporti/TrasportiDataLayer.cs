/*
 * Checks a carrier against the transport services asked for on documents, customer shipping
 * addresses and customer records, and gets the expected cost of a document's services. The cost
 * lookup joins the chargeable service codes into a comma-separated string and passes it, with the
 * carrier, weight, value, volume and date, to the stored procedure TRAGetCostiServiziTrasporti.
 * The three CheckServiziVettore variants differ only in where they read service codes and carrier
 * id from. All three run the same query, which splits the codes and keeps those the carrier does
 * not provide, and add one message per code returned. Each method gets its DataDB from
 * DataDBFactory.DBCreate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Anagrafiche;
using Pellarex.Operativi;


namespace Pellarex.Trasporti
{
    public class TrasportiDataLayer : DataLayerBase
    {
        #region Private Fields 

        /// <summary>
        /// Set once, in the constructor, from the factory.
        /// </summary>
        private DataDB db;
        #endregion


        #region Constructor   
        protected TrasportiDataLayer(String itemName)
            : base(itemName)
        {
            this.db = DataDBFactory.DBCreate();
        }
        #endregion
        #region Gestione Costi di trasporto per servizio

        /// <summary>
        /// Reads the services, carrier and totals from the document and hands them to the overload
        /// below.
        /// </summary>
        public List<RigaServizioTrasportoEdi> GetCostiAttesiServiziTrasporti(DocumentoOperativoEntity entity)
        {
            var dd = DataDBFactory.DBCreate();

            // Services marked Gratuito are dropped, so they add no cost. For example, services A
            // (paid), B (free) and C (paid) become "A,C".
            string servizi = String.Join(",", entity.RigheServiziTrasporto.Where(a=>a.Gratuito==false).Select(a => a.Servizio));
            return GetCostiAttesiServiziTrasporti(servizi, entity.CodaDocumento.Vettore1, 
                                                        entity.CodaDocumento.TotalePesoLordo,
                                                        entity.TotaleMerceVB, 
                                                        entity.CodaDocumento.TotaleCubaggio, 
                                                       ((Common.DocumentoEntityBase)entity).DataDocumento);
        }

        public List<RigaServizioTrasportoEdi> GetCostiAttesiServiziTrasporti(String servizi, int idVettore1, 
                                                                decimal totalePesoLordo, decimal totaleMerceVB,
                                                                decimal totaleCubaggio, DateTime dataDocumento)
        {
            // This local db hides the field of the same name, so the procedure runs on a new
            // DataDB from the factory.
            var db = DataDBFactory.DBCreate();

            DataParameters xxx = new DataParameters();
            xxx.Add(new DataParameter("Servizi", DataType.String,servizi));
            xxx.Add(new DataParameter("IdVettore", DataType.Int,idVettore1));
            xxx.Add(new DataParameter("Peso", DataType.Decimal,totalePesoLordo));
            xxx.Add(new DataParameter("Valore", DataType.Decimal,totaleMerceVB));
            xxx.Add(new DataParameter("Volume", DataType.Decimal,totaleCubaggio));
            xxx.Add(new DataParameter("DataDocumento", DataType.Date,dataDocumento));

            // The parameter names above must match those of the stored procedure, and its result
            // set is mapped to a list of RigaServizioTrasportoEdi.
            return db.ExecuteStoredProc<List<RigaServizioTrasportoEdi>>("TRAGetCostiServiziTrasporti", xxx);
        }
        #endregion
        #region Gestione check servizi documenti
        public void CheckServiziVettoreDocumento(DocumentoOperativoEntity entity, MessageList messageList)
        {
            // Runs only when the document has at least one service row and a carrier id above
            // zero; otherwise messageList is left untouched.
            if (entity.RigheServiziTrasporto.Count > 0 && entity.CodaDocumento.Vettore1 > 0)
            {
                var sql = new StringBuilder();
                var db = DataDBFactory.DBCreate();
                var dt = new DataTable();

                // All services are checked, free ones included, unlike in the cost lookup.
                var codServizi = String.Join(",", entity.RigheServiziTrasporto.Select(p =>p.Servizio));
                DataParameters pp = new DataParameters();
                pp.Add(new DataParameter("IdVettore", DataType.Int,entity.CodaDocumento.Vettore1));
                pp.Add(new DataParameter("Servizi", DataType.String, codServizi));

                // The query text refers to @IdVettore and @Servizi, which are bound from pp.
                SqlCheckServiziVettore(sql);
                db.ExecuteRead(dt, sql.ToString(), pp);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each row returned is one requested service the carrier lacks, and its
                        // description fills the {0} placeholder of the message.
                        messageList.Add(new MessageItem("Servizio {0} non fornito dal Vettore", -1, DataTableHelper.GetField<string>(dr,"Descrizione")));
                    }
                }
            }
        }
        #endregion
        #region Gestione check servizi indirizzi
        /// <summary>
        /// Same check as for documents, applied to the services of a customer shipping address and
        /// its IdVettore.
        /// </summary>
        public void CheckServiziVettore(ServiziSpedizioneIndirizzoClienteEntity entity, MessageList messageList)
        {
            if (entity.RigheServizi.Count > 0 && entity.IdVettore > 0)
            {
                var sql = new StringBuilder();
                var db = DataDBFactory.DBCreate();
                var dt = new DataTable();

                var codServizi = String.Join(",", entity.RigheServizi.Select(p => p.CodServizio));
                DataParameters pp = new DataParameters();
                pp.Add(new DataParameter("IdVettore", DataType.Int, entity.IdVettore));
                pp.Add(new DataParameter("Servizi", DataType.String, codServizi));

                SqlCheckServiziVettore(sql);
                db.ExecuteRead(dt, sql.ToString(), pp);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        messageList.Add(new MessageItem("Servizio {0} non fornito dal Vettore", -1, DataTableHelper.GetField<string>(dr, "Descrizione")));
                    }
                }
            }
        }
        #endregion

        #region Gestione check servizi cliente
        /// <summary>
        /// Same check, applied to the shipping services in the customer record and to carrier
        /// AltriDati.Vettore1.
        /// </summary>
        public void CheckServiziVettore(AnagraficaClientiEntity entity, MessageList messageList)
        {
            if (entity.RigheServiziSpedizione.Count > 0 && entity.AltriDati.Vettore1 > 0)
            {
                var sql = new StringBuilder();
                var db = DataDBFactory.DBCreate();
                var dt = new DataTable();

                var codServizi = String.Join(",", entity.RigheServiziSpedizione.Select(p => p.CodServizio));
                DataParameters pp = new DataParameters();
                pp.Add(new DataParameter("IdVettore", DataType.Int, entity.AltriDati.Vettore1));
                pp.Add(new DataParameter("Servizi", DataType.String, codServizi));

                SqlCheckServiziVettore(sql);
                db.ExecuteRead(dt, sql.ToString(), pp);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        messageList.Add(new MessageItem("Servizio {0} non fornito dal Vettore", -1, DataTableHelper.GetField<string>(dr, "Descrizione")));
                    }
                }
            }
        }
        #endregion
        #region code
        private void SqlCheckServiziVettore(StringBuilder sb)
        {
            // FUNSplit turns @Servizi into rows with column Valore. The inner join keeps only
            // codes found in TRAServiziSpedizione, so an unknown code gives no message. NOT IN
            // then keeps codes the carrier lacks; for example, "A,B" with a carrier offering only
            // A returns B and its description.
            sb.Append("Select Valore,TRAServiziSpedizione.Descrizione from dbo.FUNSplit(@Servizi,',') f \r\n "+
                        "                        inner join TRAServiziSpedizione on f.Valore = TRAServiziSpedizione.CodServizio\r\n"+ 
                        "                        where valore not in (" + SqlServiziVettore() + ")"); 
        }

        private string SqlServiziVettore()
        {
            // A carrier's services are those listed for it directly, plus those attached to any
            // carrier category it belongs to through TRAVettoriAssociati. UNION merges both sets
            // and removes duplicates.
            return "select STDAnagraficaVettoriServiziSpedizione.CodServizio  \r\n"+
		       "\t\t\t\t\t\t\t\t\tfrom STDAnagraficaVettoriServiziSpedizione \r\n"+
		       "\t\t\t\t\t\t\t\t\twhere IdAnagrafica = @IdVettore\r\n"+
		       "\t\t\t\t\t\t\t\t\tunion\r\n"+
		       "\t\t\t\t\t\t\t\t\tselect TRAServiziSpedizioneAssociati.CodServizio\r\n"+
		       "\t\t\t\t\t\t\t\t\tfrom TRAVettoriAssociati \r\n"+
		       "\t\t\t\t\t\t\t\t\tinner join TRACategorieVettori on TRAVettoriAssociati.IdCategoriaVettori = TRACategorieVettori.IdCategoriaVettori\r\n"+
		       "\t\t\t\t\t\t\t\t\tinner join TRAServiziSpedizioneAssociati on TRACategorieVettori.IdCategoriaVettori = TRAServiziSpedizioneAssociati.IdCategoriaVettori\r\n"+
		       "\t\t\t\t\t\t\t\t\twhere IdAnagrafica = @IdVettore";
        }
        #endregion
    }

}
