/*
 * Maps the progress of one step in a sequence of equal steps onto a total reporter. Each step owns
 * a 1/StepsCount slice. StepComplete moves to the next slice, and Report scales a step-local value
 * into the current slice.
 */
using System;

namespace Valnevia.Data.Operations;

public class ProgressStepProxy : IProgress<OperationProgress>
{
    private readonly IProgress<OperationProgress> _totalProgress;

    private double _completedProgress;


    public ProgressStepProxy(int stepNumber, int stepsCount, IProgress<OperationProgress> totalProgress)
    {
        if (stepNumber <= 0)
            throw new ArgumentOutOfRangeException(nameof(stepNumber));

        if (stepsCount <= 0)
            throw new ArgumentOutOfRangeException(nameof(stepsCount));

        if (stepNumber > stepsCount)
            throw new ArgumentOutOfRangeException(nameof(stepNumber));

        StepNumber = stepNumber;
        StepsCount = stepsCount;
        _totalProgress = totalProgress;
        // Share done by earlier steps: step 2 of 4 starts at 0.25.
        _completedProgress = 1.0 * (StepNumber - 1) / StepsCount;
    }

    public void StepComplete()
    {
        // On the last step the counter stays put, so extra calls never pass StepsCount.
        if(StepNumber == StepsCount)
            return;

        StepNumber++;
        _completedProgress = 1.0 * (StepNumber - 1) / StepsCount;
    }

    public void Report(OperationProgress value)
    {
        if (_totalProgress == null)
            return;

        // At step 2 of 4, a reported 0.5 becomes 0.25 + 0.5 / 4 = 0.375.
        _totalProgress.Report(value.State, _completedProgress + value.Progress / StepsCount);
    }

    public int StepNumber { get; private set; }

    public int StepsCount { get; }
}
