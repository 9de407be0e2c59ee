/*
 * Constructs a director whose Dialog is a new SelectInstLanguageDialogView created with this
 * director.
 */
using System.Windows;

namespace BrariDex.Infrastructure
{
  public class SelectInstLanguageDialogDirector : DialogDirector<SelectInstLanguageDialogViewModel>
  {
    public SelectInstLanguageDialogDirector()
    {
      Dialog = new SelectInstLanguageDialogView(this);
    }
  }
}
