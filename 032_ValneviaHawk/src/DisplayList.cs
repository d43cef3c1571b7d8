namespace Valnevia.Hawk;

/// <summary>Идентификатор списка индикации.</summary>
public readonly record struct DisplayListId(ulong Id);

/// <summary>Список индикации: параметры, которые прибор показывает на дисплее.</summary>
public sealed record DisplayList(DisplayListId Id, IReadOnlyList<ParamId> Items);
