/*
 * Assigns serial numbers to stock-movement details. Read copies the movement details, the two
 * dates and the rows still lacking a serial from an AttribuzioneMatricoleParamEntity into the
 * entity. Action("Ok") then walks every row that has both an article and a serial, finds its
 * movement detail, works out the serial's year and looks the serial up by article, serial and
 * year. Unloading details (negative available quantity) accept only serials found by that lookup;
 * other details take the typed serial and are enriched from the lookup when it succeeds. The
 * result holds the updated details and a flag raised when any unloading serial was not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Common
{
    public class AttribuzioneMatricoleEngine : ModalEngineBase
    {
        private DocumentoCommonEntity mDocumentoCommonEntity;

         protected AttribuzioneMatricoleEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity: the as-cast yields null if base.Read produced another entity
        /// type, and every member below relies on it being an AttribuzioneMatricoleEntity.
        /// </summary>
        protected  AttribuzioneMatricoleEntity Entity
         {
             get { return mEntity as AttribuzioneMatricoleEntity; }
         }

         protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // base.Read must run first because it creates mEntity, which the Entity property casts
            // and the following assignments write into.
            mEntity = base.Read(param);

            // The as-cast leaves parametri null for any other parameter type, so callers must pass
            // an AttribuzioneMatricoleParamEntity.
            AttribuzioneMatricoleParamEntity parametri = param as AttribuzioneMatricoleParamEntity;
            // Action later finds its details in this list and changes them through these
            // references, so the objects in the parameter's list are the ones it modifies.
            Entity.DettagliMovimentazione = parametri.DettagliMovimentazione;
            Entity.DataRegistrazione = parametri.DataRegistrazione;
            Entity.DataDocumento = parametri.DataDocumento;

            //Lettura delle righe attribuzione matricole
            foreach (RigaAttribuzioneMatricole item in parametri.RigheDettagliateSenzaMatricola)
            {
                // Rows are appended, so rows already on the entity after base.Read are kept
                // alongside the ones passed in.
                Entity.RigheAttribuzioneMatricole.Add(item);
            }
            

            return mEntity;
        }



        /// <summary>
        /// Only the "Ok" action does any work; every other action name returns null.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
           
            
                ResultEntity result = new ResultEntity();
                if (actionName == "Ok")
                {
                    // Raised, and never lowered, as soon as one unloading row names a serial that
                    // the lookup reports as not valid; the loop still goes on with the remaining
                    // rows.
                    bool MatricoleNonEsistenti = false;
                    // Collects only the details actually changed; a failed unloading serial leaves
                    // its detail out of this list.
                    List<RigaDettaglioMovimentazioneBase> righeDettagliMovimentazioneAggiornati = new List<RigaDettaglioMovimentazioneBase>();
                    
                    // Rows missing either the article or the serial are skipped entirely: they are
                    // neither updated nor counted as non-existent serials.
                    foreach (RigaAttribuzioneMatricole item in Entity.RigheAttribuzioneMatricole.Where(a=>!string.IsNullOrWhiteSpace(a.Articolo) && !string.IsNullOrWhiteSpace(a.Matricola)))
                    {
                        // The year decides which serial is looked up. In every branch below it is
                        // the document date's year, or the registration date's year when the
                        // document date is a null date. The one exception: a loading detail whose
                        // numbering class has automatic loading and whose serial parameters
                        // propose the application date takes the current application date's year
                        // instead.
                        int anno = 0; 

                        //Ricaviamo le informazioni della matricola in base alla sua classe di numerazione
                        RigaDettaglioMovimentazioneBase dettaglioMovimentazioneCorrente = Entity.DettagliMovimentazione.Where(a => a.IdDocumento == item.IdDocumento && a.IdRiga == item.IdRiga && a.NrDettaglio == item.NrDettaglio && a.NrDettaglioMovimentazione==item.NrDettaglioMovimentazione).FirstOrDefault();

                        // The article's numbering class is the only thing read from it; without a
                        // class the default year rule at the end of this block applies.
                        ProdottiArticoli cArticolo =AlbeTorCommon.GetProdottiArticoli(AlbeTor, item.Articolo);
                        if (!string.IsNullOrWhiteSpace(cArticolo.ClasseNumerazioneMatricole))
                        {
                            ClasseNumerazioneMatricole classeNumMat = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor,cArticolo.ClasseNumerazioneMatricole);

                            if (dettaglioMovimentazioneCorrente.FlagQtaDisponibile == Segno.Positivo)
                            {
                                //Se la classe numerazione ha caricoAutomatico atrtivo in base al parametro "AGGIORNA ANNO E ANNO ESTERNO SU NUOVE MATRICOLE DA" leggo una matricola di quell'anno
                                if (classeNumMat.CaricoAutomatico)
                                {
                                    // The proposal rule is read from the serial parameters of this
                                    // numbering class.
                                    switch (AlbeTorCommon.GetParametriLottiMatricole<ParametriMatricole>(AlbeTor, TipoDettaglio.Matricole, cArticolo.ClasseNumerazioneMatricole).DataCaricoProposta)
                                    {
                                        case DataCaricoProposta.DataApplicazione:
                                            anno = UserContext.Current.DataApplicazione.Year;
                                            break;
                                        case DataCaricoProposta.DataDocumento:
                                            anno = Entity.DataDocumento.IsNullDate() ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                                            break;
                                    }

                                }
                                else
                                {
                                    anno = Entity.DataDocumento.IsNullDate() ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                                }
                            }
                            else
                            {
                                anno = Entity.DataDocumento.IsNullDate() ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                            }
                        }
                        else
                        {
                            anno = Entity.DataDocumento.IsNullDate() ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                        }
                        


                        //LEGGE INFORMAZIONI DELLA MATRICOLA
                        AnagraficaMatricola infoMatricola = AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, item.Articolo, item.Matricola, anno);
                        // Unloading: the serial must already exist, so the detail takes the
                        // serial, its id, external serial and year from the lookup, not from the
                        // typed values.
                        if (dettaglioMovimentazioneCorrente.FlagQtaDisponibile == Segno.Negativo)
                        {
                            if (infoMatricola.IsValid)
                            {
                                dettaglioMovimentazioneCorrente.Matricola = infoMatricola.Matricola;
                                dettaglioMovimentazioneCorrente.IdMatricola = infoMatricola.IdMatricola;
                                dettaglioMovimentazioneCorrente.MatricolaEsterna = infoMatricola.MatricolaEsterna;
                                dettaglioMovimentazioneCorrente.Anno = infoMatricola.Anno;
                                dettaglioMovimentazioneCorrente.DettaglioFittizioDaImportazione = true;
                                righeDettagliMovimentazioneAggiornati.Add(dettaglioMovimentazioneCorrente);
                            }
                            else
                            {
                                // The detail keeps its previous serial data and is not added to
                                // the updated list.
                                MatricoleNonEsistenti = true;
                            }
                        }
                        else
                        {
                            // Loading: the typed serial and the computed year are written first,
                            // so the detail gets a serial even when the lookup finds nothing.
                            dettaglioMovimentazioneCorrente.Matricola = item.Matricola;
                            dettaglioMovimentazioneCorrente.Anno = anno;
                            dettaglioMovimentazioneCorrente.DettaglioFittizioDaImportazione = true;
                            if (infoMatricola.IsValid)
                            {
                                dettaglioMovimentazioneCorrente.IdMatricola = infoMatricola.IdMatricola;
                                dettaglioMovimentazioneCorrente.MatricolaEsterna = infoMatricola.MatricolaEsterna;
                                // When the serial exists, its stored year overrides the year
                                // computed above.
                                dettaglioMovimentazioneCorrente.Anno = infoMatricola.Anno;

                            }
                            righeDettagliMovimentazioneAggiornati.Add(dettaglioMovimentazioneCorrente);
                        }

                    }

                    // Callers read two keys: "MatricoleNonEsistenti" (bool) and
                    // "RigheDettagliMovimentazioneAggiornati" (list of changed details).
                    result.Data.Add("MatricoleNonEsistenti", MatricoleNonEsistenti);
                    result.Data.Add("RigheDettagliMovimentazioneAggiornati", righeDettagliMovimentazioneAggiornati);
                    return result;
                }

                return null;

           
        }
        

        
    }
}
