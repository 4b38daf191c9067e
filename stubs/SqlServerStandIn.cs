// Stand-in for a SQL Server back office, which can't run here and which no package can run: a
// plain DbConnection that checks each statement with the T-SQL parser of
// Microsoft.SqlServer.TransactSql.ScriptDom, fails like a server error on one that does not parse,
// keeps the statements it accepted in order, and answers every query with an empty table.
// Statements sent inside a transaction are kept only when it commits. Only tests use it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using ParseError = Microsoft.SqlServer.TransactSql.ScriptDom.ParseError;
using TSql160Parser = Microsoft.SqlServer.TransactSql.ScriptDom.TSql160Parser;

namespace GarreTor.Tests
{
    public class SqlServerStandIn : DbConnection
    {
        public readonly List<string> Statements = new List<string>();
        internal List<string> Pending = null;
        private ConnectionState eState = ConnectionState.Closed;

        public override string ConnectionString { get; set; } = "";
        public override string Database => "StandIn";
        public override string DataSource => "StandIn";
        public override string ServerVersion => "16.0";
        public override ConnectionState State => eState;
        public override void Open() { eState = ConnectionState.Open; }
        public override void Close() { eState = ConnectionState.Closed; }
        public override void ChangeDatabase(string sDatabase) { }

        protected override DbTransaction BeginDbTransaction(IsolationLevel eLevel)
        {
            if (Pending != null)
                throw new InvalidOperationException("A transaction is already open");
            Pending = new List<string>();
            return new StandInTransaction(this);
        }

        protected override DbCommand CreateDbCommand() { return new StandInCommand(this); }

        // Parses the statement, throws the parser's errors, and keeps it.
        internal void Accept(string sSQL)
        {
            IList<ParseError> aErrors;
            new TSql160Parser(true).Parse(new StringReader(sSQL), out aErrors);
            if (aErrors.Count > 0)
                throw new InvalidOperationException(string.Join("; ", aErrors.Select(e => "Line " + e.Line + ": " + e.Message)));
            (Pending ?? Statements).Add(sSQL);
        }
    }

    class StandInTransaction : DbTransaction
    {
        private readonly SqlServerStandIn oConnection;
        public StandInTransaction(SqlServerStandIn oConnection) { this.oConnection = oConnection; }
        protected override DbConnection DbConnection => oConnection;
        public override IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
        public override void Commit() { oConnection.Statements.AddRange(oConnection.Pending); oConnection.Pending = null; }
        public override void Rollback() { oConnection.Pending = null; }
    }

    class StandInCommand : DbCommand
    {
        private readonly SqlServerStandIn oConnection;
        public StandInCommand(SqlServerStandIn oConnection) { this.oConnection = oConnection; }
        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get => oConnection; set { } }
        protected override DbParameterCollection DbParameterCollection => throw new NotSupportedException();
        protected override DbTransaction DbTransaction { get; set; }
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { throw new NotSupportedException(); }
        public override int ExecuteNonQuery() { oConnection.Accept(CommandText); return 0; }
        public override object ExecuteScalar() { oConnection.Accept(CommandText); return null; }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior eBehavior)
        {
            oConnection.Accept(CommandText);
            return new DataTable().CreateDataReader();
        }
    }
}
