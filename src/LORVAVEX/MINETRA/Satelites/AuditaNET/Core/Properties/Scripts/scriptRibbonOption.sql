IF OBJECT_ID('RibbonOpcionesSP') IS NULL
CREATE TABLE RibbonOpcionesSP (Id INT IDENTITY(1,1) PRIMARY KEY, ProgramCode VARCHAR(50), Caption VARCHAR(100), StoredProcedure VARCHAR(128));
IF NOT EXISTS (SELECT 1 FROM RibbonOpcionesSP WHERE ProgramCode = 'AUDITANET' AND StoredProcedure = 'sp_AuditaNet_ComprobantesSAT')
INSERT INTO RibbonOpcionesSP (ProgramCode, Caption, StoredProcedure) VALUES ('AUDITANET', 'Tablero de comprobación', 'sp_AuditaNet_ComprobantesSAT');
