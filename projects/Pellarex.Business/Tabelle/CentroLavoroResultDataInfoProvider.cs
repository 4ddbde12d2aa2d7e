/*
 * Builds a flattened CentroLavoroResult for one work centre. It combines the centre's own fields
 * with those of its standard machine and its standard staff member. CreateEDI reads CodCentro and
 * CostiOrari from Parameters into fields, then FillCentroLavoro loads the centre through
 * AlbeTorTabelle. When the codes are set, it also loads the machine through AlbeTorTabelle and the
 * staff member through AlbeTorAnagrafica, passing CostiOrari to both.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Tabelle
{
    public class CentroLavoroResultDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// CreateEDI writes both fields and FillCentroLavoro reads them, so FillCentroLavoro sees
        /// the right values only after CreateEDI has run on this instance.
        /// </summary>
        string mCentroLavoro;
        bool mCostiOrari;

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CentroLavoroResult);
        }
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // These are direct casts: CodCentro must be a string or null, and CostiOrari must be a
            // non-null bool, or the cast throws.
            mCentroLavoro = (string)Parameters["CodCentro"].Value;
            mCostiOrari = (bool)Parameters["CostiOrari"].Value;

            return FillCentroLavoro();
        }

        private CentroLavoroResult FillCentroLavoro()
        {
            CentroLavoroResult result = new CentroLavoroResult();

            // The centre's own fields are copied as returned. MacchinarioStandard and
            // PersonaleStandard decide whether the two further lookups run.
            CentroLavoro centroLavoro = AlbeTorTabelle.GetCentroLavoro((EDIAbstractFactoryBase)AlbeTor, mCentroLavoro);
            result.CentroLavoro = centroLavoro.Centro;
            result.Descrizione = centroLavoro.Descrizione;
            result.Critico = centroLavoro.Critico;
            result.Reparto = centroLavoro.Reparto;

            result.MacchinarioStandard = centroLavoro.MacchinarioStandard;
            result.PersonaleStandard = centroLavoro.PersonaleStandard;

            // A null, empty or whitespace machine code skips this lookup and leaves every
            // Macchinario_ field of the result at its default value.
            if (!string.IsNullOrWhiteSpace(centroLavoro.MacchinarioStandard))
            {
                Macchinario macchinario = AlbeTorTabelle.GetMacchinario((EDIAbstractFactoryBase)this.AlbeTor, centroLavoro.MacchinarioStandard, mCostiOrari);
                result.Macchinario_Descrizione = macchinario.Descrizione;
                result.Macchinario_TempoAttrezzaggio = macchinario.TempoAttrezzaggio;
                result.Macchinario_TempoLavorazione = macchinario.TempoLavorazione;
                result.Macchinario_CostoAttrezzaggio = macchinario.CostoAttrezzaggio;
                result.Macchinario_CostoLavorazione = macchinario.CostoLavorazione;
                result.Macchinario_OreTeoricheLavGG = macchinario.OreTeoricheLavGG;
            }

            // The same rule applies to staff: with no standard staff code, the Personale_ fields
            // keep their defaults.
            if (!string.IsNullOrWhiteSpace(centroLavoro.PersonaleStandard))
            {
                Personale personale = AlbeTorAnagrafica.GetPersonale((EDIAbstractFactoryBase)this.AlbeTor, centroLavoro.PersonaleStandard, mCostiOrari);
                result.Personale_Descrizione = personale.Descrizione;
                result.Personale_TempoManodopera = personale.TempoManodopera;
                result.Personale_CostoManodopera = personale.CostoManodopera;
                result.Personale_TipoPersonale = personale.TipoPersonale;
                result.Personale_Ruolo = personale.Ruolo;
            }

            return result;
        }
    }
}
