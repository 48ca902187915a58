// Stand-in for the legacy MongoDB .NET driver and a MongoDB server: a collection's documents are
// kept in memory, and writes and reads work on them as the server would. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoDB.Driver
{
    public class MongoCollection<TDefaultDocument>
    {
        private readonly MongoDatabase _database;
        private readonly List<BsonDocument> _documents;
        private readonly string _name;

        internal MongoCollection(MongoDatabase database, string name, List<BsonDocument> documents)
        {
            _database = database;
            _documents = documents;
            _name = name;
        }

        /// <summary>
        /// Adds the document even when its _id is already stored, whereas a MongoDB server rejects
        /// a duplicate _id with a duplicate key error.
        /// </summary>
        public WriteConcernResult Insert<TNominalType>(TNominalType document)
        {
            var stored = ToStoredDocument(document);
            lock (_documents)
                _documents.Add(stored);
            return new WriteConcernResult(1, false);
        }

        public IEnumerable<WriteConcernResult> InsertBatch<TNominalType>(IEnumerable<TNominalType> documents)
        {
            return documents.Select(document => Insert(document)).ToList();
        }

        /// <summary>
        /// Replaces the document with the same _id, or inserts it when there is none.
        /// </summary>
        public WriteConcernResult Save<TNominalType>(TNominalType document)
        {
            var stored = ToStoredDocument(document);
            lock (_documents)
            {
                var index = _documents.FindIndex(existing => existing["_id"].Equals(stored["_id"]));
                if (index < 0)
                    _documents.Add(stored);
                else
                    _documents[index] = stored;
                return new WriteConcernResult(1, index >= 0);
            }
        }

        public WriteConcernResult Update(IMongoQuery query, IMongoUpdate update, UpdateFlags flags)
        {
            lock (_documents)
            {
                var matches = _documents.Where(document => document.Matches(query)).ToList();
                if ((flags & UpdateFlags.Multi) == 0)
                    matches = matches.Take(1).ToList();
                if (matches.Count == 0 && (flags & UpdateFlags.Upsert) != 0)
                {
                    var inserted = new BsonDocument("_id", ObjectId.GenerateNewId()).AddRange((BsonDocument)query);
                    Apply(inserted, (BsonDocument)update);
                    _documents.Add(inserted);
                    return new WriteConcernResult(1, false);
                }
                foreach (var document in matches)
                    Apply(document, (BsonDocument)update);
                return new WriteConcernResult(matches.Count, matches.Count > 0);
            }
        }

        public WriteConcernResult Remove(IMongoQuery query)
        {
            lock (_documents)
                return new WriteConcernResult(_documents.RemoveAll(document => document.Matches(query)), false);
        }

        public WriteConcernResult RemoveAll()
        {
            return Remove(null);
        }

        public TDocument FindOneAs<TDocument>()
        {
            return FindAllAs<TDocument>().SetLimit(1).FirstOrDefault();
        }

        public TDocument FindOneAs<TDocument>(IMongoQuery query)
        {
            return FindAs<TDocument>(query).SetLimit(1).FirstOrDefault();
        }

        public MongoCursor<TDocument> FindAllAs<TDocument>()
        {
            return FindAs<TDocument>(null);
        }

        public MongoCursor<TDocument> FindAs<TDocument>(IMongoQuery query)
        {
            return new MongoCursor<TDocument>(_documents, query);
        }

        /// <summary>
        /// Indexes are recorded as the server did, as documents of the database's system.indexes
        /// collection, named after their keys: ("a", "b") gives "a_1_b_1".
        /// </summary>
        public bool IndexExists(params string[] keyNames)
        {
            var query = new QueryDocument { { "ns", FullName }, { "name", IndexName(keyNames) } };
            return _database.GetCollection<BsonDocument>("system.indexes").FindOneAs<BsonDocument>(query) != null;
        }

        /// <summary>
        /// Each call adds another system.indexes document, even for an index that already exists;
        /// the server treats creating an existing index as a no-op.
        /// </summary>
        public WriteConcernResult CreateIndex(params string[] keyNames)
        {
            var key = new BsonDocument();
            foreach (var keyName in keyNames)
                key.Add(keyName, 1);
            var index = new BsonDocument { { "name", IndexName(keyNames) }, { "ns", FullName }, { "key", key } };
            return _database.GetCollection<BsonDocument>("system.indexes").Insert(index);
        }

        private string FullName
        {
            get { return _database.Name + "." + _name; }
        }

        private static string IndexName(string[] keyNames)
        {
            return string.Join("_", keyNames.Select(keyName => keyName + "_1"));
        }

        /// <summary>
        /// An empty id member gets a new id from its generator, set back on the entity; a document
        /// with no _id at all gets an ObjectId, as the server gives it.
        /// </summary>
        private BsonDocument ToStoredDocument<TNominalType>(TNominalType document)
        {
            var idProvider = BsonSerializer.LookupSerializer(typeof(TNominalType)) as IBsonIdProvider;
            object id;
            Type idNominalType;
            IIdGenerator idGenerator;
            if (idProvider != null && idProvider.GetDocumentId(document, out id, out idNominalType, out idGenerator)
                && idGenerator != null && idGenerator.IsEmpty(id))
                idProvider.SetDocumentId(document, idGenerator.GenerateId(this, document));

            var stored = (BsonDocument)document.ToBsonDocument(typeof(TNominalType)).DeepClone();
            if (!stored.Contains("_id"))
                stored.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
            return stored;
        }

        /// <summary>
        /// Only $set and $inc are handled here, and any other operator throws
        /// NotSupportedException; the server also supports others such as $unset and $push.
        /// </summary>
        private static void Apply(BsonDocument document, BsonDocument update)
        {
            foreach (var operation in update)
            {
                foreach (var field in operation.Value.AsBsonDocument)
                {
                    var current = document.GetValue(field.Name, 0);
                    if (operation.Name == "$set")
                        document[field.Name] = field.Value;
                    else if (operation.Name != "$inc")
                        throw new NotSupportedException(operation.Name);
                    else if (current.IsDouble || field.Value.IsDouble)
                        document[field.Name] = current.ToDouble() + field.Value.ToDouble();
                    else if (current.IsInt64 || field.Value.IsInt64)
                        document[field.Name] = current.ToInt64() + field.Value.ToInt64();
                    else
                        document[field.Name] = current.ToInt32() + field.Value.ToInt32();
                }
            }
        }
    }
}
