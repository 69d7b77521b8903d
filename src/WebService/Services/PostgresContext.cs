using System;
using System.Collections.Generic;
using Npgsql;

namespace GALLANIX.WebService.Services
{
    /// <summary>
    /// Runs parameterized SQL on the CommServe database for the DB contexts.
    /// </summary>
    public abstract class PostgresContext
    {
        private readonly NpgsqlDataSource dataSource;

        protected PostgresContext(string connectionString)
        {
            dataSource = NpgsqlDataSource.Create(connectionString);
        }

        /// <summary>
        /// The rows of sql, whose $1, $2... take values, each read by read; null when there is none.
        /// </summary>
        protected List<T> Query<T>(string sql, Func<NpgsqlDataReader, T> read, params object[] values)
        {
            using var command = dataSource.CreateCommand(sql);
            foreach (object value in values)
                command.Parameters.Add(new NpgsqlParameter { Value = value ?? DBNull.Value });
            using var reader = command.ExecuteReader();
            var rows = new List<T>();
            while (reader.Read())
                rows.Add(read(reader));
            return rows.Count == 0 ? null : rows;
        }

        protected static string Text(NpgsqlDataReader reader, int column) => reader.IsDBNull(column) ? null : reader.GetString(column);

        protected static int Int(NpgsqlDataReader reader, int column) => reader.IsDBNull(column) ? 0 : reader.GetInt32(column);
    }
}
