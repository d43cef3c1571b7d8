/*
 * Maps a multi-step operation's per-step progress onto one overall 0..1 fraction for an optional
 * outer progress, weighting each step. With no outer progress, every call does nothing.
 */
namespace Valnevia.Hawk.Extensions;

/// <summary>
/// Делит общий прогресс на шаги с весами: прогресс шага (0..1) переводится в долю общего.
/// Например, веса [1, 1, 100]: шаг 3 на половине даёт (1 + 1 + 50) / 102.
/// </summary>
public sealed class SteppedProgress : IProgress
{
    private readonly IProgress? _progress;
    private readonly int[] _weights;
    private readonly double _total;
    private int _step;

    public SteppedProgress(IProgress? progress, int[] weights)
    {
        _progress = progress;
        // Empty weights become one step of weight 1, so an empty list can't give a zero total.
        _weights = weights.Length == 0 ? [1] : weights;
        _total = _weights.Sum();
    }

    /// <summary>Номер текущего шага (с нуля).</summary>
    public int Step => _step;

    public void NextStep()
    {
        // Stays on the last step, so extra calls can't index past the weights.
        if (_step < _weights.Length - 1) _step++;
        Notify(0d);
    }

    public void NextStep(string messageTemplate, params object[] args)
    {
        if (_step < _weights.Length - 1) _step++;
        Notify(0d, messageTemplate, args);
    }

    public void Notify(double progress) => _progress?.Notify(ToTotal(progress));

    public void Notify(string messageTemplate, params object[] args) => _progress?.Notify(messageTemplate, args);

    public void Notify(double progress, string messageTemplate, params object[] args)
        => _progress?.Notify(ToTotal(progress), messageTemplate, args);

    private double ToTotal(double stepProgress)
    {
        double done = 0;
        for (int i = 0; i < _step; i++) done += _weights[i];
        // E.g. weights [2, 3, 5], step 1, progress 0.4: (2 + 0.4 * 3) / 10 = 0.32. Values outside
        // 0..1 are clamped first.
        return (done + Math.Clamp(stepProgress, 0d, 1d) * _weights[_step]) / _total;
    }
}
