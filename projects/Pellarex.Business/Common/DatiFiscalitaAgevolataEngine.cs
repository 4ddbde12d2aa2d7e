/*
 * Prepares the modal entity that shows the FiscalitaAgevolata data of a document. Read stores the
 * incoming ParametriGenerazioneBlackList on the entity. It then takes the data from the caller,
 * from the stored record, or from a fresh calculation by the data layer, depending on modification
 * flags, the document key and the document state.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class DatiFiscalitaAgevolataEngine : ModalEngineBase
    {
        #region Constructors

        protected DatiFiscalitaAgevolataEngine(string itemName) : base(itemName)
        { }

        #endregion

        #region Properties
        /// <summary>
        /// Entity Frontale Esposta all'utente
        /// </summary>
        protected DatiFiscalitaAgevolataEntity Entity
        {
            get
            {
                return mEntity as DatiFiscalitaAgevolataEntity;
            }
        }

        #endregion

        #region Methods

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // This is null if the parameter is not a ParametriGenerazioneBlackList, and the reads
            // below assume it is one.
            Entity.Parametri = param as ParametriGenerazioneBlackList;

            DatiFiscalitaAgevolataDataLayer dataLayer = CreateDataLayer<DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");

            var td = Entity.Parametri.TipoDocumento;
            var id = Entity.Parametri.IdDocumento;
            // Data passed by the caller and marked RigaModificata are used as they are, and the
            // database is not touched.
            if (Entity.Parametri.datiFiscalitaAgevolata == null || !Entity.Parametri.datiFiscalitaAgevolata.RigaModificata)
            {
                // A known document type together with a non-zero id means a stored record can be
                // read.
                if (td != Enum.TipologiaDocumento.ND && id != 0)
                {
                    Entity.FiscalitaAgevolata = dataLayer.Read(td, id);
                    // The stored data are kept only when they are marked modified or the document
                    // is Added. For example, an unmodified record on an existing document is
                    // recalculated, while the same record on an Added document is kept.
                    if (Entity.FiscalitaAgevolata == null || (!Entity.FiscalitaAgevolata.RigaModificata && Entity.Parametri.EntityState != CardEntityState.Added))
                    {
                        Entity.FiscalitaAgevolata = dataLayer.CalcolaDatiFiscalitaAgevolata(Entity.Parametri);
                    }
                }
                else
                {
                    // With no document type or no id there is nothing to read, so the data are
                    // always calculated.
                    Entity.FiscalitaAgevolata = dataLayer.CalcolaDatiFiscalitaAgevolata(Entity.Parametri);
                }
            }
            else
            {
                Entity.FiscalitaAgevolata = Entity.Parametri.datiFiscalitaAgevolata;
            }

            return Entity;
        }

        #endregion
    }
}
