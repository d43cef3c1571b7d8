/*
 * Creates a LogViewerViewModel for a file path, passing the logger and the callback that shows the
 * file in a file manager straight through.
 */
using System;
using Microsoft.Extensions.Logging;

namespace Valnevia.Swift.LogViewer
{
    public class LogViewerViewModelFactory : ILogViewerFactory
    {
        public ILogViewerViewModel CreateInstance(
            string pathToFile,
            ILogger logger,
            Action<string> showFileInFileManager
            )
        {
            return new LogViewerViewModel(pathToFile, logger, showFileInFileManager);
        }
    }
}
