using System;

namespace Valnevia.Hawk;

/// <summary>
/// Уведомление о выполнении задачи или статус процедуры выполнения
/// </summary>
public interface IProgress
{
    /// <summary>
    /// Progress as a fraction or percentage, as the implementation defines it.
    /// </summary>
    void Notify(double progress);
    /// <summary>
    /// Message template with arguments, formatted by the implementation.
    /// </summary>
    void Notify(string messageTemplate, params object[] args);
    /// <summary>
    /// Progress value and message in a single call.
    /// </summary>
    void Notify(double progress, string messageTemplate, params object[] args);
}
