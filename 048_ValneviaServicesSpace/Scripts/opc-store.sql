-- Old OPC store (048 Opc/OpcAddressSpace): objects and their property values, in the database that
-- holds the OPC dictionary (DicObject, DicProperty ...). Plain SQL for PostgreSQL; the store's
-- [bracketed] names reach it unbracketed through the connection wrapper.
CREATE TABLE Object (
    ID SERIAL PRIMARY KEY,
    ParentID INTEGER REFERENCES Object (ID) ON DELETE CASCADE,
    Name VARCHAR(255) NOT NULL,
    Type INTEGER NOT NULL,
    Number SMALLINT NOT NULL DEFAULT 0,
    Description VARCHAR(1024),
    RealID INTEGER,
    Updated BOOLEAN NOT NULL DEFAULT FALSE,
    UserData BYTEA);
CREATE TABLE Property (
    ID SERIAL PRIMARY KEY,
    ParentID INTEGER NOT NULL REFERENCES Object (ID) ON DELETE CASCADE,
    PropertyID INTEGER NOT NULL,
    Value VARCHAR(140),
    TimeStamp TIMESTAMP NOT NULL,
    Quality SMALLINT NOT NULL,
    Season SMALLINT NOT NULL DEFAULT 0,
    Updated BOOLEAN NOT NULL DEFAULT FALSE);
-- The store always holds its root: an object of the dictionary's root kind (OPC type -1).
INSERT INTO Object (ParentID, Name, Type, Number) SELECT NULL, PrintName, ID, 0 FROM DicObject WHERE ParentID = -1;
