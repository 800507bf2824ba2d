namespace Rebex.Internal
{
    /// <summary>
    /// Gives access to additional options of a user account, by name.
    /// </summary>
    public interface IUserOptions
    {
        object GetOption(string optionName);

        void SetOption(string optionName, object value);
    }
}
