/*
 * Writes certificate-related settings from a TlsParameters object into a uzgtp target.
 */
using Rebex.Net;
using System;

namespace jalleza
{
    internal class TlsParametersCertificateWriter : csznm
    {
        private readonly TlsParameters parameters;

        public TlsParametersCertificateWriter(TlsParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            this.parameters = parameters;
            return;
        }

        public override void kerwo(uzgtp target)
        {
            // iduql is written first, then dxbwr appends its own data to the same target.
            target.ulbxh(parameters.iduql);
            parameters.dxbwr.kerwo(target);
        }
    }

}
