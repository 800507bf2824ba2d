/*
 * Reads which TLS versions a TlsParameters object enables and turns them into an ordered list of
 * protocol versions. GetEnabledVersions takes preferred versions first, then the remaining enabled
 * flags from newest to oldest. AddVersion keeps the first version in a single variable and
 * allocates a list only when a second one arrives, and ToVersionList returns whichever form was
 * filled.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using jalleza;

namespace jalleza
{  
    internal static class TlsParametersVersionExtensions
    {
        public static bool IsVersionEnabled(this TlsParameters parameters, TlsVersion version)
        {
            // True when any bit of version overlaps the enabled flags, so a combined flag passes
            // if just one of its versions is on.
            return (parameters.qkrfo() & version) != 0;
        }

        public static ilkok<qirzk> GetEnabledVersions(this TlsParameters parameters)
        {
            TlsVersion remaining = parameters.qkrfo();
            ljkvq<qirzk, dsjzz<qirzk>> versions;
            versions = default(ljkvq<qirzk, dsjzz<qirzk>>);
            qirzk firstVersion = qirzk.iryeu;
            if (parameters.kypzl != null && parameters.kypzl.Length != 0)
            {
                TlsVersion[] preferredVersions = parameters.kypzl;
                for (int index = 0; index < preferredVersions.Length; index++)
                {
                    TlsVersion version = preferredVersions[index];
                    // SSL30 is never taken from the preference list, and a preferred flag counts
                    // only if all of its bits are enabled; taken flags are cleared from remaining
                    // so that the fallback below does not add them again.
                    if (version != TlsVersion.SSL30 && (remaining & version) == version)
                    {
                        remaining = (TlsVersion)((int)remaining & ~(int)version);
                        TlsParametersVersionExtensions.AddVersion(ref firstVersion, ref versions, version);
                    }
                }
            }

            // For example, preferences [TLS12] with TLS12 and TLS13 enabled give TLS12 then TLS13;
            // with no preferences the order is TLS13, TLS12, TLS11, TLS10.
            if ((int)remaining != 0)
            {
                if ((remaining & TlsVersion.TLS13) != 0)
                {
                    TlsParametersVersionExtensions.AddVersion(ref firstVersion, ref versions, TlsVersion.TLS13);
                }

                if ((remaining & TlsVersion.TLS12) != 0)
                {
                    TlsParametersVersionExtensions.AddVersion(ref firstVersion, ref versions, TlsVersion.TLS12);
                }

                if ((remaining & TlsVersion.TLS11) != 0)
                {
                    TlsParametersVersionExtensions.AddVersion(ref firstVersion, ref versions, TlsVersion.TLS11);
                }

                if ((remaining & TlsVersion.TLS10) != 0)
                {
                    TlsParametersVersionExtensions.AddVersion(ref firstVersion, ref versions, TlsVersion.TLS10);
                }

                if (versions.lvjst && firstVersion == 0)
                {
                    return taqau.glutd<qirzk>();
                }
            }

            ilkok<qirzk> result = TlsParametersVersionExtensions.ToVersionList(ref versions, firstVersion);
            if (bcodt.ghsjb && !versions.lvjst)
            {
                versions.neewz();
            }
            return result;
        }


        private static ilkok<qirzk> ToVersionList(ref ljkvq<qirzk, dsjzz<qirzk>> versions, qirzk singleVersion)
        {
            if (versions.lvjst && singleVersion == 0)
            {
                return taqau.glutd<qirzk>();
            }

            if (!versions.lvjst)
            {
                return (ilkok<qirzk>)versions.etcji();
            }

            return (ilkok<qirzk>)singleVersion;
        }


        /// <summary>
        /// While firstVersion is zero, the version is stored there alone; the second call allocates
        /// versions with capacity 8 and copies firstVersion in before adding, which keeps insertion
        /// order.
        /// </summary>
        private static void AddVersion(ref qirzk firstVersion, ref ljkvq<qirzk, dsjzz<qirzk>> versions, TlsVersion version)
        {
            qirzk current = firstVersion;
            if (current == 0)
            {
                firstVersion = version.ToProtocolVersion();
                return;
            }

            if (versions.lvjst)
            {
                versions = blnea.zquad<qirzk>(8);
                versions.jcgbv(firstVersion);
            }

            versions.jcgbv(version.ToProtocolVersion());
        }
    }
}
