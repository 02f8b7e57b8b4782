IF OBJECT_ID('SATProcess') IS NULL
CREATE TABLE SATProcess (Id INT IDENTITY(1,1) PRIMARY KEY, ProcessUser VARCHAR(50), InitialDate DATETIME, FinalDate DATETIME, SaveInvoice BIT, SaveReceived BIT,
	Complement VARCHAR(250), StartOn DATETIME, EndOn DATETIME, SearchFinished BIT, DownloadFinished BIT, ImportFinished BIT, AmountFind INT, AmountDownload INT,
	AmountImport INT, Overwrite BIT, ImportClients BIT, ImportSuppliers BIT, ImportProducts BIT, ImportEmployes BIT, ImportSuplierProduct BIT, ImportEmployesProduct BIT,
	Cookie VARCHAR(MAX), Comments VARCHAR(MAX), ImportFinished2 BIT, KeepFiles BIT, RetryImport INT, RetryImportReceived INT, LastComments VARCHAR(MAX));
IF OBJECT_ID('SATProcessCFDI') IS NULL
CREATE TABLE SATProcessCFDI (SessionId INT, UUID VARCHAR(40), URL VARCHAR(MAX), CFDIType INT, Downloaded INT, Imported INT, Cancelled INT, DateCancellation DATETIME,
	Id INT IDENTITY(1,1) PRIMARY KEY, ProcessId INT, Exist BIT DEFAULT 0, FinishedImport BIT DEFAULT 0, DownloadFinished BIT DEFAULT 0, Status VARCHAR(250));
IF OBJECT_ID('SATProcessCANC') IS NULL
CREATE TABLE SATProcessCANC (SessionId INT, UUID VARCHAR(40), EmisorRFC VARCHAR(20), EmisorRS VARCHAR(250), ReceptorRFC VARCHAR(20), ReceptorRS VARCHAR(250),
	FechaEmision DATETIME, FechaTimbrado DATETIME, Total DECIMAL(18, 2), TipoComprobante VARCHAR(20), FechaCancelacion DATETIME,
	Id INT IDENTITY(1,1) PRIMARY KEY, ProcessId INT, FinishedImport BIT DEFAULT 0);
