/*
 * Reads a Listino header row from STDListinoTesta, choosing the query text by how many parameters
 * were supplied and binding that same parameter collection to it. Listino is reported as the
 * entity type, with no generic parameter type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Listini
{
    public class ListinoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder oSB = new StringBuilder();
            // Only the parameter count selects the query.
            switch (this.Parameters.Count)
            {
                case 1: // implica l'utilizzo di idListino
                    oSB.Append("SELECT * FROM STDListinoTesta WHERE IdListino = @IdListino ");
                    break;

                case 2: // implica l'utilizzo di idListino e di TipoListino
                    oSB.Append("SELECT * FROM STDListinoTesta WHERE IdListino = @IdListino AND TipoListino = @TipoListino ");
                    break;

                case 3: // implica l'utilizzo di idListino TipoListino e di SoloListiniAziendali
                    bool bSoloListiniAziendali = false;
                    // If no parameter has this name, the flag stays false and the unrestricted
                    // two-condition query is used.
                    if (this.Parameters.FindByName("SoloListiniAziendali") != null)
                    {
                        // The value is cast directly, so it must hold a bool.
                        bSoloListiniAziendali = (bool)this.Parameters["SoloListiniAziendali"].Value;
                    }
                    if (bSoloListiniAziendali == true)
                    {
                        // Keeps only rows whose IdAnagrafica is 0.
                        oSB.Append("SELECT * FROM STDListinoTesta WHERE IdListino = @IdListino AND TipoListino = @TipoListino AND IdAnagrafica = 0");
                    }
                    else
                    {
                        oSB.Append("SELECT * FROM STDListinoTesta WHERE IdListino = @IdListino AND TipoListino = @TipoListino ");
                    }
                    break;
            }
            // All parameters are bound, including SoloListiniAziendali, which the SQL never
            // references.
            return Pellarex.EstroAF.DataDBFactory.DBCreate().ExecuteRead<Listino>(oSB.ToString(), this.Parameters);
        }

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Listino);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
    }
}
