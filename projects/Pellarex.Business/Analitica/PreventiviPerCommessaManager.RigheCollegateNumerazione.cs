/*
 * Private helpers of the manager that read the entity held in Entity. One tests whether any cost
 * or revenue row points at a given SAL row through IdSAL. One asks the shared numbering service
 * for a document number and stores it on the entity. One picks the lookup view for the
 * IdAnagrafica field from the registry type, and one reports whether the entity holds any SAL
 * rows. Besides Entity they use only IdAnagrafica and mServerCommand, and they need no call order
 * among themselves.
 */
using Pellarex.Common;
using Pellarex.Entity;
using System;
using System.Linq;

namespace Pellarex.Analitica
{
    public partial class PreventiviPerCommessaManager : PreventivazioneManagerBase
    {
        /// <summary>
        /// Scans fourteen row collections in turn and returns true at the first one holding a row
        /// whose IdSAL equals idRiga. It returns false only when no collection matches, which
        /// includes the case where every collection is empty. Each Cast throws if a collection
        /// holds an element that is not of the named row type.
        /// </summary>
        private bool EsistonoRigheCollegate(int idRiga)
        {
            if (Entity.RighePreventivoGenericoCosto.Cast<RigaMovimentoAnaliticoPreventivoGenericoCosto>().Where(rigaGenericoCosto => rigaGenericoCosto.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoGenericoRicavo.Cast<RigaMovimentoAnaliticoPreventivoGenericoRicavo>().Where(rigaGenericoRicavo => rigaGenericoRicavo.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoManodopera.Cast<RigaMovimentoAnaliticoPreventivoManodopera>().Where(rigaManodoperea => rigaManodoperea.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoManodoperaRic.Cast<RigaMovimentoAnaliticoPreventivoManodoperaRicavo>().Where(rigaManodoperea => rigaManodoperea.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoManodEsterna.Cast<RigaMovimentoAnaliticoPreventivoManodoperaEsterna>().Where(rigaManodoperea => rigaManodoperea.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            // This collection is cast to the same row type used for RighePreventivoManodoperaRic
            // above.
            if (Entity.RighePreventivoManodEsternaRic.Cast<RigaMovimentoAnaliticoPreventivoManodoperaRicavo>().Where(rigaManodoperea => rigaManodoperea.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoMaterialiCosto.Cast<RigaMovimentoAnaliticoPreventivoMaterialiCosto>().Where(rigaMaterialiCosto => rigaMaterialiCosto.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoMaterialiRicavo.Cast<RigaMovimentoAnaliticoPreventivoMaterialiRicavo>().Where(rigaMaterialiRicavo => rigaMaterialiRicavo.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoMatRilevCosto.Cast<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto>().Where(rigaMaterialiRilevatiCosto => rigaMaterialiRilevatiCosto.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoMatRilevRicavo.Cast<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo>().Where(rigaMaterialiRicavo => rigaMaterialiRicavo.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoServiziCosto.Cast<RigaMovimentoAnaliticoPreventivoServiziCosto>().Where(rigaServiziCosto => rigaServiziCosto.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoServiziRicavo.Cast<RigaMovimentoAnaliticoPreventivoServiziRicavo>().Where(rigaServiziRicavo => rigaServiziRicavo.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoLavIntCosto.Cast<RigaMovimentoAnaliticoPreventivoLavInterneCosto>().Where(rigaLavInterneCosto => rigaLavInterneCosto.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            if (Entity.RighePreventivoLavEstCosto.Cast<RigaMovimentoAnaliticoPreventivoLavEsterneCosto>().Where(rigaLavEsterneCosto => rigaLavEsterneCosto.IdSAL == idRiga).Count() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The numbering is chosen from the document type, the entity's DataRegistrazione and
        /// ClassePreventivo, the passive cycle and the non-printable register. The result is
        /// written onto the entity before its full number is returned, so every call also stores a
        /// number on Entity.
        /// </summary>
        private string GetNumeroDocumento()
        {
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, Enum.TipologiaDocumento.PreventivoCommessa, Entity.DataRegistrazione, Enum.TipoFamigliaDocumento.CicloPassivo, Enum.TipoRegistro.NonStampabile, Entity.ClassePreventivo);
            Entity.SetNumerazioneDocumento(numerazione, true);
            return numerazione.NumeroCompleto;
        }

        private void ImpostaViewNameAnagraficaPreventivo()
        {
            // Only Lead selects the leads view; every other TipoAnagrafica value falls through to
            // the clients view.
            if (Entity.TipoAnagrafica == Enum.TipoAnagrafica.Lead)
            {
                IdAnagrafica.ViewName = "AnagraficaLeads";
            }
            else
            {
                IdAnagrafica.ViewName = "AnagraficaClienti";
            }
        }

        /// <summary>
        /// Returns true as soon as RigheSAL has at least one row, and false when it is empty.
        /// </summary>
        private Boolean CheckModificaTipoPreventivo()
        {
            if (Entity.RigheSAL.Count() > 0)
            {
                return true;
            }

            return false;
        }
    }
}
