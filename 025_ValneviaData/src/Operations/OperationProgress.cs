/*
 * Immutable progress snapshot of a state text and a numeric value, plus an extension that reports
 * one through an IProgress that may be null.
 */
using System;

namespace Valnevia.Data.Operations;

public struct OperationProgress
{

    public readonly string State;
    public readonly double Progress;

    public OperationProgress(string state, double progress)
    {
        State = state;
        Progress = progress;
    }
}

public static class OperationProgressExtentions
{
    public static void Report(this IProgress<OperationProgress> progress, string state, double progressValue)
    {
        progress?.Report(new OperationProgress(state, progressValue));
    }
}
