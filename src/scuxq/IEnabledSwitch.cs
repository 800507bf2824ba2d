/*
 * Contract that toggles enabled state and attaches the switch to a target.
 */
namespace scuxq
{
    internal interface IEnabledSwitch
    {
        void SetEnabled(bool enabled);

        void Attach(edxph target);
    }
}
