// A stand-in for SQL Server, which can't be had on these machines. EF6's own SQL Server provider
// (SqlProviderServices, SqlServerMigrationSqlGenerator) still writes the manifest, the queries and
// the migrations, so the model stays as the entities declare it; this file only rewrites each
// statement for PostgreSQL and runs it through Npgsql, on the server that GOODHABBS_PG names.
// The caller registers it with DbConfiguration.SetConfiguration(new StandInConfiguration()).
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.Entity.SqlServer;
using System.Linq;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStandIn
{
    public class StandInConfiguration : DbConfiguration
    {
        public StandInConfiguration()
        {
            SetProviderFactory("Npgsql", NpgsqlFactory.Instance);
            SetProviderServices("Npgsql", new StandInProviderServices());
            SetMigrationSqlGenerator("Npgsql", () => new SqlServerMigrationSqlGenerator());
            SetDefaultConnectionFactory(new StandInConnectionFactory());
            AddInterceptor(new StandInInterceptor());
        }
    }

    public class StandInProviderServices : DbProviderServices
    {
        /// <summary>
        /// The manifest token is fixed at "2008" here, whereas SqlProviderServices reads the
        /// version from the connected server.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection) => "2008";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
            => SqlProviderServices.Instance.GetProviderManifest(manifestToken);

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommand sqlCommand = SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            var command = new NpgsqlCommand(sqlCommand.CommandText);
            // Only each parameter's name and value are copied, so the type, size and direction
            // that SqlProviderServices sets on the parameter are dropped.
            foreach (DbParameter parameter in sqlCommand.Parameters)
                command.Parameters.Add(new NpgsqlParameter(parameter.ParameterName, parameter.Value));
            return CreateCommandDefinition(command);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            using (NpgsqlConnection server = StandInConnectionFactory.Connect("postgres"))
            using (var command = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", server))
            {
                command.Parameters.AddWithValue("name", connection.Database);
                server.Open();
                return command.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// The command timeout and store items are ignored here, so only an empty database is made,
        /// whereas SqlProviderServices also creates the model's tables from the store items.
        /// </summary>
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            using (NpgsqlConnection server = StandInConnectionFactory.Connect("postgres"))
            using (var command = new NpgsqlCommand("CREATE DATABASE " + new NpgsqlCommandBuilder().QuoteIdentifier(connection.Database), server))
            {
                server.Open();
                command.ExecuteNonQuery();
            }
        }
    }

    public class StandInConnectionFactory : IDbConnectionFactory
    {
        /// <summary>
        /// The whole argument is taken as a database name, unlike EF's SqlConnectionFactory, which
        /// uses a string containing '=' as a full connection string.
        /// </summary>
        public DbConnection CreateConnection(string nameOrConnectionString) => Connect(nameOrConnectionString);

        internal static NpgsqlConnection Connect(string database)
        {
            var builder = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("GOODHABBS_PG")
                ?? "Host=localhost;Username=postgres;Password=postgres") { Database = database };
            return new NpgsqlConnection(builder.ConnectionString);
        }
    }

    public class StandInInterceptor : DbCommandInterceptor
    {
        // In order: T-SQL on the left, PostgreSQL on the right.
        private static readonly (Regex Pattern, string Replacement)[] Rules = new (string, string)[]
        {
            (@"\s*SELECT (\[\w+\])\s+FROM \S+\s+WHERE @@ROWCOUNT > 0 AND \S+ = scope_identity\(\)", " RETURNING $1"),
            (@"\[int\] NOT NULL IDENTITY", "serial NOT NULL"),
            (@"\[nvarchar\]\(max\)", "text"),
            (@"\[nvarchar\]\((\d+)\)", "varchar($1)"),
            (@"\[datetime2\]\(7\)", "timestamp"),
            (@"\[bit\]", "boolean"),
            (@"\[varbinary\]\(max\)", "bytea"),
            (@"\[int\]", "int"),
            (@"\[dbo\]\.", ""),
            (@"\[([^\]]+)\]", "\"$1\""),
            (@"\bN'", "'"),
            (@"\b0x([0-9A-Fa-f]+)", "decode('$1', 'hex')"),
            (@"cast\(1 as bit\)", "true"),
            (@"cast\(0 as bit\)", "false"),
            (@"^INSERT ", "INSERT INTO "),
            (@"^DELETE ", "DELETE FROM "),
        }.Select(rule => (new Regex(rule.Item1), rule.Item2)).ToArray();

        private static readonly Regex Top = new Regex(@"SELECT TOP \((\d+)\) ");

        public override void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) => Rewrite(command);

        public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) => Rewrite(command);

        public override void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) => Rewrite(command);

        private static void Rewrite(DbCommand command)
        {
            string sql = command.CommandText;
            foreach (var rule in Rules)
                sql = rule.Pattern.Replace(sql, rule.Replacement);
            for (Match top = Top.Match(sql); top.Success; top = Top.Match(sql))
            {
                // LIMIT closes the query that TOP opens: at the parenthesis that closes the
                // subquery it stands in, else at the end of the statement.
                int end = top.Index, depth = 0;
                for (; end < sql.Length && depth >= 0; end++)
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                end = depth < 0 ? end - 1 : sql.Length;
                sql = sql.Substring(0, end) + " LIMIT " + top.Groups[1].Value + sql.Substring(end);
                sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "SELECT ");
            }
            command.CommandText = sql;
        }
    }
}
