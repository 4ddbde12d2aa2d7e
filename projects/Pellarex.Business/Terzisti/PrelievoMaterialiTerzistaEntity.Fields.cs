/*
 * Names the entity's fields as string constants whose values equal their own identifiers, so code
 * that raises, compares or binds by name can use a compile-time constant instead of a repeated
 * literal. Renaming a constant alone changes only the identifier; the string, which is what the
 * property, column and parameter are matched against, stays as it was.
 */
namespace Pellarex.Terzisti
{
    public partial class PrelievoMaterialiTerzistaEntity
    {
        /// <summary>
        /// Names of the fields of the entity: each is the name of its property, of its column where a
        /// Column attribute names it through this class, and of its data parameter. It hides the
        /// inherited Fields accessor inside this class.
        /// </summary>
        public new static class Fields
        {
            /// <summary>
            /// Values must stay identical to the property names they stand for: a typo here still
            /// compiles but no longer matches the property, the column or the data parameter.
            /// </summary>
            public const string ArticoloA = "ArticoloA";
            public const string ArticoloDa = "ArticoloDa";
            /// <summary>
            /// AspettoInput, DataTrasportoInput, OraTrasportoInput, PortoInput,
            /// CausaleTrasportoInput, TrasportoInput, IndirizzoSpedizioneMerceInput and the three
            /// Vettore names carry the same strings as the StdCampiInput constants, so the two
            /// lists have to be changed together.
            /// </summary>
            public const string AspettoInput = "AspettoInput";
            /// <summary>
            /// StdCampiInput.IMBALLAGGIO_AUTOMATICO holds "ImballaggioAutomatico", so a comparison
            /// against that constant never matches this field.
            /// </summary>
            public const string CalcoloImballaggioAutomaticoInput = "CalcoloImballaggioAutomaticoInput";
            public const string CausaleTrasportoInput = "CausaleTrasportoInput";
            public const string CausaleUtilizzoMaterialiPrelievo = "CausaleUtilizzoMaterialiPrelievo";
            public const string ClasseOrdine = "ClasseOrdine";
            public const string ConsideraArticoliDisponibili = "ConsideraArticoliDisponibili";
            public const string ConsideraImpegnatoPressoTerzista = "ConsideraImpegnatoPressoTerzista";
            public const string ConsideraMateriePrimeDisponibiliTerzista = "ConsideraMateriePrimeDisponibiliTerzista";
            public const string DataTrasportoInput = "DataTrasportoInput";
            public const string Descrizione = "Descrizione";
            public const string DocumentMorphingDocumenti = "DocumentMorphingDocumenti";
            public const string IndirizzoSpedizioneMerceInput = "IndirizzoSpedizioneMerceInput";
            public const string OraTrasportoInput = "OraTrasportoInput";
            public const string PortoInput = "PortoInput";
            public const string RegistraMagazzino = "RegistraMagazzino";
            public const string TipoDocumento = "TipoDocumento";
            public const string TipoDocumentoDestinazione = "TipoDocumentoDestinazione";
            public const string TotaleCubaggioInput = "TotaleCubaggioInput";
            public const string TotaleNumeroColliInput = "TotaleNumeroColliInput";
            public const string TotalePesoLordoInput = "TotalePesoLordoInput";
            public const string TotalePesoNettoInput = "TotalePesoNettoInput";
            public const string TrasportoInput = "TrasportoInput";
            public const string Vettore1Input = "Vettore1Input";
            public const string Vettore2Input = "Vettore2Input";
            public const string Vettore3Input = "Vettore3Input";
        }
    }
}
