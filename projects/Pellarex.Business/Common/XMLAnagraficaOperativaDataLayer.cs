/*
 * Resolves the registry entry named by an IdAnagrafica element in an XML document to a database
 * id, creating the entry when nothing matches. It then writes that id in place of the element's
 * contents. Convert first runs subclass hooks that read the document and set state. Next it looks
 * up by VAT number and fiscal code in the subclass's own area, then in its cross area. Only after
 * that does it build a new entity through the subclass's engine. Subclasses supply engines,
 * entities and table names, which depend on the state the hooks set, so the hooks must run first.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;


namespace Pellarex.Common
{
    public abstract class XMLAnagraficaOperativaDataLayer : DataLayerBase, IXMLDAL
    {
        /// <summary>
        /// Set only by a subclass's ImpostaLead. While it is true, Convert skips the cross-area
        /// lookup.
        /// </summary>
        protected bool mLead;

        protected abstract AnagraficaEngine GetEngine();
        protected abstract AnagraficaEntity GetEntity(AnagraficaEngine engine);

        protected abstract AnagraficaEngine GetCrossEngine();
        protected abstract AnagraficaEntity GetCrossEntity(AnagraficaEngine engine, int idAnagrafica);

        /// <summary>
        /// Names the area table joined in the lookups: the subclass's own table for false, its
        /// cross-area table for true.
        /// </summary>
        protected abstract string GetTableName(bool crossarea);

        public XMLAnagraficaOperativaDataLayer(string itemName)
            : base(itemName) { }

        /// <summary>
        /// Only the first IdAnagrafica element in the document is handled. Its Value is the joined
        /// text of all its descendants, so an element with child data is processed. A bare element
        /// holding 0, or no element at all, leaves the document unchanged.
        /// </summary>
        public XDocument Convert(XDocument xmlDoc)
        {
            // verifica se esiste il tag della anagrafica
            XElement xIdAnagrafica = xmlDoc.XPathSelectElement("//IdAnagrafica");

            // se non esiste ritorna il documento originale
            if (xIdAnagrafica == null || (xIdAnagrafica != null && xIdAnagrafica.Value == "0"))
                return xmlDoc;

            // altrimenti per prima cosa ricerco un'anagrafica esistente
            XAttribute xPIVA = xIdAnagrafica.Attribute("PartitaIva");
            XAttribute xCF = xIdAnagrafica.Attribute("CF");

            // The hooks below run before the early return for missing identifiers. The lookups
            // call GetTableName, which reads the state those hooks set.
            int idAnagrafica = 0;

            // imposta il documento controparte di magazzino
            ImpostaControparteMagazzino(xmlDoc);

            // imposta se la tipologia provenienza è un lead
            ImpostaLead(xmlDoc);

            // se non ci sono dati di identificazione ritorna il documento originale
            if (xPIVA == null && xCF == null)
                return xmlDoc;

            // cerco la presenza di una anagrafica che abbia stessa partita iva o stesso cf
            if (xPIVA != null && !String.IsNullOrWhiteSpace(xPIVA.Value))
            {
                // The VAT number takes precedence. The fiscal code is tried after a failed VAT
                // lookup, or on its own when the VAT attribute is missing or blank; for example, a
                // blank PartitaIva with CF present goes straight to the fiscal-code lookup.
                idAnagrafica = GetIdAnagraficaFromPartitaIva(xPIVA.Value, false);

                if (idAnagrafica == 0 && xCF != null && !String.IsNullOrWhiteSpace(xCF.Value))
                    idAnagrafica = GetIdAnagraficaFromCodiceFiscale(xCF.Value, false);
            }
            else if (xCF != null && !String.IsNullOrWhiteSpace(xCF.Value))
                idAnagrafica = GetIdAnagraficaFromCodiceFiscale(xCF.Value, false);

            // clono le info della anagrafica che si trova nel documento
            XElement xIdAnagraficaClone = new XElement(xIdAnagrafica);

            // se non ho avuto uno o piu match provo a verificare se ho i dati di una crossreferenze, per l'identificazione dell'anagrafica
            if (idAnagrafica == 0)
            {
                // A lead never searches the cross area. Whatever the cross lookup returns, a new
                // entry is created: with a cross id its data is copied from that record, and with
                // 0 it is built from the document.
                if(!mLead)
                {
                    // cerco l'anagrafica di cliente/fornitore
                    if (xPIVA != null && !String.IsNullOrWhiteSpace(xPIVA.Value))
                    {
                        idAnagrafica = GetIdAnagraficaFromPartitaIva(xPIVA.Value, true);

                        if (idAnagrafica == 0 && xCF != null && !String.IsNullOrWhiteSpace(xCF.Value))
                            idAnagrafica = GetIdAnagraficaFromCodiceFiscale(xCF.Value, true);
                    }
                    else if (xCF != null && !String.IsNullOrWhiteSpace(xCF.Value))
                        idAnagrafica = GetIdAnagraficaFromCodiceFiscale(xCF.Value, true);
                }

                // The clone is passed because it still holds the child elements the new entity is
                // built from. Absent attributes become empty strings.
                CreaNuovaAnagrafica(xIdAnagraficaClone, xPIVA != null ? xPIVA.Value : "", xCF != null ? xCF.Value : "", ref idAnagrafica);
            }

            // elimino tutti i discendenti node
            xIdAnagraficaClone.DescendantNodes().Remove();

            // ed imposto nel clone il value dell'id anagrafica
            xIdAnagraficaClone.Add(new XText(idAnagrafica.ToString()));

            // marco nel documento una anagrafica già caricata
            xIdAnagrafica.AddBeforeSelf(xIdAnagraficaClone);
            // Inserting the emptied clone before the original and then removing the original keeps
            // the element's position and attributes. For example, <IdAnagrafica
            // PartitaIva="X"><RagioneSociale>R</RagioneSociale></IdAnagrafica> becomes
            // <IdAnagrafica PartitaIva="X">42</IdAnagrafica> for id 42.
            xIdAnagrafica.Remove();

            return xmlDoc;
        }

        /// <summary>
        /// Builds and saves a new entry in the subclass's own area. idAnagrafica works both ways: a
        /// non-zero value is a cross-area match to copy from and is kept as the result, while 0 is
        /// replaced by the id returned by the update.
        /// </summary>
        private void CreaNuovaAnagrafica(XElement xIdAnagrafica, string partitaIva, string codiceFiscale, ref int idAnagrafica)
        {
            AnagraficaEngine engine = GetEngine();

            AnagraficaEntity entity = GetEntity(engine);
            // ImpostaTerzista runs before the identifiers and document values are applied, so
            // those later steps can overwrite what it sets.
            ImpostaTerzista(entity, xIdAnagrafica);

            entity.PartitaIva = partitaIva;
            entity.CodiceFiscale = codiceFiscale;

            // se ho trovato una crossarea importo tutte le info dell'anagrafica tranne quella identificativa
            // altrimenti imposto le proprietà dai nodi del documento
            if (idAnagrafica != 0)
            {
                AnagraficaEngine crossengine = GetCrossEngine();
                AnagraficaEntity crossentity = GetCrossEntity(crossengine, idAnagrafica);
                entity.ImportAnagrafica(crossentity, false);
            }
            else
            {
                PropertyInfo[] pinfo = entity.GetType().GetProperties();

                // DescendantNodes reaches every nesting level, so grandchildren are also matched
                // against the top-level entity's properties. Names that match no property are
                // ignored.
                foreach(XElement node in xIdAnagrafica.DescendantNodes().Where(a => a is XElement)) 
                {
                    SetProprieta(entity, pinfo, node);
                }
            }

            // Warnings are switched off, and only Error messages block the save. If any exist,
            // nothing is written and the exception lists each error text on its own line.
            entity.WarningOff = true;
            MessageList msgL = engine.ExecuteCheckEntity();

            if (msgL.Where(a => a.Type == MessageType.Error).Count() == 0)
            {
                ResultEntity result = engine.ExecuteUpdate();

                // Only a newly built entry takes its id from the update result; a cross-area id is
                // kept.
                if (idAnagrafica == 0)
                    idAnagrafica = result.Data.Get<int>("IdAnagrafica");
            }
            else
            {
                string msg = "Errore in inserimento dell'anagrafica:" + Environment.NewLine;

                foreach (MessageItem item in msgL.Where(a => a.Type == MessageType.Error))
                    msg += item.Text + Environment.NewLine;
                
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Returns the id from the first row whose fiscal code matches, among entries that also
        /// have a row in the area table from GetTableName, or 0 when there is none. Table names
        /// come from overrides and are formatted into the SQL, while the code is passed as a
        /// parameter. With no ORDER BY, which of several matches comes first is not fixed.
        /// </summary>
        private int GetIdAnagraficaFromCodiceFiscale(string CodiceFiscale, bool crossarea)
        {
            int ret = 0;

            System.Data.DataTable dtb = new System.Data.DataTable();
            DataDB db = DataDBFactory.DBCreate();

            string tableanagrafiche = GetTableNameAnagrafiche();
            string tableanagrafiche1 = GetTableName(crossarea);

            string sql = String.Format(@"SELECT A.IdAnagrafica 
                                         FROM {0} A
                                         INNER JOIN {1} C
	                                         ON A.IdAnagrafica = C.IdAnagrafica
                                         WHERE A.CodiceFiscale = @CodiceFiscale", tableanagrafiche, tableanagrafiche1);

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("CodiceFiscale", DataType.String, CodiceFiscale));

            db.ExecuteRead(dtb, sql, param);

            if (dtb.Rows.Count > 0)
                ret = dtb.Rows[0].GetField<int>("IdAnagrafica");

            return ret;
        }

        /// <summary>
        /// Same query as the fiscal-code lookup, but on PartitaIva. For example, the customer
        /// subclass with crossarea true joins STDAnagraficaFornitori and so finds a supplier with
        /// that VAT number.
        /// </summary>
        private int GetIdAnagraficaFromPartitaIva(string partitaIva, bool crossarea)
        {
            int ret = 0;

            System.Data.DataTable dtb = new System.Data.DataTable();
            DataDB db = DataDBFactory.DBCreate();

            string tableanagrafiche = GetTableNameAnagrafiche();
            string tableanagrafiche1 = GetTableName(crossarea);

            string sql = String.Format(@"SELECT A.IdAnagrafica 
                                         FROM {0} A
                                         INNER JOIN {1} C
	                                         ON A.IdAnagrafica = C.IdAnagrafica
                                         WHERE A.PartitaIva = @PartitaIva", tableanagrafiche, tableanagrafiche1);

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("PartitaIva", DataType.String, partitaIva));

            db.ExecuteRead(dtb, sql, param);

            if (dtb.Rows.Count > 0)
                ret = dtb.Rows[0].GetField<int>("IdAnagrafica");

            return ret;
        }

        /// <summary>
        /// Main registry table used in the lookups. Only the lead subclass replaces it.
        /// </summary>
        protected virtual string GetTableNameAnagrafiche()
        {
            return "STDAnagrafiche";
        }

        /// <summary>
        /// Copies one XML element into the readable and writable property with the same name,
        /// converting by the property type's simple name. Int16, Int32, Decimal and DateTime use
        /// System.Convert with the current culture and throw on unparsable text. Boolean is true
        /// only for the text 1, so "true" gives false. The AltriDati types recurse into the
        /// existing AltriDati object. Other types, including nullable ones whose type name is
        /// Nullable`1, are left unset.
        /// </summary>
        protected void SetProprieta(AbstractUpdatableEntity entity, PropertyInfo[] propertyInfos, XElement node)
        {
            foreach (PropertyInfo p in propertyInfos)
            {
                if (p.CanRead == true && p.CanWrite == true && p.Name == node.Name)
                {
                    string type = p.PropertyType.Name;

                    switch (type)
                    {
                        case "String":
                            p.SetValue(entity, node.Value, null);
                            break;

                        case "Int16":
                            p.SetValue(entity, System.Convert.ToInt16(node.Value), null);
                            break;

                        case "Int32":
                            p.SetValue(entity, System.Convert.ToInt32(node.Value), null);
                            break;

                        case "Decimal":
                            p.SetValue(entity, System.Convert.ToDecimal(node.Value), null);
                            break;

                        case "DateTime":
                            p.SetValue(entity, System.Convert.ToDateTime(node.Value), null);
                            break;

                        case "Boolean":
                            p.SetValue(entity, node.Value == "1" ? true : false, null);
                            break;

                        case "AltriDatiCliente":
                            AbstractUpdatableEntity altridaticlienteentity = GetPropertyValue(entity, "AltriDati", typeof(AltriDatiCliente));
                            PropertyInfo[] altridaticlienteinfo = typeof(AltriDatiCliente).GetProperties();

                            foreach (XElement cnode in node.DescendantNodes().Where(a => a is XElement))
                            {
                                SetProprieta(altridaticlienteentity, altridaticlienteinfo, cnode);
                            }

                            break;

                        case "AltriDatiFornitore":
                            AbstractUpdatableEntity altridatiforitoreentity = GetPropertyValue(entity, "AltriDati", typeof(AltriDatiFornitore));
                            PropertyInfo[] altridatifornitoreinfo = typeof(AltriDatiFornitore).GetProperties();

                            foreach (XElement cnode in node.DescendantNodes().Where(a => a is XElement))
                            {
                                SetProprieta(altridatiforitoreentity, altridatifornitoreinfo, cnode);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds a property by name and exact return type and returns its current value. Returns
        /// null when no such property exists or its value is not an AbstractUpdatableEntity.
        /// </summary>
        protected AbstractUpdatableEntity GetPropertyValue(object src, string propName, Type propType)
        {
            if (src == null) throw new ArgumentException("Value cannot be null.", "src");
            if (propName == null) throw new ArgumentException("Value cannot be null.", "propName");

            PropertyInfo prop = src.GetType().GetProperty(propName, propType);

            if (prop != null)
                return prop.GetValue(src, null) as AbstractUpdatableEntity;
            else
                return null;
        }

        /// <summary>
        /// Hooks with empty defaults. Subclasses override them to adjust the new entity or to read
        /// state from the document.
        /// </summary>
        protected virtual void ImpostaTerzista(AnagraficaEntity anagraficaFornitoriEntity, XElement xIdAnagrafica)
        {
        }

        protected virtual void ImpostaLead(XDocument xmlDoc) { }

        protected virtual void ImpostaControparteMagazzino(XDocument xmlDoc) { }
    }
}
