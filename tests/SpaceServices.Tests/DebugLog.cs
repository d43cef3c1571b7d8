using Microsoft.Extensions.Logging;
namespace SpaceServices.Tests;
public class ThrowLogger : ILogger
{
    public IDisposable BeginScope<TState>(TState state) => null;
    public bool IsEnabled(LogLevel logLevel) => true;
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    { if (logLevel >= LogLevel.Error) throw new Exception(formatter(state, exception), exception); }
}
