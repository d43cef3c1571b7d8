using Valnevia.Data;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space;

/// <summary> Связь между объектами адресного пространства </summary>
public class Link : ILink
{
    /// <summary> ctor </summary>
    public Link(int id, SpaceObject from, SpaceObject to, IObjectRelation definition, TimeIntervalWithK[] times)
    {
        Id = id;
        From = from ?? throw new ArgumentNullException(nameof(from));
        To = to ?? throw new ArgumentNullException(nameof(to));
        Definitition = definition ?? throw new ArgumentNullException(nameof(definition));
        Times = times ?? throw new ArgumentNullException(nameof(times));
    }

    public int Id { get; }

    public SpaceObject From { get; }

    public SpaceObject To { get; }

    public IObjectRelation Definitition { get; }

    /// <summary> Интервалы действия связи, от последнего к первому </summary>
    public TimeIntervalWithK[] Times { get; private set; }

    /// <summary> Признак того, что связь удалена из кэша </summary>
    public bool IsZombi { get; internal set; }

    IObject ILink.From => From;
    IObject ILink.To => To;
    IReadOnlyObject IReadOnlyLink.From => From;
    IReadOnlyObject IReadOnlyLink.To => To;

    public override string ToString() => $"{Id}: {From?.Id} -> {To?.Id} ({Definitition?.Type})";

    /// <summary> Добавляет интервал действия </summary>
    internal void AddTime(DateTimeOffset from, DateTimeOffset to, double coef)
        => Assign(Times.Append(new TimeIntervalWithK(from, to, coef)));

    /// <summary> Изменяет интервал, начинающийся в time; незаданные значения остаются прежними </summary>
    internal void Update(DateTimeOffset time, double? coef, DateTimeOffset? from, DateTimeOffset? to)
        => Assign(Times.Select(t => t.From == time ? new TimeIntervalWithK(from ?? t.From, to ?? t.To, coef ?? t.Coef) : t));

    /// <summary> Удаляет интервал, начинающийся в time </summary>
    internal void Remove(DateTimeOffset time)
        => Assign(Times.Where(t => t.From != time));

    private void Assign(IEnumerable<TimeIntervalWithK> times)
        => Times = times.OrderByDescending(t => t.From).ToArray();
}
