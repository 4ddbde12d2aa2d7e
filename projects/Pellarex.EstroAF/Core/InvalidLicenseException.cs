/*
 * License exception whose Message comes from the Reson value rather than from a passed-in text.
 * The inner-exception constructor gives the base class an empty message.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class InvalidLicenseException : Exception
    {
        public InvalidLicenseException()
        {

        }

        public InvalidLicenseException(Exception innerException) : base(string.Empty, innerException)
        {

        }

        public InvalidLicenseType Reson { get; set; }

        public override string Message
        {
            get
            {
                // NotFound and SignatureNotValid each get their own text; any other Reson value,
                // including the default, falls through to the generic text below.
                switch (Reson)
                {
                    case InvalidLicenseType.NotFound:
                        return new TextItem("Il programma per funzionare necessità di una licenza valida.\r\n" +
                                            "All'indirizzo www.pellarex.it trovi le informazioni di contatto per richiedere una licenza dimostrativa.", -1).Text;//InvariantCultureCodeSnippet
                    case InvalidLicenseType.SignatureNotValid:
                        return new TextItem("La licenza non è valida", -1).Text;//InvariantCultureCodeSnippet
                }
                return new TextItem("Errore in licenza", -1).Text;//InvariantCultureCodeSnippet
            }
        }

    }
}
