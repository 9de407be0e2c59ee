/*
 * Window-like abstraction, so callers can set DataContext, show, close and observe closing.
 */
using System;

namespace BrariDex.Infrastructure.ModalDialog
{
    public interface IModalDialog
    {
        bool? DialogResult { get; set; }
        void Show();
        event EventHandler Closed;

        object DataContext { set; get; }
        void Close();
    }
}
