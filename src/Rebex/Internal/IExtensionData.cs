namespace Rebex.Internal
{
    /// <summary>
    /// Gives access to additional data of event arguments, by name.
    /// </summary>
    public interface IExtensionData
    {
        object GetExtensionData(string option);

        void SetExtensionData(string option, object value);
    }
}
