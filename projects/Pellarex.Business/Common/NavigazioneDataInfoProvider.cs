/*
 * Answers document-navigation requests with a Navigazione entity built in one of two ways.
 * CreateEDI first settles a NavigazioneParamEntity, taken from EDIParam or assembled from the
 * named parameters, and its Dettagli flag picks the path. EseguiNavigazione runs the
 * STDNavigazioneDocumenti stored procedure and wraps the returned table. LeggiDatiDocumento
 * instead loads one generic document through AlbeTorCommon and turns it into label/value rows
 * chosen by document type. Both paths share the named parameters, since the procedure reads them
 * directly rather than through the parameter entity.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Provides document navigation. It returns either the linked documents from a stored procedure
    /// or, when details are requested, label/value rows describing one document.
    /// </summary>
    public class NavigazioneDataInfoProvider : EntityDataInfoProviderBase
    {

        #region Metodi protetti
        /// <summary>
        /// The name is ignored, so every request builds a Navigazione.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Navigazione);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            // CreateEDI reads this typed parameter from EDIParam.
            return typeof(NavigazioneParamEntity);
        }

        /// <summary>
        /// Both paths end in a Navigazione, built from a DataTable in one case and from a list of
        /// rows in the other.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // A typed parameter entity is used when given. Without one it is built from the named
            // parameters, which must then all exist and hold Int32, TipologiaDocumento, Int32 and
            // Boolean values.
            NavigazioneParamEntity p = EDIParam as NavigazioneParamEntity;
            // The test is on EDIParam itself, so the named parameters are read only when no
            // parameter object at all was passed.
            if (EDIParam == null)
            {
                // Each cast unboxes the stored object, so a value of another type, for example an
                // Int64 in IdDoc, throws InvalidCastException instead of converting.
                p = new NavigazioneParamEntity
                {
                    IdDocumento = (Int32)Parameters["IdDoc"].Value,
                    TipoDocumento = (Pellarex.Enum.TipologiaDocumento)Parameters["TipoDocumento"].Value,
                    IdRiga = (Int32)Parameters["IdRiga"].Value,
                    Dettagli = (Boolean)Parameters["Dettaglio"].Value
                };
            }

            // Dettagli is false: return the linked documents. True: return the description rows of
            // the single document.
            if (!p.Dettagli)
            {
                return EseguiNavigazione(p);
            }
            else
            {
                // The row list is wrapped in the same entity type as the stored-procedure table,
                // so callers of both modes receive a Navigazione.
                return new Navigazione(LeggiDatiDocumento(p));
            }


        }
        #endregion

        #region Metodi private
        /// <summary>
        /// The stored procedure takes IdDoc, TipoDocumento and IdRiga from the named parameters,
        /// not from parametri. These must therefore be present even when a typed entity was
        /// supplied.
        /// </summary>
        private Navigazione EseguiNavigazione(NavigazioneParamEntity parametri)
        {
            DataDB DB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            // A new collection carries just the three values the procedure takes, so Dettaglio and
            // any other named parameter are not sent to it.
            DataParameters parametriSQL = new DataParameters();
            parametriSQL.Add(Parameters["IdDoc"]);
            parametriSQL.Add(Parameters["TipoDocumento"]);
            parametriSQL.Add(Parameters["IdRiga"]);

            // The procedure's result set fills dtResult, which is handed to Navigazione as it is.
            DB.ExecuteStoredProc(dtResult, "STDNavigazioneDocumenti", parametriSQL);
            return new Navigazione(dtResult);
        }

        /// <summary>
        /// Builds label/value pairs for one document. An invalid document yields an empty list.
        /// Which labels appear depends on the document type.
        /// </summary>
        private List<RigaListaBase> LeggiDatiDocumento(NavigazioneParamEntity parametri)
        {
            // The document is fetched by type and id only; IdRiga takes no part in the detail
            // rows.
            DocumentoGenerico documento = AlbeTorCommon.GetDocumentoGenerico(this.AlbeTor, parametri.TipoDocumento, parametri.IdDocumento);
            // The list keeps the order of the Add calls below, so each case also fixes the order
            // of its labels.
            List<RigaListaBase> righeRitorno = new List<RigaListaBase>();
            // Dates are formatted with the current user's format settings.
            FormatInfo infoFormato = CurrentUserContext.Data(UserContext.Current);

            // Without a valid document no case runs, so the caller receives an empty list wrapped
            // in a Navigazione.
            if (documento.IsValid)
            {
                // Each label goes through TextItem and its Text becomes the row caption, while the
                // value is the document field turned into text.
                switch (parametri.TipoDocumento)
                {
                    // Payment stages give four rows, ending with the stage type and the stage
                    // description.
                    case TipologiaDocumento.PAYMENTSTAGE:
                        // A null date or blank text becomes an empty value, so every label is
                        // always present for the type.
                        righeRitorno.Add(new RigaListaBase(new TextItem("Data Registrazione").Text, (DBHelper.IsNullDate(documento.DataRegistrazione) ? string.Empty : documento.DataRegistrazione.ToString(infoFormato))));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Causale").Text, (string.IsNullOrWhiteSpace(documento.Causale) ? string.Empty : documento.Causale.ToString())));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Tipo Fase").Text, documento.TipoRiga.ToString()));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Fase").Text, (string.IsNullOrWhiteSpace(documento.Descrizione) ? string.Empty : documento.Descrizione.ToString())));
                        break;
                    // Orders and quotes share this case and give five rows. They are the only
                    // types that show allocation and movement type.
                    case TipologiaDocumento.Ordine:
                    case TipologiaDocumento.Preventivo:
                        righeRitorno.Add(new RigaListaBase(new TextItem("Data Registrazione").Text, (DBHelper.IsNullDate(documento.DataRegistrazione) ? string.Empty : documento.DataRegistrazione.ToString(infoFormato))));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Numero Documento").Text, (string.IsNullOrWhiteSpace(documento.NumeroDocumento) ? string.Empty : documento.NumeroDocumento.ToString())));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Tipo Ripartizione").Text, documento.TipoRipartizione.ToString()));

                        // Any movement type not listed below shows "Generico".
                        String tipomovimento = "Generico";
                        // Four analytic movement types map to captions with spaces, so
                        // LavorazioneInterna becomes "Lavorazione Interna".
                        switch (documento.TipoMovimento)
                        {
                            case TipoMovimentoAnalitico.Materiale:
                                tipomovimento = "Materiale";
                                break;
                            case TipoMovimentoAnalitico.Manodopera:
                                tipomovimento = "Manodopera";
                                break;
                            case TipoMovimentoAnalitico.LavorazioneEsterna:
                                tipomovimento = "Lavorazione Esterna";
                                break;
                            case TipoMovimentoAnalitico.LavorazioneInterna:
                                tipomovimento = "Lavorazione Interna";
                                break;
                        }



                        // Unlike the label, the movement text is added as a plain string and does
                        // not pass through TextItem.
                        righeRitorno.Add(new RigaListaBase(new TextItem("Tipo Movimento").Text, tipomovimento));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Commento").Text, (string.IsNullOrWhiteSpace(documento.Commento) ? string.Empty : documento.Commento.ToString())));
                        break;
                    // Project operations give three rows: two dates and the document number, with
                    // no registry data.
                    case TipologiaDocumento.PROGETTOOPERAZIONE:
                        righeRitorno.Add(new RigaListaBase(new TextItem("Data Registrazione").Text, (DBHelper.IsNullDate(documento.DataRegistrazione) ? string.Empty : documento.DataRegistrazione.ToString(infoFormato))));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Data Documento").Text, (DBHelper.IsNullDate(documento.DataDocumento) ? string.Empty : documento.DataDocumento.ToString(infoFormato))));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Numero Documento").Text, (string.IsNullOrWhiteSpace(documento.NumeroDocumento) ? string.Empty : documento.NumeroDocumento.ToString())));

                        break;
                    // Contracts give four rows; the number comes from NumeroDocumento under a
                    // contract-specific caption.
                    case TipologiaDocumento.Contratto:
                        righeRitorno.Add(new RigaListaBase(new TextItem("Data Registrazione").Text, (DBHelper.IsNullDate(documento.DataRegistrazione) ? string.Empty : documento.DataRegistrazione.ToString(infoFormato))));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Numero Contratto").Text, (string.IsNullOrWhiteSpace(documento.NumeroDocumento) ? string.Empty : documento.NumeroDocumento.ToString())));
                        // The registry id is shown as a plain number, with no blank check.
                        righeRitorno.Add(new RigaListaBase(new TextItem("Id Anagrafica").Text, documento.IdAnagrafica.ToString()));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Ragione Sociale").Text, (string.IsNullOrWhiteSpace(documento.RagioneSociale) ? string.Empty : documento.RagioneSociale.ToString())));
                        break;
                    // CRM quotes give the same four rows as contracts, with only the number
                    // caption changed.
                    case TipologiaDocumento.CRMPREVENTIVO:
                        righeRitorno.Add(new RigaListaBase(new TextItem("Data Registrazione").Text, (DBHelper.IsNullDate(documento.DataRegistrazione) ? string.Empty : documento.DataRegistrazione.ToString(infoFormato))));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Numero Preventivo").Text, (string.IsNullOrWhiteSpace(documento.NumeroDocumento) ? string.Empty : documento.NumeroDocumento.ToString())));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Id Anagrafica").Text, documento.IdAnagrafica.ToString()));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Ragione Sociale").Text, (string.IsNullOrWhiteSpace(documento.RagioneSociale) ? string.Empty : documento.RagioneSociale.ToString())));

                        break;
                    // Every type not handled above gets the full set of six rows.
                    default:
                        righeRitorno.Add(new RigaListaBase(new TextItem("Data Registrazione").Text, (DBHelper.IsNullDate(documento.DataRegistrazione) ? string.Empty : documento.DataRegistrazione.ToString(infoFormato))));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Data Documento").Text, (DBHelper.IsNullDate(documento.DataDocumento) ? string.Empty : documento.DataDocumento.ToString(infoFormato))));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Numero Documento").Text, (string.IsNullOrWhiteSpace(documento.NumeroDocumento) ? string.Empty : documento.NumeroDocumento.ToString())));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Id Anagrafica").Text, documento.IdAnagrafica.ToString()));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Ragione Sociale").Text, (string.IsNullOrWhiteSpace(documento.RagioneSociale) ? string.Empty : documento.RagioneSociale.ToString())));
                        righeRitorno.Add(new RigaListaBase(new TextItem("Commento").Text, (string.IsNullOrWhiteSpace(documento.Commento) ? string.Empty : documento.Commento.ToString())));
                        break;
                }
            }

            return righeRitorno;
        }
        #endregion
    }
}
