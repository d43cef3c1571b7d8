/*
 * Records pairing a job's delegate with a completion source for signalling its outcome.
 */
using System.Collections.Concurrent;
using System.Threading.Channels;

namespace Valnevia;

internal record ActionJob(Action action, TaskCompletionSource Tcs);
/// <summary>
/// The completion source carries a Task, so its result can be the function's own returned task.
/// </summary>
internal record AsyncJob(Func<Task> func, TaskCompletionSource<Task> Tcs);
