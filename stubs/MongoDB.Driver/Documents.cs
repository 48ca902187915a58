// Stand-in for the legacy MongoDB .NET driver: the query, update, sort and field documents that
// its callers build, and the write result. See README.md.
using System;
using System.Linq;
using MongoDB.Bson;

namespace MongoDB.Driver
{
    public interface IMongoQuery
    {
    }

    public interface IMongoUpdate
    {
    }

    public interface IMongoSortBy
    {
    }

    public interface IMongoFields
    {
    }

    public class QueryDocument : BsonDocument, IMongoQuery
    {
        public QueryDocument()
        {
        }

        public QueryDocument(string name, BsonValue value) : base(name, value)
        {
        }
    }

    public class UpdateDocument : BsonDocument, IMongoUpdate
    {
        public UpdateDocument()
        {
        }

        public UpdateDocument(string name, BsonValue value) : base(name, value)
        {
        }
    }

    public class SortByDocument : BsonDocument, IMongoSortBy
    {
        public SortByDocument()
        {
        }

        public SortByDocument(string name, BsonValue value) : base(name, value)
        {
        }
    }

    public class FieldsDocument : BsonDocument, IMongoFields
    {
        public FieldsDocument()
        {
        }

        public FieldsDocument(string name, BsonValue value) : base(name, value)
        {
        }
    }

    [Flags]
    public enum UpdateFlags
    {
        None = 0,
        Upsert = 1,
        Multi = 2
    }

    public class WriteConcernResult
    {
        internal WriteConcernResult(long documentsAffected, bool updatedExisting)
        {
            DocumentsAffected = documentsAffected;
            UpdatedExisting = updatedExisting;
        }

        public long DocumentsAffected { get; private set; }

        public bool UpdatedExisting { get; private set; }
    }

    internal static class QueryMatching
    {
        /// <summary>
        /// True when each field of the query equals the document's value (a missing field counts
        /// as null); a null query matches every document.
        /// </summary>
        internal static bool Matches(this BsonDocument document, IMongoQuery query)
        {
            return query == null || ((BsonDocument)query).All(element => document.GetValue(element.Name, BsonNull.Value).CompareTo(element.Value) == 0);
        }
    }
}

namespace MongoDB.Driver.Builders
{
    public static class Query
    {
        public static IMongoQuery EQ(string name, BsonValue value)
        {
            return new QueryDocument(name, value);
        }
    }
}
