// Stand-in for the legacy MongoDB .NET driver: a lazy cursor over a collection kept in memory,
// read when it is enumerated. See README.md.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoDB.Driver
{
    public class MongoCursor<TDocument> : IEnumerable<TDocument>
    {
        private readonly List<BsonDocument> _documents;
        private readonly IMongoQuery _query;
        private IMongoSortBy _sortBy;
        private IMongoFields _fields = new FieldsDocument();
        private int _skip;
        private int _limit;

        internal MongoCursor(List<BsonDocument> documents, IMongoQuery query)
        {
            _documents = documents;
            _query = query;
        }

        public MongoCursor<TDocument> SetSortOrder(IMongoSortBy sortBy)
        {
            _sortBy = sortBy;
            return this;
        }

        public MongoCursor<TDocument> SetFields(params string[] fields)
        {
            var fieldsDocument = new FieldsDocument();
            foreach (var field in fields)
                fieldsDocument.Add(field, 1);
            return SetFields(fieldsDocument);
        }

        public MongoCursor<TDocument> SetFields(IMongoFields fields)
        {
            _fields = fields;
            return this;
        }

        public MongoCursor<TDocument> SetSkip(int skip)
        {
            _skip = skip;
            return this;
        }

        /// <summary>
        /// 0 means no limit.
        /// </summary>
        public MongoCursor<TDocument> SetLimit(int limit)
        {
            _limit = limit;
            return this;
        }

        public IEnumerator<TDocument> GetEnumerator()
        {
            List<BsonDocument> found;
            lock (_documents)
                found = _documents.Where(document => document.Matches(_query)).Select(document => (BsonDocument)document.DeepClone()).ToList();

            IEnumerable<BsonDocument> results = found;
            if (_sortBy != null)
                results = results.OrderBy(document => document, Comparer<BsonDocument>.Create(Compare));
            results = results.Skip(_skip);
            if (_limit > 0)
                results = results.Take(_limit);

            var fields = (BsonDocument)_fields;
            foreach (var document in results)
            {
                // Keeps each listed field whatever its value, so a 0 still includes the field,
                // unlike the driver and server, where 0 excludes it. A dotted name is compared
                // whole, not as a path into an embedded document.
                var projected = fields.ElementCount == 0 ? document
                    : new BsonDocument(document.Where(element => element.Name == "_id" || fields.Contains(element.Name)));
                yield return BsonSerializer.Deserialize<TDocument>(projected);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// By each field of the sort document in turn, 1 ascending and -1 descending; a missing
        /// field sorts as null.
        /// </summary>
        private int Compare(BsonDocument x, BsonDocument y)
        {
            foreach (var key in (BsonDocument)_sortBy)
            {
                var order = x.GetValue(key.Name, BsonNull.Value).CompareTo(y.GetValue(key.Name, BsonNull.Value)) * key.Value.ToInt32();
                if (order != 0)
                    return order;
            }
            return 0;
        }
    }
}
