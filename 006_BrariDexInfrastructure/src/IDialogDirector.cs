/*
 * Generic contract: show a dialog, then read its typed Result.
 */
namespace BrariDex.Infrastructure
{
    public interface IDialogDirector<T>
    {
        bool? ShowDialog();
        T Result { get; }
    }
}
