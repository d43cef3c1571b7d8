/*
 * Declares how a log viewer view model is created for one file, logger and callback.
 */
using System;
using Microsoft.Extensions.Logging;

namespace Valnevia.Swift.LogViewer
{
    public interface ILogViewerFactory
    {
        ILogViewerViewModel CreateInstance(string pathToFile, ILogger logger, Action<string> showFileInFileManager);
    }
}
