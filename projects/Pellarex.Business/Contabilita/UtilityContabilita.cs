using Pellarex.Common;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Helpers for checkbox trees over the chart of accounts, where a code's descendants are the
    /// codes that start with it. Also joins checked items into comma-separated strings.
    /// </summary>
    public static class UtilityContabilita
    {
        /// <summary>
        /// Gestisce il check di figli del piano dei conti.
        /// </summary>
        /// <param name="riga">Riga</param>
        /// <param name="righeConti">Righe Conti</param>
        public static void GestisciAlberoCheckFigli(RigaPianoConti riga, EstroAF.ObservableList<RigaPianoConti> righeConti)
        {
            // StartsWith also matches the row itself, so the row and every descendant take riga's
            // state. For example, checking 01 affects 01, 0101 and 010203. ToList takes the
            // matches first, so the setters run on a fixed snapshot.
            if (riga.IsChecked)
                righeConti.Where(a => a.Conto.StartsWith(riga.Conto)).ToList().ForEach(a => a.IsChecked = true);
            else
                righeConti.Where(a => a.Conto.StartsWith(riga.Conto)).ToList().ForEach(a => a.IsChecked = false);
        }

        /// <summary>
        /// Imposta per padre il check
        /// </summary>
        /// <param name="riga">Riga</param>
        /// <param name="righeConti">Righe Conti</param>
        public static void ImpostaAlberoCheckPadri(RigaPianoConti riga, EstroAF.ObservableList<RigaPianoConti> righeConti)
        {
            string padre = riga.Padre;

            // Walks up through Padre until a code has no row, a row names itself as parent, or an
            // ancestor is already checked. The last ancestor visited still takes riga's state.
            while (!string.IsNullOrEmpty(padre))
            {
                RigaPianoConti rigaPadre = righeConti.FirstOrDefault(a => a.Conto == padre);
                if (rigaPadre != null)
                {
                    //Se ho trovato padre e padre è uguale alla stringa o il padre è gia a True esco
                    if (padre == rigaPadre.Padre || rigaPadre.IsChecked)
                        padre = string.Empty;
                    else
                        //Se il padre non è uguale assegno alla stringa il valore
                        padre = rigaPadre.Padre;

                    //Imposta padre
                    rigaPadre.IsChecked = riga.IsChecked;
                }
                else
                {
                    padre = string.Empty;
                }


            }

        }

        /// <summary>
        /// Metodo per rimuovere il check del padre
        /// </summary>
        /// <param name="riga">Riga</param>
        /// <param name="righeConti">Righe Conti</param>
        public static void RimuoviAlberoCheckPadri(RigaPianoConti riga, EstroAF.ObservableList<RigaPianoConti> righeConti)
        {
            string padre = riga.Padre;

            while (!string.IsNullOrEmpty(padre))
            {
                RigaPianoConti rigaPadre = righeConti.FirstOrDefault(a => a.Conto == padre);
                if (rigaPadre != null)
                {
                    //Verficare se nei figli non ci sia qualcuno checkato
                    //Se non esiste nessuno allora setto a false
                    var righeFigli = righeConti.Where(a => (a.Conto.StartsWith(rigaPadre.Conto) && a.IsChecked)).Except
                                        (righeConti.Where(a => a.Conto == rigaPadre.Conto)).ToList();
                    // ToList never returns null, so only the count matters. Except drops the
                    // parent's own row, leaving its checked descendants. If any remain, the parent
                    // and everything above it keep their state.
                    if (righeFigli == null || righeFigli.Count == 0)
                    {
                        rigaPadre.IsChecked = riga.IsChecked;

                        if (padre == rigaPadre.Padre)
                            padre = string.Empty;
                        else
                            padre = rigaPadre.Padre;
                    }
                    else
                    {
                        padre = string.Empty;
                    }
                }
                else
                {
                    padre = string.Empty;
                }

            }
        }


        /// <summary>
        /// Restiuisce una stringa delle tipologie di pagamento separate dalla , dai checked
        /// </summary>
        /// <param name="lista">Lista</param>
        /// <returns>Stringa</returns>
        public static string GeneraStringListaTipologiePagamento(EstroAF.ObservableList<RigaTipologiaPagamento> lista)
        {
            string tipiPagamento = string.Empty;

            List<string> lstPagamenti = new List<string>();
            foreach (var riga in lista.Where(a => a.IsChecked))
            {
                lstPagamenti.Add(riga.IdTipologiaPagamento.ToString());
            }
            // Aggregate throws on an empty sequence, so with nothing checked the result stays
            // string.Empty. For example, ids 3 and 7 give "3,7", with no spaces.
            if (lstPagamenti.Count != 0)
                tipiPagamento = lstPagamenti.Aggregate((a, b) => a + "," + b);

            return tipiPagamento;
        }

        /// <summary>
        /// Restiuisce una stringa dei conti cliente separati dalla , dai checked
        /// </summary>
        /// <param name="lista">Lista</param>
        /// <returns>Stringa</returns>
        public static string GeneraStringListaContiCliente(EstroAF.ObservableList<RigaContiCliente> lista)
        {
            string conti = string.Empty;

            List<string> lstConti = new List<string>();
            foreach (var riga in lista.Where(a => a.IsChecked))
            {
                lstConti.Add(riga.Conto);
            }
            // Same rule as above: an empty selection returns string.Empty, and the codes are
            // joined as they are.
            if (lstConti.Count != 0)
                conti = lstConti.Aggregate((a, b) => a + "," + b);

            return conti;
        }
    }
}
