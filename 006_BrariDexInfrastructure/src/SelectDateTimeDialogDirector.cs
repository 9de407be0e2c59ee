/*
 * Constructs a director whose Dialog is a new SelectDateTimeDialogView built with this director.
 */
using System.Windows;

namespace BrariDex.Infrastructure
{
  public class SelectDateTimeDialogDirector : DialogDirector<SelectDateTimeDialogViewModel>
  {
    public SelectDateTimeDialogDirector()
    {
      Dialog = new SelectDateTimeDialogView(this);
    }
  }
}
