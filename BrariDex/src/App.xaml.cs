using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using BrariDex.Infrastructure;
using BrariDex.ModbusCommService;
using BrariDex.GeneralInfo;
using BrariDex.ScreenCapture;

namespace BrariDex
{
    /// <summary>
    /// Starts the program: composes the parts of the infrastructure, the comm service, the modules
    /// and the shell, fills the shell's regions with the exported views, initializes the modules and
    /// shows the shell.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            AggregateCatalog catalog = new AggregateCatalog();
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(App).Assembly));
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(IViewRegionRegistration).Assembly));
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(IModbusComm).Assembly));
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(GeneralInfoModule).Assembly));
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(ScreenCaptureModule).Assembly));
            CompositionContainer container = new CompositionContainer(catalog);
            RegionManager regionManager = new RegionManager();
            container.ComposeExportedValue<IRegionManager>(regionManager);

            // The shell makes its regions as it is built.
            Shell shell = container.GetExportedValue<Shell>();
            MainWindow = shell;

            // Each region gets its own behavior (a non-shared part), which adds the views exported
            // for that region.
            foreach (IRegion region in regionManager.Regions)
            {
                AutoPopulateExportedViewsBehavior behavior = container.GetExportedValue<AutoPopulateExportedViewsBehavior>();
                behavior.Region = region;
                behavior.Attach();
            }

            foreach (IModule module in container.GetExportedValues<IModule>())
                module.Initialize();

            shell.Show();
        }
    }
}
