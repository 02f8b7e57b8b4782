CREATE PROCEDURE SP_BulkInsertToTables @Origen VARCHAR(128), @Destino VARCHAR(128)
AS
BEGIN
	EXEC('INSERT INTO ' + @Destino + ' SELECT * FROM ' + @Origen)
END
