// SQL Server stand-in for AuditaNETCore's tests and example.
// Program.cs: usage `SqlServerStandIn PORT [POSTGRES_CONNECTION_STRING]`; listens on 127.0.0.1:PORT and speaks TDS 7.4,
// running every batch on PostgreSQL (default Host=127.0.0.1;Port=54329;Username=postgres;Database=postgres).
using System.Net;
using System.Net.Sockets;
using Npgsql;
using SqlServerStandIn;

int port = args.Length > 0 ? int.Parse(args[0]) : int.Parse(Environment.GetEnvironmentVariable("AUDITANET_SQL_PORT") ?? "14330");
Session.PgConnString = args.Length > 1 ? args[1]
    : Environment.GetEnvironmentVariable("AUDITANET_PG_CONNECTION") ?? "Host=127.0.0.1;Port=54329;Username=postgres;Database=postgres";
Session.PgConnString += ";Include Error Detail=true;No Reset On Close=false";

using (var pg = new NpgsqlConnection(Session.PgConnString))
{
    pg.Open();
    using var tx = pg.BeginTransaction();
    new NpgsqlCommand("SELECT pg_advisory_xact_lock(14330)", pg, tx).ExecuteNonQuery();
    new NpgsqlCommand(Compat.Sql, pg, tx).ExecuteNonQuery();
    tx.Commit();
    pg.ReloadTypes(); // citext may have just been created
}
NpgsqlConnection.ClearAllPools();

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
}
