// Stand-in for an Entity Framework 6 provider for SQLite (none that runs here is served): it
// writes SQLite's SQL for EF's command trees, and the ADO.NET provider that Mono's machine.config
// registers as "Mono.Data.Sqlite" runs it against the real database.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;

namespace SqliteEF6
{
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "SQLite";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new SqliteProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateCommand();
            command.CommandText = new SqlGenerator(command).Generate(commandTree);
            return CreateCommandDefinition(command);
        }
    }

    public class SqliteProviderManifest : DbXmlEnabledProviderManifest
    {
        /// <summary>
        /// Describes only the int and nvarchar store types, unlike a full EF provider manifest,
        /// which lists every type the database offers; GetStoreType's Single call throws for any
        /// other primitive kind.
        /// </summary>
        private const string Types = "<ProviderManifest Namespace='SQLite' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>"
            + "<Type Name='int' PrimitiveTypeKind='Int32' /><Type Name='nvarchar' PrimitiveTypeKind='String'><FacetDescriptions><MaxLength Constant='true' DefaultValue='2147483647' /><Unicode Constant='true' DefaultValue='true' />"
            + "<FixedLength Constant='true' DefaultValue='false' /></FacetDescriptions></Type></Types></ProviderManifest>";

        public SqliteProviderManifest() : base(XmlReader.Create(new StringReader(Types))) { }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            return TypeUsage.CreateDefaultTypeUsage(GetStoreTypes().Single(t => t.PrimitiveTypeKind == kind));
        }

        /// <summary>
        /// Throws for every information type, where a full EF provider returns XML readers for its
        /// store schema definition and mapping.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }
    }

    internal class SqlGenerator
    {
        private static readonly Dictionary<DbExpressionKind, string> Operators = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.And, " AND " }, { DbExpressionKind.Or, " OR " }, { DbExpressionKind.Equals, " = " },
            { DbExpressionKind.NotEquals, " <> " }, { DbExpressionKind.LessThan, " < " }, { DbExpressionKind.GreaterThan, " > " },
            { DbExpressionKind.LessThanOrEquals, " <= " }, { DbExpressionKind.GreaterThanOrEquals, " >= " }
        };

        private readonly DbCommand command;

        public SqlGenerator(DbCommand command)
        {
            this.command = command;
        }

        public string Generate(DbCommandTree tree)
        {
            foreach (var parameter in tree.Parameters)
            {
                AddParameter(parameter.Key, null);
            }
            switch (tree)
            {
                case DbQueryCommandTree query:
                    return Sql(query.Query);
                case DbInsertCommandTree insert:
                    var clauses = insert.SetClauses.Cast<DbSetClause>().ToList();
                    return "INSERT INTO " + Table(insert.Target) + " (" + string.Join(", ", clauses.Select(c => Column(c.Property)))
                        + ") VALUES (" + string.Join(", ", clauses.Select(c => Sql(c.Value))) + ")" + Returning(insert.Returning);
                case DbUpdateCommandTree update:
                    return "UPDATE " + Table(update.Target) + " SET "
                        + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Column(c.Property) + " = " + Sql(c.Value)))
                        + " WHERE " + Sql(update.Predicate) + Returning(update.Returning);
                case DbDeleteCommandTree delete:
                    return "DELETE FROM " + Table(delete.Target) + " WHERE " + Sql(delete.Predicate);
            }
            throw new NotSupportedException(tree.CommandTreeKind.ToString());
        }

        private string Sql(DbExpression e)
        {
            string op;
            switch (e)
            {
                case DbScanExpression scan:
                    return "SELECT * FROM " + Quote(scan.Target.Table ?? scan.Target.Name);
                case DbFilterExpression filter:
                    return "SELECT * FROM " + From(filter.Input) + " WHERE " + Sql(filter.Predicate);
                case DbProjectExpression project:
                    var row = (DbNewInstanceExpression)project.Projection;
                    var names = ((RowType)row.ResultType.EdmType).Properties;
                    return "SELECT " + string.Join(", ", row.Arguments.Select((a, i) => Sql(a) + " AS " + Quote(names[i].Name))) + " FROM " + From(project.Input);
                case DbLimitExpression limit:
                    return "SELECT * FROM (" + Sql(limit.Argument) + ") LIMIT " + Sql(limit.Limit);
                case DbPropertyExpression property:
                    return Sql(property.Instance) + "." + Quote(property.Property.Name);
                case DbVariableReferenceExpression variable:
                    return Quote(variable.VariableName);
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbConstantExpression constant:
                    return AddParameter("p" + command.Parameters.Count, constant.Value);
                case DbNullExpression _:
                    return "NULL";
                case DbIsNullExpression isNull:
                    return "(" + Sql(isNull.Argument) + " IS NULL)";
                case DbNotExpression not:
                    return "(NOT " + Sql(not.Argument) + ")";
                case DbBinaryExpression binary when Operators.TryGetValue(e.ExpressionKind, out op):
                    return "(" + Sql(binary.Left) + op + Sql(binary.Right) + ")";
            }
            // Expression kinds outside these cases, such as joins, sorts or function calls, throw
            // here, whereas a full provider's SQL generator translates them.
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }

        private string From(DbExpressionBinding input)
        {
            return "(" + Sql(input.Expression) + ") AS " + Quote(input.VariableName);
        }

        private static string Table(DbExpressionBinding target)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            return Quote(set.Table ?? set.Name) + " AS " + Quote(target.VariableName);
        }

        private static string Column(DbExpression property)
        {
            return Quote(((DbPropertyExpression)property).Property.Name);
        }

        private static string Returning(DbExpression returning)
        {
            return returning == null ? "" : " RETURNING " + string.Join(", ", ((DbNewInstanceExpression)returning).Arguments.Select(Column));
        }

        private string AddParameter(string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return "@" + name;
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }
    }
}
