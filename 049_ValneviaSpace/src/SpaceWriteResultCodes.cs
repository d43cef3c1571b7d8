/*
 * Result codes for space writes. Ok starts at 1, so a default value of zero matches no member.
 */
namespace Valnevia.Space;

public enum SpaceWriteResultCodes
{
    Ok = 1,
    Error = 2,
    ObjectNotFound = 3,  
    RelationNotAllowed = 4,
    PropertyValueInvalid = 5,
    PropertyNotSupported = 6,
    //значение атрибута "Номер объекта" занято
    ObjectNumberOccupied = 7
}
