namespace Rebex.Internal
{
    /// <summary>
    /// Gives access to options that have no property of their own, by name.
    /// </summary>
    public interface IPropertyDictionary
    {
        object GetValue(string name);

        void SetValue(string name, object value);
    }
}
