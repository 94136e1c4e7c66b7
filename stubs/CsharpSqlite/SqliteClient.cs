// Stand-in for Community.CsharpSqlite's SQLiteClient (ADO.NET client), handing on to Mono.Data.Sqlite.
using System;
using System.Data;
using M = Mono.Data.Sqlite;

namespace Community.CsharpSqlite.SQLiteClient {
	/// <summary>
	/// The library's SqliteConnection is an ADO.NET DbConnection, while this one implements only
	/// IDisposable and has no ConnectionString, BeginTransaction or ChangeDatabase. It cannot be
	/// passed where an IDbConnection is expected, and a command's Connection answers the wrapped
	/// Mono.Data.Sqlite connection rather than this object.
	/// </summary>
	public class SqliteConnection : IDisposable {
		readonly M.SqliteConnection con;

		// The game passes "URI=file:<path>"; Mono.Data.Sqlite takes "Data Source=<path>".
		public SqliteConnection(string connectionString) {
			con = new M.SqliteConnection(connectionString.StartsWith("URI=file:") ? "Data Source=" + connectionString.Substring(9) : connectionString);
		}

		public ConnectionState State => con.State;
		public void Open() => con.Open();
		public void Close() => con.Close();
		public void Dispose() => con.Dispose();
		public SqliteCommand CreateCommand() => new SqliteCommand(con.CreateCommand());
	}

	public class SqliteCommand : IDbCommand {
		readonly M.SqliteCommand cmd;
		internal SqliteCommand(M.SqliteCommand cmd) { this.cmd = cmd; }

		public string CommandText { get => cmd.CommandText; set => cmd.CommandText = value; }
		public int CommandTimeout { get => cmd.CommandTimeout; set => cmd.CommandTimeout = value; }
		public CommandType CommandType { get => cmd.CommandType; set => cmd.CommandType = value; }
		public IDbConnection Connection { get => cmd.Connection; set => cmd.Connection = (M.SqliteConnection)value; }
		public IDataParameterCollection Parameters => cmd.Parameters;
		public IDbTransaction Transaction { get => cmd.Transaction; set => cmd.Transaction = (M.SqliteTransaction)value; }
		public UpdateRowSource UpdatedRowSource { get => cmd.UpdatedRowSource; set => cmd.UpdatedRowSource = value; }
		public void Cancel() => cmd.Cancel();
		public IDbDataParameter CreateParameter() => cmd.CreateParameter();
		public void Prepare() => cmd.Prepare();
		public int ExecuteNonQuery() => cmd.ExecuteNonQuery();
		public object ExecuteScalar() => cmd.ExecuteScalar();
		public SqliteDataReader ExecuteReader() => new SqliteDataReader(cmd.ExecuteReader());
		public IDataReader ExecuteReader(CommandBehavior behavior) => new SqliteDataReader(cmd.ExecuteReader(behavior));
		IDataReader IDbCommand.ExecuteReader() => ExecuteReader();
		public void Dispose() => cmd.Dispose();
	}

	public class SqliteDataReader : IDataReader {
		readonly M.SqliteDataReader r;
		internal SqliteDataReader(M.SqliteDataReader r) { this.r = r; }

		public bool HasRows => r.HasRows;
		public bool Read() => r.Read();
		public bool NextResult() => r.NextResult();
		public void Close() => r.Close();
		public void Dispose() => r.Dispose();
		public int Depth => r.Depth;
		public bool IsClosed => r.IsClosed;
		public int RecordsAffected => r.RecordsAffected;
		public int FieldCount => r.FieldCount;
		public object this[int i] => r[i];
		public object this[string name] => r[name];
		public DataTable GetSchemaTable() => r.GetSchemaTable();
		public string GetName(int i) => r.GetName(i);
		public int GetOrdinal(string name) => r.GetOrdinal(name);
		public string GetDataTypeName(int i) => r.GetDataTypeName(i);
		public Type GetFieldType(int i) => r.GetFieldType(i);
		public object GetValue(int i) => r.GetValue(i);
		public int GetValues(object[] values) => r.GetValues(values);
		public bool IsDBNull(int i) => r.IsDBNull(i);
		public bool GetBoolean(int i) => r.GetBoolean(i);
		public byte GetByte(int i) => r.GetByte(i);
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => r.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
		public char GetChar(int i) => r.GetChar(i);
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => r.GetChars(i, fieldoffset, buffer, bufferoffset, length);
		public IDataReader GetData(int i) => ((IDataRecord)r).GetData(i);
		public DateTime GetDateTime(int i) => r.GetDateTime(i);
		public decimal GetDecimal(int i) => r.GetDecimal(i);
		public double GetDouble(int i) => r.GetDouble(i);
		public float GetFloat(int i) => r.GetFloat(i);
		public Guid GetGuid(int i) => r.GetGuid(i);
		public short GetInt16(int i) => r.GetInt16(i);
		public int GetInt32(int i) => r.GetInt32(i);
		public long GetInt64(int i) => r.GetInt64(i);
		public string GetString(int i) => r.GetString(i);
	}
}
