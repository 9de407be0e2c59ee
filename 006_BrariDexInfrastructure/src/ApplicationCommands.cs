using Microsoft.Practices.Prism.Commands;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// Commands of the whole application. Modules register their shutdown commands here; the shell
    /// asks and runs ShutdownCommand with the CancelEventArgs of its closing window.
    /// </summary>
    public static class ApplicationCommands
    {
        public static CompositeCommand ShutdownCommand = new CompositeCommand();
    }
}
