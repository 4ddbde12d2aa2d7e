/*
 * Reads one trip row from TSHTrasferteTeste, matched by IdTrasferta, together with the names of
 * its party and committente and the descriptions of its project, subproject, cost centre and
 * sub-centre. GetEDIType reports Trasferta as the entity type. CreateEDI builds the query and maps
 * the row onto a Trasferta. No generic parameter type is used.
 */
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Loads one trip by IdTrasferta, which Parameters must supply, together with party names and
    /// analytic descriptions.
    /// </summary>
    public class TrasfertaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string entityName)
        {
            return typeof(Trasferta);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// Every join is a left join, so a trip is still read when its party or analytic codes
        /// match nothing; only the joined names and descriptions are affected.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            var sb = new StringBuilder();

            // RagioneSociale belongs to IdAnagrafica and RagioneSocialeCommittente belongs to
            // IdCommittente. The descriptions are null when their code has no match.
            sb.Append(@"SELECT t.*, ana.RagioneSociale,RagioneSocialeCommittente = anacom.RagioneSociale ,
                        DescrizioneCommessa = ANACommesse.Descrizione,
                        DescrizioneSottoCommessa = ANASottoCommesse.Descrizione,
                        DescrizioneCdC = ANACentriCosto.Descrizione,
                        DescrizioneSottoCdC = ANASottoCentriCosto.Descrizione
                        FROM
                        TSHTrasferteTeste t
                        left join STDAnagrafiche anacom on anacom.IdAnagrafica = t.IdCommittente
                        left join STDAnagrafiche ana on ana.IdAnagrafica = t.IdAnagrafica
                        left join STDAnagrafiche on t.IdCommittente = STDAnagrafiche.IdAnagrafica
                        left join ANACommesse on ANACommesse.CodCommessa = t.CodCommessa
                        left join ANASottoCommesse on ANASottoCommesse.CodSottocommessa = t.CodSottoCommessa
                        left join ANACentriCosto on ANACentriCosto.CodCdc = t.CodCdc
                        left join ANASottoCentriCosto on ANASottoCentriCosto.CodSottoCdc = t.CodSottoCdc
                        WHERE IdTrasferta = @IdTrasferta");

            // Of the whole Parameters collection, the query refers only to @IdTrasferta.
            return DataDBFactory.DBCreate().ExecuteRead< Trasferta>(sb.ToString(),Parameters);
        }
    }
}
