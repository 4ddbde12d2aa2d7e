/*
 * Loads the numbering-class record for either lots or serial numbers, choosing both the entity
 * type and the source table from the "TipoDettaglio" parameter and filtering rows by the "Classe"
 * parameter. GetEDIType and CreateEDI branch on the same parameter, so the type reported matches
 * the object actually returned.
 */
using System;
using System.Text;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class ClasseNumerazioneLottiMatricoleEntityDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            // The parameter value is cast directly, so a null Value throws instead of defaulting;
            // every value other than Lotti selects the matricole type.
            if ((TipoDettaglio)Parameters.FindByName("TipoDettaglio").Value == TipoDettaglio.Lotti)
            {
                return typeof(ClasseNumerazioneLotti);
            }
            else
            {
                return typeof(ClasseNumerazioneMatricole);
            }
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            StringBuilder sbCommand = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            String strTabella = String.Empty;
            // A missing or non-string Classe value yields null through the as cast and is bound as
            // the filter unchanged.
            String strCodClasse = Parameters.FindByName("Classe").Value as String;
            TipoDettaglio tipoDettaglio = (TipoDettaglio)Parameters.FindByName("TipoDettaglio").Value;

            if (tipoDettaglio == TipoDettaglio.Lotti)
            {
                strTabella = "MAGParametriLotti";
            }
            else
            {
                strTabella = "MAGParametriMatricole";
            }
            // The class code is bound as a parameter; only the table name, taken from two fixed
            // strings, is formatted into the SQL text.
            parameters.Add(new DataParameter("CodClasse", DataType.String, strCodClasse));

            sbCommand.AppendFormat("SELECT * FROM {0} WHERE CodClasse = @CodClasse", strTabella);

            // The generic argument must match the table chosen above so that the selected columns
            // map onto the right entity type.
            if (tipoDettaglio == TipoDettaglio.Lotti)
            {
                ClasseNumerazioneLotti entityClasse = new ClasseNumerazioneLotti();
                return dataDB.ExecuteRead<ClasseNumerazioneLotti>(sbCommand.ToString(), parameters);
            }
            else
            {
                ClasseNumerazioneMatricole entityClasse = new ClasseNumerazioneMatricole();
                return dataDB.ExecuteRead<ClasseNumerazioneMatricole>(sbCommand.ToString(), parameters);
            }
        }
    }
}
