/*
 * Two-valued on/off state; Disabled is 0, the enum's default value.
 */
namespace ns0
{
    internal enum ToggleState
    {
        Disabled,
        Enabled
    }
}
