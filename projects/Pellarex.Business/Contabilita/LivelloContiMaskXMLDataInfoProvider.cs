/*
 * Builds the XML tree of account levels for the chart-of-accounts mask. CreateEDI writes a Root
 * holding a first node for Mastro, one node per intermediate level and a last node for Sottoconto,
 * then wraps the string in a LivelloContiMaskXML. The level count is read from the current user's
 * account mask through GetNroLivelli.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class LivelloContiMaskXMLDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(LivelloContiMaskXML);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder strLevelMask = new StringBuilder();

			strLevelMask.Append(@"<Root Text=""Livello Conti"" Key=""kRoot"" xmlns="""">");
			strLevelMask.Append(@"<Node Text= ""Mastro"" Key=""1""/>");

			// The count is capped at 5; e.g. a mask with 2 dots gives keys 1, 2 and 3. With no
			// dots the loop is skipped and Sottoconto also gets key 1.
			int nroLivelli = GetNroLivelli() > 5 ? 5 : GetNroLivelli(); 

			for (int i = 2; i <= nroLivelli; i++)
			{
				strLevelMask.AppendFormat(@"<Node Text=""Gruppo - Livello {0}"" Key=""{1}""/>", i, i);
			}
			strLevelMask.AppendFormat(@"<Node Text=""Sottoconto"" Key=""{0}""/>", nroLivelli+1);
			strLevelMask.Append(@"</Root>");

            return new LivelloContiMaskXML(strLevelMask.ToString());
        }

        private int GetNroLivelli()
        {
            string mask = CurrentUserContext.MaskConto(UserContext.Current);

            // Counts the dots in the mask as the difference in length before and after removing
            // them.
            return mask.Length - mask.Replace(".", "").Length;
        }
    }
}
