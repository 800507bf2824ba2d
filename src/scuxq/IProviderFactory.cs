/*
 * Factory that reports its name, description and options through out parameters. Configure returns
 * a bool; the factory also creates providers and closes.
 */
using Rebex.IO.FileSystem;

namespace scuxq
{
    internal interface IProviderFactory
    {
        void GetSettings(out string name, out string description, out string[] optionNames, out bool[] optionValues);

        vieuu CreateProvider();

        bool Configure(string[] arguments);

        void Close();
    }
}
