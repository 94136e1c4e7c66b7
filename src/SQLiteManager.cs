/*
 * Wraps one SQLite connection as a scene singleton and builds SELECT statements by joining table,
 * column and clause strings. Every query passes through ExecuteQuery or ExecuteNonQuery, which
 * call Clear first. As a result only one reader is open at a time, and a reader returned earlier
 * is closed by the next query. Connect must run before any query. Dispose closes the connection,
 * while Close only releases the current reader and command.
 */
using System.IO;
using Community.CsharpSqlite.SQLiteClient;
using System;
using Logger = UnityEngine.Debug;
using System.Data;
using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// Thrown when the parallel where-arrays given to Read differ in length.
/// </summary>
public class SqliteException : Exception {

    public SqliteException(string _message) : base(_message) {
    }
}

public class SQLiteManager : SingletonMB<SQLiteManager> {

    private const string Q_COUNT_FORMAT = "SELECT COUNT(*) FROM {0}";
    private const string Q_SELECT = "SELECT ";
    private const string Q_SELECT_ALL = "SELECT * FROM ";
    private const string Q_FROM = " FROM ";
    private const string Q_WHERE = " WHERE ";
    private const string Q_AND = " AND ";
    private const string Q_LIMIT = " LIMIT ";
    private const string Q_OFFSET = " OFFSET ";
    private const string Q_COMMA = ", ";
    /// <summary>
    /// Wraps a value in single quotes for use as an SQL string literal.
    /// </summary>
    private const string Q_QUOTATIONMARK_FORMAT = "\'{0}\'";

    /// <summary>
    /// Called after Connect has opened the database; NonSerialized keeps Unity from serializing the
    /// delegate.
    /// </summary>
    [NonSerialized]
    public Action onLoadDB;

    private bool __connected;
    private SqliteConnection __dbCon;
    private IDbCommand __dbCmd;
    private IDataReader __reader;

    /// <summary>
    /// Returns the path PersistentAssetService resolves for the file, after StreamingAssetService
    /// reads the same file name.
    /// </summary>
    public static string CheckDataFile(string _file) {
        string path = PersistentAssetService.impl.GetRealPath(_file);
        StreamingAssetService.impl.ReadBytes(_file, false);
        return path;
    }

    //--- Method ---
    #region Method

    public bool connected {
        get { return __connected; }
    }

    public void Connect(string _file) {
        // The connection string is "URI=file:" followed by the resolved path.
        __dbCon = new SqliteConnection("URI=file:" + CheckDataFile(_file));
        __dbCon.Open();
        // Set only after Open returns, so a failed Open leaves the manager marked as not
        // connected.
        __connected = true;
        if(onLoadDB != null) {
            onLoadDB();
        }
    }

    /// <summary>
    /// Releases the reader and command, then closes the connection; calling it again is harmless
    /// because every reference is checked for null first.
    /// </summary>
    public void Dispose() {
        Clear();

        if(__dbCon != null) {
            __dbCon.Close();
        }

        __dbCon = null;
        __connected = false;
    }

    /// <summary>
    /// The connection stays open, so queries can continue after this call.
    /// </summary>
    public void Close() {
        Clear();
    }

    public void Clear() {
        if(__reader != null) {
            __reader.Close();
        }

        __reader = null;

        if(__dbCmd != null) {
            __dbCmd.Dispose();
        }

        __dbCmd = null;
    }

    /// <summary>
    /// The reader remains owned by this manager, and the next query or Clear closes it, so results
    /// must be read before issuing another query.
    /// </summary>
    public IDataReader ExecuteQuery(string _query) {
        Clear();
        
        __dbCmd = __dbCon.CreateCommand();
        __dbCmd.CommandText = _query;

        __reader = __dbCmd.ExecuteReader();

        return __reader;
    }

    public void ExecuteNonQuery(string _query) {
        Clear();

        __dbCmd = __dbCon.CreateCommand();
        __dbCmd.CommandText = _query;

        __dbCmd.ExecuteNonQuery();
    }

    private void AppendString(StringWriter _io, string _val) {
        // Embedded quotes are doubled, so O'Neil becomes 'O''Neil'; a null value is formatted as
        // empty and becomes ''.
        _io.Write(Q_QUOTATIONMARK_FORMAT, _val == null ? _val : _val.Replace("'", "''"));
    }

    /// <summary>
    /// Values of other types are written raw, without quotes.
    /// </summary>
    private void AppendString(StringWriter _io, object _val) {
        _io.Write(_val);
    }

    //---------------------------

    public IDataReader Count(string _tbl) {
        StringWriter io = new StringWriter();
        io.Write(string.Format(Q_COUNT_FORMAT, _tbl));

        return ExecuteQuery(io.ToString());
    }

    /// <summary>
    /// The where text is appended as given after " WHERE ".
    /// </summary>
    public IDataReader Count(string _tbl, string _where) {
        StringWriter io = new StringWriter();
        io.Write(string.Format(Q_COUNT_FORMAT, _tbl));
        io.Write(Q_WHERE);
        io.Write(_where);

        return ExecuteQuery(io.ToString());
    }

    public IDataReader Read(string _tbl, string _col) {
        StringWriter io = new StringWriter();
        io.Write(Q_SELECT);
        io.Write(_col);
        io.Write(Q_FROM);
        io.Write(_tbl);

        return ExecuteQuery(io.ToString());
    }

    public IDataReader Read(string _tbl, string _col, string _where) {
        StringWriter io = new StringWriter();
        io.Write(Q_SELECT);
        io.Write(_col);
        io.Write(Q_FROM);
        io.Write(_tbl);
        io.Write(Q_WHERE);
        io.Write(_where);

        return ExecuteQuery(io.ToString());
    }

    /// <summary>
    /// Columns are joined with ", " and conditions with " AND ", each written as column, operator
    /// and quoted value with no spaces added. For example, columns {id, name}, where-columns
    /// {type}, operators {=} and values {a} give SELECT id, name FROM tbl WHERE type='a'. An empty
    /// column or where-column array throws IndexOutOfRangeException.
    /// </summary>
    public IDataReader Read(string _tbl, string[] _col, string[] _wCol, string[] _wOp, string[] _wVal) {
        if(_wCol.Length != _wOp.Length || _wOp.Length != _wVal.Length) {
            throw new SqliteException("where_columns.Length != where_operation.Length != where_values.Length");
        }

        StringWriter io = new StringWriter();
        io.Write(Q_SELECT);
        io.Write(_col[0]);
        
        for(int i = 1; i < _col.Length; ++i) {
            io.Write(Q_COMMA);
            io.Write(_col[i]);
        }

        io.Write(Q_FROM);
        io.Write(_tbl);
        io.Write(Q_WHERE);
        io.Write(_wCol[0]);
        io.Write(_wOp[0]);
        AppendString(io, _wVal[0]);

        for(int i = 1; i < _wCol.Length; ++i) {
            io.Write(Q_AND);
            io.Write(_wCol[i]);
            io.Write(_wOp[i]);
            AppendString(io, _wVal[i]);
        }

        return ExecuteQuery(io.ToString());
    }

    public IDataReader Read(string _tbl) {
        StringWriter io = new StringWriter();
        io.Write(Q_SELECT_ALL);
        io.Write(_tbl);

        return ExecuteQuery(io.ToString());
    }

    public IDataReader Read(string _tbl, int _limit) {
        StringWriter io = new StringWriter();
        io.Write(Q_SELECT_ALL);
        io.Write(_tbl);
        io.Write(Q_LIMIT);
        io.Write(_limit);

        return ExecuteQuery(io.ToString());
    }

    /// <summary>
    /// A limit of 10 with offset 20 gives SELECT * FROM tbl LIMIT 10 OFFSET 20.
    /// </summary>
    public IDataReader Read(string _tbl, int _limit, int _offset) {
        StringWriter io = new StringWriter();
        io.Write(Q_SELECT_ALL);
        io.Write(_tbl);
        io.Write(Q_LIMIT);
        io.Write(_limit);
        io.Write(Q_OFFSET);
        io.Write(_offset);

        return ExecuteQuery(io.ToString());
    }

    /// <summary>
    /// _order is written straight after the table with no space or keyword added, so callers pass
    /// the whole clause, such as " ORDER BY id".
    /// </summary>
    public IDataReader ReadOrderBy(string _tbl, string _col, string _order) {
        StringWriter io = new StringWriter();
        io.Write(Q_SELECT);
        io.Write(_col);
        io.Write(Q_FROM);
        io.Write(_tbl);
        io.Write(_order);

        return ExecuteQuery(io.ToString());
    }

    public IDataReader ReadOrderBy(string _tbl, string _col, string _where, string _order) {
        StringWriter io = new StringWriter();
        io.Write(Q_SELECT);
        io.Write(_col);
        io.Write(Q_FROM);
        io.Write(_tbl);
        io.Write(Q_WHERE);
        io.Write(_where);
        io.Write(_order);

        return ExecuteQuery(io.ToString());
    }

    #endregion
}
