-- The logger properties that LoggerPropertiesGrid shows: one row per logger (lid) and report (rid).
-- The flags are declared BOOLEAN, so they are read back as True / False.
CREATE TABLE LoggerProperties
(
    lid INTEGER PRIMARY KEY,
    rid INTEGER NOT NULL,
    GroupName TEXT,
    Level INTEGER,
    Text1 TEXT,
    Text2 TEXT,
    Text3 TEXT,
    Text4 TEXT,
    isLoggingEnabled BOOLEAN NOT NULL DEFAULT 0,
    isOnCallServiceEnabled BOOLEAN NOT NULL DEFAULT 0
);

CREATE VIEW LoggerPropertiesView AS
    SELECT lid, rid, GroupName, Level, Text1, Text2, Text3, Text4, isLoggingEnabled, isOnCallServiceEnabled
    FROM LoggerProperties;
