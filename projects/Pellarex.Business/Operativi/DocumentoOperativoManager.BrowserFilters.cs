/*
 * Builds the filters for the lookup browsers of an operational document's header and rows, so each
 * picker offers only the records that fit the current document. Each handler reads the document
 * through Entity, and row handlers read the selected row through RigheDocumento.CurrentItem. Each
 * handler adds named DataParameter conditions to the BrowserFilterArg it receives. Some also write
 * Filters.ForceWherePattern, a boolean expression over those parameter names. Every name in that
 * expression must match a parameter added to the same filter set, which is why one column can
 * appear under two names (for example Annullata as DichiarazioneAnnullataNO and
 * DichiarazioneAnnullataSI).
 */
using Pellarex.Analitica;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using System;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager:UIManagerBase
    {
        #region Dichiarazioni di intento
        /// <summary>
        /// Limits the declaration-of-intent picker to declarations of the document's party type
        /// that are not cancelled, or were cancelled after the reference date. For some document
        /// types it also requires the declaration to be valid on that date.
        /// </summary>
        private void DichiarazioneIntenti_BrowserFilter(BrowserFilterArg arg)
        {
            // Adds the party filter only when a party is set; only in that case does the
            // expression further down name IdAnagrafica.
            if (Entity.IdAnagrafica != 0)
            {
                ImpostaFiltroDichiarazioneIntento(arg);
            }

            // The reference date is the document date, falling back to the registration date while
            // the document date still holds DBHelper.NullDateValue.
            DateTime dataValiditaComparata;

            if (Entity.DataDocumento == DBHelper.NullDateValue)
            {
                dataValiditaComparata = Entity.DataRegistrazione;
            }
            else
            {
                dataValiditaComparata = Entity.DataDocumento;
            }

            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.TipologiaAnagrafica));
            // Both parameters point at the same Annullata column, under different names, so the
            // expression can use each value on its own side of an OR.
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataNO", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataSI", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, true));
            // A declaration cancelled strictly after the reference date still counts as valid for
            // this document.
            arg.Filters.Add(new DataParameter("DataAnnullamento", "DataAnnullamento", "STDDichiarazioniIntento", DataType.Date, Operator.Greater, dataValiditaComparata));

            // Only these four document types check the declaration's validity period; for all
            // other types the start and end dates are not looked at.
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria || Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || Entity.TipoDocumento == TipologiaDocumento.FatturaDiAcconto || Entity.TipoDocumento == TipologiaDocumento.Corrispettivo)
            {
                arg.Filters.Add(new DataParameter("DataInizioValidita", "DataInizioValidita", "STDDichiarazioniIntento", DataType.Date, Operator.LessEqual, dataValiditaComparata));
                arg.Filters.Add(new DataParameter("DataFineValidita", "DataFineValidita", "STDDichiarazioniIntento", DataType.Date, Operator.GreatEqual, dataValiditaComparata));
                // Assigned rather than appended, and before the appends below, so the expression
                // starts with the validity range and ends with "AND " ready for the rest. For
                // example, OrdineDaCliente with no party gives "DataInizioValidita AND
                // DataFineValidita AND TipoAnagrafica AND (DichiarazioneAnnullataNO OR
                // (DichiarazioneAnnullataSI AND DataAnnullamento))".
                arg.Filters.ForceWherePattern = "DataInizioValidita AND DataFineValidita AND ";
            }

            if (Entity.IdAnagrafica != 0)
            {
                // Keeps a declaration when it is not cancelled, or when it is cancelled and its
                // cancellation date is later than the reference date.
                arg.Filters.ForceWherePattern += "IdAnagrafica AND TipoAnagrafica AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
            }
            else
            {
                arg.Filters.ForceWherePattern += "TipoAnagrafica AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
            }
        }

        /// <summary>
        /// Same selection as DichiarazioneIntenti_BrowserFilter, for a second declaration picker.
        /// It adds conditions tied to the document's main declaration.
        /// </summary>
        private void DichiarazioneIntenti2_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.IdAnagrafica != 0)
            {
                ImpostaFiltroDichiarazioneIntento(arg);
            }

            // When a main declaration is set, candidates must share its VAT code and declaration
            // type and must not be the main declaration itself.
            if (Entity.IdDichiarazione != 0)
            {
                arg.Filters.Add(new DataParameter("CodIva", "CodIva", "STDDichiarazioniIntento", DataType.String, Operator.Equal, Entity.IvaDichiarazionePrincipale));
                arg.Filters.Add(new DataParameter("DichiarazionePrincipale", "IdDichiarazione", "STDDichiarazioniIntento", DataType.Int, Operator.NotEqual, Entity.IdDichiarazione));
                arg.Filters.Add(new DataParameter("TipoDichiarazione", "TipoDichiarazione", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.TipoDichiarazionePrincipale));
            }

            DateTime dataValiditaComparata;

            if (Entity.DataDocumento == DBHelper.NullDateValue)
            {
                dataValiditaComparata = Entity.DataRegistrazione;
            }
            else
            {
                dataValiditaComparata = Entity.DataDocumento;
            }

            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.TipologiaAnagrafica));
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataNO", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataSI", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("DataAnnullamento", "DataAnnullamento", "STDDichiarazioniIntento", DataType.Date, Operator.Greater, dataValiditaComparata));

            if (Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria || Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || Entity.TipoDocumento == TipologiaDocumento.FatturaDiAcconto || Entity.TipoDocumento == TipologiaDocumento.Corrispettivo)
            {
                arg.Filters.Add(new DataParameter("DataInizioValidita", "DataInizioValidita", "STDDichiarazioniIntento", DataType.Date, Operator.LessEqual, dataValiditaComparata));
                arg.Filters.Add(new DataParameter("DataFineValidita", "DataFineValidita", "STDDichiarazioniIntento", DataType.Date, Operator.GreatEqual, dataValiditaComparata));
                arg.Filters.ForceWherePattern = "DataInizioValidita AND DataFineValidita AND ";
            }

            if (Entity.IdAnagrafica != 0)
            {
                // Unlike the first picker, this expression always names CodIva, TipoDichiarazione
                // and DichiarazionePrincipale. Those parameters are added only in the branch above
                // where IdDichiarazione is non-zero.
                arg.Filters.ForceWherePattern += "IdAnagrafica AND CodIva AND TipoDichiarazione AND DichiarazionePrincipale AND TipoAnagrafica AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
            }
            else
            {
                arg.Filters.ForceWherePattern += "TipoAnagrafica AND CodIva AND TipoDichiarazione AND DichiarazionePrincipale AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
            }
        }
        #endregion

        #region Righe
        /// <summary>
        /// Limits warehouse reasons to those of the document's counterpart type, not value-only
        /// movements, and with a non-zero FlagQtaDisponibile, meaning reasons that move quantity.
        /// </summary>
        protected virtual void RigheDocumento_CausaleMagazzino_BrowserFilter(BrowserFilterArg arg)
        {
            // The table argument is null here and in the other row filters, so the column names
            // are used without a table qualifier.
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Entity.TipologiaControparte));

            if (Entity.TipoDocumento != TipologiaDocumento.TrasferimentoMaterialeDoppio)
            {
                // Internal transfer documents look up reasons under the transfer-note family
                // BolleTrasferimento; other families are matched as they are. Documents of type
                // TrasferimentoMaterialeDoppio skip this condition entirely.
                arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, Entity.TipoFamiglia == TipoFamigliaDocumento.TrasferimentoInterno ? TipoFamigliaDocumento.BolleTrasferimento : Entity.TipoFamiglia));
            }

            arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.NotEqual, 0));
        }

        /// <summary>
        /// Restricts the first deposit by quality-deposit type, but only when the test-report
        /// module is licensed and a row is selected. Otherwise no filter is added.
        /// </summary>
        protected virtual void RigheDocumento_Deposito1_BrowserFilter(BrowserFilterArg arg)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.RapportoDiCollaudo))
            {
                RigaDocumentoOperativo currentRiga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

                if (currentRiga != null)
                {
                    // Rows without a test class may only use deposits of type SbloccaInQuarantena
                    // (the else branch).
                    if (currentRiga.IdClasseCollaudo != 0)
                    {
                        // For a reason that does not move stock between deposits, the sign of the
                        // first reason's quantity flag decides which deposit type is excluded.
                        // Positive excludes SbloccaInQuarantena; any other sign excludes
                        // ConsegnaPerCollaudo.
                        if (currentRiga.Causale1_MovimentoDaDepositoADeposito == false)
                        {
                            if (currentRiga.Causale1_FlagQtaDisponibile == Segno.Positivo)
                            {
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.SbloccaInQuarantena));
                            }
                            else
                            {
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.ConsegnaPerCollaudo));
                            }
                        }
                        else
                        {
                            if (currentRiga.Causale1_FlagQtaDisponibile == Segno.Positivo)
                            {
                                // In a deposit-to-deposit move with a positive flag,
                                // SbloccaInQuarantena is excluded only when the second deposit is
                                // not already of that type. When it is, no restriction is added.
                                if (currentRiga.Deposito2_TipoDepositoQualita != TipoDepositoQualita.SbloccaInQuarantena)
                                {
                                    arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.SbloccaInQuarantena));
                                }
                            }
                            else
                            {
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.ConsegnaPerCollaudo));
                            }
                        }
                    }
                    else
                    {
                        arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.SbloccaInQuarantena));
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the first-deposit filter for the second deposit, using the second reason's
        /// quantity flag and the first deposit's type. Whether the move is deposit-to-deposit is
        /// still read from the first reason.
        /// </summary>
        protected virtual void RigheDocumento_Deposito2_BrowserFilter(BrowserFilterArg arg)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.RapportoDiCollaudo))
            {
                RigaDocumentoOperativo currentRiga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

                if (currentRiga != null)
                {
                    if (currentRiga.IdClasseCollaudo != 0)
                    {
                        if (currentRiga.Causale1_MovimentoDaDepositoADeposito == false)
                        {
                            if (currentRiga.Causale2_FlagQtaDisponibile == Segno.Positivo)
                            {
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.SbloccaInQuarantena));
                            }
                            else
                            {
                                // Differs from the first-deposit filter here: with a non-positive
                                // flag and no deposit-to-deposit move, only SbloccaInQuarantena
                                // deposits are offered instead of excluding ConsegnaPerCollaudo.
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.SbloccaInQuarantena));
                            }
                        }
                        else
                        {
                            if (currentRiga.Causale2_FlagQtaDisponibile == Segno.Positivo)
                            {
                                if (currentRiga.Deposito1_TipoDepositoQualita != TipoDepositoQualita.SbloccaInQuarantena)
                                {
                                    arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.SbloccaInQuarantena));
                                }
                            }
                            else
                            {
                                arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.ConsegnaPerCollaudo));
                            }
                        }
                    }
                    else
                    {
                        arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.SbloccaInQuarantena));
                    }
                }
            }
        }

        /// <summary>
        /// Filters the second warehouse reason of the selected row, guided by the row's first
        /// reason and the document's EDI reason.
        /// </summary>
        protected virtual void RigheDocumento_CausaleMagazzino2_BrowserFilter(BrowserFilterArg arg)
        {
            var currentRiga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

            // When the row has a first reason whose flag is not Nessuno, the second reason must
            // carry the opposite flag. The flag is cast to int and multiplied by -1, so a first
            // flag stored as 1 selects reasons stored as -1.
            if (!String.IsNullOrWhiteSpace(currentRiga.Causale1) && (currentRiga.Causale1_FlagQtaDisponibile != Segno.Nessuno))
            {
                arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, ((int)currentRiga.Causale1_FlagQtaDisponibile) * ((-1))));
            }
            else
            {
                // Without a usable first reason, any reason that moves quantity in either
                // direction is offered.
                arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.NotEqual, 0));
            }

            // A valid EDI reason imposes its counterpart type. If it is a deposit-to-deposit move,
            // value-only reasons are also excluded.
            if (Entity.CausaleMagazzinoEDI.IsValid)
            {
                arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Entity.CausaleMagazzinoEDI.TipoControparte));

                if (Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                {
                    arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
                }
            }

            // Added in every case: the second reason is never itself a deposit-to-deposit
            // movement.
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Delegates to the shared cost-centre filter, which depends on the distribution type.
        /// </summary>
        protected virtual void RigheDocumento_Cdc_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraCdcPerTipoRipartizione(arg);
        }

        /// <summary>
        /// Delegates to the shared job filter, which depends on the distribution type.
        /// </summary>
        private void RigheDocumento_Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraCommessaPerTipoRipartizione(arg);
        }

        /// <summary>
        /// Offers only the sub-centres of the row's cost centre. With a blank cost centre no
        /// condition is added, so every sub-centre is listed.
        /// </summary>
        private void RigheDocumento_Sottocentro_BrowserFilter(BrowserFilterArg arg)
        {
            RigaDocumentoOperativo riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

            if (!String.IsNullOrWhiteSpace(riga.CentroDiCosto))
            {
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, riga.CentroDiCosto));
            }
        }

        /// <summary>
        /// Offers only the sub-jobs of the row's job. A blank job adds no condition.
        /// </summary>
        protected virtual void RigheDocumento_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            RigaDocumentoOperativo riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

            if (!String.IsNullOrWhiteSpace(riga.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, riga.Commessa));
            }
        }

        /// <summary>
        /// Only rows holding a semi-finished bill of materials narrow the revision list, to the
        /// bill whose code equals the row's article. Other rows leave it unfiltered.
        /// </summary>
        private void RigheDocumento_IdRevisioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
        {
            RigaDocumentoOperativo riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

            if (riga.IsDistintaBase && riga.TipoDistinta == TipoDistintaBase.Semilavorato)
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, riga.Articolo));
            }
        }
        #endregion

        /// <summary>
        /// Offers transport services whose validity window contains the document date. Unlike the
        /// declaration filters, there is no fallback to the registration date here.
        /// </summary>
        private void RigheServiziTrasporto_Servizio_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("InizioValidita", "InizioValidita", "TRAServiziSpedizione", DataType.Date, Operator.LessEqual, Entity.DataDocumento));
            arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "TRAServiziSpedizione", DataType.Date, Operator.GreatEqual, Entity.DataDocumento));
        }

        /// <summary>
        /// Picks the default-bank table by counterpart type: customers use the customers' table,
        /// and any other type uses the suppliers' table. In both cases the bank list is filtered by
        /// the document's party.
        /// </summary>
        private void IdBanca_BrowserFilter(BrowserFilterArg filters)
        {
            if (Entity.TipologiaControparte == TipoAnagraficaOperativa.Cliente)
            {
                filters.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDBancheClientiDefault", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }
            else
            {
                filters.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDBancheFornitoriDefault", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }
        }

        /// <summary>
        /// Delegates to the shared party filter based on validity dates.
        /// </summary>
        protected virtual void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraDataValiditaAnagrafica(arg);
        } 

        /// <summary>
        /// Limits customer/supplier accounts to the document's counterpart type. When date validity
        /// is enabled, it also hides accounts that expired before the registration date.
        /// </summary>
        private void ContoClienteFornitore_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, Entity.TipologiaControparte));

            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                // Joins onto an expression already set by earlier code with a leading "AND ", or
                // starts a new one when the pattern is empty. Either way the text ends with a
                // space.
                if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += "AND TipoCliFor AND (FineValiditaData OR FineValiditaNulla) ";
                }
                else
                {
                    arg.Filters.ForceWherePattern += "TipoCliFor AND (FineValiditaData OR FineValiditaNulla) ";
                }

                // Both parameters target FineValidita. The expression keeps an account whose end
                // date is on or after the registration date, or whose end date is empty.
                arg.Filters.Add(new DataParameter("FineValiditaData", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
            }
        }         
    }
}
