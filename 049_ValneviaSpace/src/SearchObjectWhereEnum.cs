namespace Valnevia.Space;

/// <summary>
/// Where a search looks for its text.
/// </summary>
public enum SearchObjectWhereEnum
{
    Name = 0, //в свойстве "Полное имя"
    NameAndPath = 1, //в свойстве "Полное имя" и в пути от корня до объекта
    PropertyValue = 2, //в свойстве - только текстового типа
    DefinitionName = 3 //в определении
} 
