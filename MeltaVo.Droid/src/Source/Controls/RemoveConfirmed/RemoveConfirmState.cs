/*
 * The two states of a remove control: default, or confirming.
 */
namespace MeltaVo.Droid.Source.Controls.RemoveConfirmed
{
    public enum RemoveConfirmState
    {
        Default,
        Confirming
    }
}
