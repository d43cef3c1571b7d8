/*
 * The field overload builds a PutRecord and hands it to the record overload. That overload wraps
 * it in a one-element array and returns the batch write's Task without awaiting it.
 */
using System;
using System.Threading.Tasks;
using Valnevia.Journal;

namespace MireRio.Manager;

/// <summary>
/// Single-record writes over <see cref="IJournalWriter"/>, which takes batches.
/// </summary>
public static class JournalWriterExtensions
{
    public static Task WriteRecordAsync(this IJournalWriter writer, PutRecord record) =>
        writer.WriteRecordsAsync(new[] { record });

    public static Task WriteRecordAsync(this IJournalWriter writer, string product, string module, string sourceHost,
        Code code, DateTimeOffset timestamp) =>
        writer.WriteRecordAsync(new PutRecord(product, module, sourceHost, code, timestamp));
}
