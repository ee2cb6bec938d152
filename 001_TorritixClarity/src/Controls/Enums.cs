/*
 * The kinds that the controls switch their look or state on.
 */
namespace Torritix.Clarity.Controls
{
    public enum TorritixAlertState
    {
        None,
        Single,
        Multiple
    }

    public enum TorritixAlertType
    {
        Ok,
        Warning,
        Critical
    }

    public enum TorritixButtonType
    {
        PrimaryAction,
        SecondaryAction
    }

    public enum GlyphPositionType
    {
        Front,
        Back
    }

    public enum TorritixProgressBarType
    {
        Standard,
        Ok,
        Good,
        Warning,
        Critical,
        Inactive
    }

    public enum TorritixRadioButtonType
    {
        Standard
    }

    public enum TorritixToolTipType
    {
        Standard
    }

    public enum TorritixWindowType
    {
        Standard,
        Blue
    }

    public enum TorritixWindowHeaderType
    {
        Light,
        Blue
    }
}
