/*
 * Encryptor contract with an extra Configure step that takes settings.
 */
namespace scuxq
{
    internal interface IConfigurableAeadEncryptor : IAeadEncryptor, bvlrw, System.IDisposable
    {
        void Configure(pxwfz settings);
    }
}
