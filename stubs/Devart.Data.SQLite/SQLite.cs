// Stand-in for the commercial SQLite provider's connection, command, data adapter and exception,
// as LoggerPropertiesGrid uses them. Each hands on to Mono.Data.Sqlite, which does the work; a
// SQLite error comes out as SQLiteException.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace Devart.Data.SQLite
{
    /// <summary>
    /// A connection to a SQLite database file, from a connection string such as "Data Source=file".
    /// </summary>
    public class SQLiteConnection : IDisposable
    {
        private readonly SqliteConnection _connection;

        public SQLiteConnection(string connectionString)
        {
            _connection = new SqliteConnection(connectionString + ";FailIfMissing=True");
        }

        /// <summary>
        /// Opens the database file; a missing file is an error, not a new empty database.
        /// </summary>
        public void Open()
        {
            try
            {
                _connection.Open();
            }
            catch (SqliteException e)
            {
                throw new SQLiteException(e);
            }
        }

        /// <summary>
        /// Creates a command on this connection.
        /// </summary>
        public SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand(_connection.CreateCommand());
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }

    /// <summary>
    /// A SQL statement to run on a connection.
    /// </summary>
    public class SQLiteCommand : IDisposable
    {
        internal readonly SqliteCommand Command;

        internal SQLiteCommand(SqliteCommand command)
        {
            Command = command;
        }

        public string CommandText
        {
            get { return Command.CommandText; }
            set { Command.CommandText = value; }
        }

        public void Dispose()
        {
            Command.Dispose();
        }
    }

    /// <summary>
    /// Fills a DataTable with the rows of a select command.
    /// </summary>
    public class SQLiteDataAdapter : IDisposable
    {
        private readonly SqliteDataAdapter _adapter;

        public SQLiteDataAdapter(SQLiteCommand selectCommand)
        {
            _adapter = new SqliteDataAdapter(selectCommand.Command);
        }

        /// <summary>
        /// Runs the select command and adds its rows (and columns) to the table; returns the row count.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            try
            {
                return _adapter.Fill(dataTable);
            }
            catch (SqliteException e)
            {
                throw new SQLiteException(e);
            }
        }

        public void Dispose()
        {
            _adapter.Dispose();
        }
    }

    /// <summary>
    /// An error reported by SQLite, such as a missing table or a file that is not a database.
    /// </summary>
    public class SQLiteException : Exception
    {
        public SQLiteException(Exception inner)
            : base(inner.Message, inner)
        {
        }
    }
}
