/*
 * Dialog view model contract: raise RequestClose, and expose whether editing finished.
 */
using System;

namespace BrariDex.Infrastructure
{
    public interface IDialogViewModel
    {
        event EventHandler RequestClose;
        bool IsEditComplete { get; set; }
    }
}
