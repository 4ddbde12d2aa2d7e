/*
 * Loads availability detail rows for an item in a depot, driven by a RigaDettaglioParamEntity
 * taken from EDIParam. CreateEDI and CreateEDIArray follow the same path. Each casts the parameter
 * and creates the data layer. Each then fetches rows either as a presumed calculation, which also
 * passes DataPresuntaConsegna, or as plain availability, depending on CalcolaPresunto. CreateEDI
 * then narrows the list to the one row whose full key matches the parameter and never returns
 * null. CreateEDIArray returns every fetched row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Magazzino
{
    public class ArticoloMagazzinoDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Reassigned from EDIParam at the start of each Create call and read only within that
        /// call, so no value carries over between calls.
        /// </summary>
        private RigaDettaglioParamEntity mParametriRigaInventario;

        /// <summary>
        /// The EDI name is ignored, so every request maps to RigaDisponibileDettaglio.
        /// </summary>
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(RigaDisponibileDettaglio);
        }

        /// <summary>
        /// The casts of EDIParam below expect this type; any other object there makes them throw
        /// InvalidCastException.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(RigaDettaglioParamEntity);
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            // A null EDIParam casts to null, and the CalcolaPresunto read below then throws
            // NullReferenceException.
            mParametriRigaInventario = (RigaDettaglioParamEntity)this.EDIParam;

            List<RigaDisponibileDettaglio> disponibileDettagli;
            ArticoloMagazzinoDataLayer dataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            // True selects the presumed-stock query, which takes DataPresuntaConsegna as an extra
            // argument. False reads plain availability with the same five filters.
            if (mParametriRigaInventario.CalcolaPresunto)
            {
                disponibileDettagli = dataLayer.GetIndiciMagazzinoDettagli(mParametriRigaInventario.Articolo,
                                                                            mParametriRigaInventario.Deposito,
                                                                            mParametriRigaInventario.DataCalcolo,
                                                                            mParametriRigaInventario.TipoDocumento,
                                                                            mParametriRigaInventario.IdDocumento,
                                                                            mParametriRigaInventario.DataPresuntaConsegna);
            }
            else
            {
                disponibileDettagli = dataLayer.GetDisponibileDettagli(mParametriRigaInventario.Articolo,
                                                                        mParametriRigaInventario.Deposito,
                                                                        mParametriRigaInventario.DataCalcolo,
                                                                        mParametriRigaInventario.TipoDocumento,
                                                                        mParametriRigaInventario.IdDocumento);
            }

            // Matches the full row key. Item, depot, lot, serial, the five variants and the four
            // coordinates are compared with ==. Attributo, Commessa and SottoCommessa have null
            // coalesced to an empty string, so a null on one side equals an empty value on the
            // other. FirstOrDefault keeps the first match in list order and ignores any later
            // duplicate.
            RigaDisponibileDettaglio mRisultato = disponibileDettagli.Where(a => a.Articolo == mParametriRigaInventario.Articolo
                                                    && a.Deposito == mParametriRigaInventario.Deposito
                                                    && a.IdLotto == mParametriRigaInventario.IdLotto
                                                    && a.IdMatricola == mParametriRigaInventario.IdMatricola
                                                    && a.IdVariante1 == mParametriRigaInventario.IdVariante1
                                                    && a.IdVariante2 == mParametriRigaInventario.IdVariante2
                                                    && a.IdVariante3 == mParametriRigaInventario.IdVariante3
                                                    && a.IdVariante4 == mParametriRigaInventario.IdVariante4
                                                    && a.IdVariante5 == mParametriRigaInventario.IdVariante5
                                                    && a.IdCoordinataX == mParametriRigaInventario.IdCoordinataX
                                                    && a.IdCoordinataY == mParametriRigaInventario.IdCoordinataY
                                                    && a.IdCoordinataZ == mParametriRigaInventario.IdCoordinataZ
                                                    && a.IdCoordinataW == mParametriRigaInventario.IdCoordinataW
                                                    && (a.Attributo ?? "") == (mParametriRigaInventario.Attributo ?? "")
                                                    && (a.Commessa ?? "") == (mParametriRigaInventario.Commessa ?? "")
                                                    && (a.SottoCommessa ?? "") == (mParametriRigaInventario.SottoCommessa ?? "")).FirstOrDefault();
            // Nel caso la riga non viene letta, creo un'istanza di RigaDisponibileDettaglio per ricevere valori di default
            if (mRisultato == null)
                mRisultato = new RigaDisponibileDettaglio();
            // Either the matched row or a fresh instance holding default values, never null.
            return mRisultato;
        }

        /// <summary>
        /// Returns every row for the item and depot with no lot, variant or coordinate filter.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(String entityName)
        {
            // Same cast and data-layer setup as CreateEDI, because each entry point must work when
            // called on its own.
            mParametriRigaInventario = (RigaDettaglioParamEntity)this.EDIParam;
            ArticoloMagazzinoDataLayer dataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            List<RigaDisponibileDettaglio> disponibileDettagli;
            // Same branch rule as CreateEDI: CalcolaPresunto picks the presumed query with
            // DataPresuntaConsegna.
            if (mParametriRigaInventario.CalcolaPresunto)
            {
                disponibileDettagli = dataLayer.GetIndiciMagazzinoDettagli(mParametriRigaInventario.Articolo,
                                                                            mParametriRigaInventario.Deposito,
                                                                            mParametriRigaInventario.DataCalcolo,
                                                                            mParametriRigaInventario.TipoDocumento,
                                                                            mParametriRigaInventario.IdDocumento,
                                                                            mParametriRigaInventario.DataPresuntaConsegna);
            }
            else
            {
                disponibileDettagli = dataLayer.GetDisponibileDettagli(mParametriRigaInventario.Articolo,
                                                                        mParametriRigaInventario.Deposito,
                                                                        mParametriRigaInventario.DataCalcolo,
                                                                        mParametriRigaInventario.TipoDocumento,
                                                                        mParametriRigaInventario.IdDocumento);
            }

            // No key filter is applied here, so an empty result list becomes an empty array.
            return disponibileDettagli.ToArray<RigaDisponibileDettaglio>();

        }

    }
}
