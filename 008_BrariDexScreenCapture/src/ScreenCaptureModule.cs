/*
 * Registers the screen-capture assembly as a Prism module exported through MEF. Its Initialize
 * method performs no work.
 */
using System.Windows;

using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;

using BrariDex.Infrastructure;

using Microsoft.Practices.Prism.MefExtensions.Modularity;

namespace BrariDex.ScreenCapture
{
   [ModuleExport( typeof( ScreenCaptureModule ) )]
   public class ScreenCaptureModule : IModule
   {
      public void Initialize() { }
   }
}
