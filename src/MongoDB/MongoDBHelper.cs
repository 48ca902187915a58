/*
 * Wraps common MongoDB operations as static one-call helpers on the legacy server API. Every
 * method builds a new client from the given connection string, opens the named database and runs
 * its work inside a RequestStart scope, which keeps that work on one connection. Apart from
 * GetFields, each method stops early when the connection string or database name is empty,
 * returning null, default(T) or nothing; the collection name is never checked. Collections are
 * opened as BsonDocument, while the generic calls map documents to and from T.
 */
using System.Collections.Generic;

using TorneFen.CarUtils.Define;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

namespace TorneFen.CarUtils.MongoDB
{
    public class MongoDBHelper
    {
        /// <summary>
        /// Returns null without inserting when entity is null; T is serialized as its own type even
        /// though the collection is typed BsonDocument.
        /// </summary>
        public static WriteConcernResult InsertOne<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, T entity)
        {
            WriteConcernResult result = null;

            if (entity == null || string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return null;

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            // RequestStart returns a disposable scope, and the using block ends it once the insert
            // returns.
            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);
                result = collection.Insert<T>(entity);
            }

            return result;
        }

        /// <summary>
        /// Sends all entities through one InsertBatch call and returns its write results; a null
        /// sequence returns null without contacting the server.
        /// </summary>
        public static IEnumerable<WriteConcernResult> InsertAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IEnumerable<T> entitys)
        {
            IEnumerable<WriteConcernResult> results = null;

            if (entitys == null || string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return null;

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);
                results = collection.InsertBatch<T>(entitys);
            }

            return results;
        }

        /// <summary>
        /// Save replaces the stored document whose _id matches the entity's and inserts the entity
        /// when no such document exists, so this can add documents as well as update them; a null
        /// entity returns null.
        /// </summary>
        public static WriteConcernResult UpdateOne<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, T entity)
        {
            if (entity == null || string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return null;

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            WriteConcernResult result;
            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);
                result = collection.Save<T>(entity);
            }

            return result;
        }

        public static WriteConcernResult UpdateAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query, IMongoUpdate update)
        {
            if (query == null || update == null || string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return null;

            WriteConcernResult result;
            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);
                // UpdateFlags.Multi applies the update to every document matching the query rather
                // than only the first; a null query or update returns null earlier.
                result = collection.Update(query, update, UpdateFlags.Multi);
            }

            return result;
        }

        public static WriteConcernResult Delete(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, string _id)
        {
            WriteConcernResult result;
            ObjectId objectId;

            // The id must parse as an ObjectId, a 24-digit hexadecimal string; text such as "abc"
            // returns null without contacting the server, and documents whose _id is not an
            // ObjectId cannot be matched.
            if (!ObjectId.TryParse(_id, out objectId) || string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return null;

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);
                result = collection.Remove(Query.EQ("_id", objectId));
            }

            return result;
        }

        /// <summary>
        /// Passing a null query makes the full overload call RemoveAll, which removes every
        /// document in the collection.
        /// </summary>
        public static WriteConcernResult DeleteAll(string mongoDBConnectionString, string mongoDBDatabase, string collectionName)
        {
            return DeleteAll(mongoDBConnectionString, mongoDBDatabase, collectionName, null);
        }

        public static WriteConcernResult DeleteAll(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query)
        {
            if (string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return null;

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            WriteConcernResult result;
            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);

                if (query == null)
                    result = collection.RemoveAll();
                else
                    result = collection.Remove(query);
            }

            return result;
        }

        public static T GetOne<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, string _id)
        {
            if (string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return default(T);

            T result = default(T);
            ObjectId objectId;

            // Returns default(T), null for reference types, both for an unparsable id and when no
            // document has that _id.
            if (!ObjectId.TryParse(_id, out objectId))
                return default(T);

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);
                result = collection.FindOneAs<T>(Query.EQ("_id", objectId));
            }

            return result;
        }

        public static T GetOne<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query)
        {
            if (string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return default(T);

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            T result = default(T);
            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);

                // Without a query FindOneAs reads whichever document the server returns first,
                // since no sort is applied.
                if (query == null)
                    result = collection.FindOneAs<T>();
                else
                    result = collection.FindOneAs<T>(query);
            }

            return result;
        }

        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName)
        {
            if (string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return null;

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            // The list is filled inside the request scope, so an empty collection gives an empty
            // list while empty connection arguments give null.
            var list = new List<T>();
            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);

                foreach (T item in collection.FindAllAs<T>())
                {
                    list.Add(item);
                }
            }

            return list;
        }

        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, int count)
        {
            // The empty field array reaches the full overload as a non-null array, so SetFields is
            // still called, unlike the pager overloads that pass null.
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, count, null, null, new string[0]);
        }

        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, int count, IMongoQuery query)
        {
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, count, query, null, new string[0]);
        }

        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, int count, IMongoSortBy sortBy)
        {
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, count, null, sortBy, new string[0]);
        }

        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, int count, IMongoQuery query, IMongoSortBy sortBy, params string[] fields)
        {
            // count becomes the page size of page 1, so count 10 gives skip 0 and limit 10; a
            // count of zero or less turns paging off and returns every match.
            var pagerInfo = new PagerInfo();
            pagerInfo.Page = 1;
            pagerInfo.PageSize = count;

            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, query, pagerInfo, sortBy, fields);
        }

        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query, PagerInfo pagerInfo)
        {
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, query, pagerInfo, null);
        }

        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query, PagerInfo pagerInfo, IMongoSortBy sortBy)
        {
            // Declaring fields as a typed null makes the call bind to the seven-argument overload
            // with no projection; a six-argument call here would bind back to this same overload.
            string[] fields = null;
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, query, pagerInfo, sortBy, fields);
        }

        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query, PagerInfo pagerInfo, IMongoSortBy sortBy, params string[] fields)
        {
            if (string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return null;

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            var list = new List<T>();
            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);

                MongoCursor<T> cursor;
                if (query == null)
                    cursor = collection.FindAllAs<T>();
                else
                    cursor = collection.FindAs<T>(query);

                // Sort order and projection are set before the cursor is enumerated, which is when
                // the query is sent.
                if (sortBy != null)
                    cursor.SetSortOrder(sortBy);

                if (fields != null)
                    cursor.SetFields(fields);

                if (pagerInfo != null && pagerInfo.Page > 0 && pagerInfo.PageSize > 0)
                {
                    // Skip is (Page - 1) * PageSize, so Page 3 with PageSize 20 skips 40 documents
                    // and returns at most the next 20; a null pager or a Page or PageSize of zero
                    // or less returns every match.
                    foreach (T item in cursor.SetSkip((pagerInfo.Page - 1) * pagerInfo.PageSize).SetLimit(pagerInfo.PageSize))
                    {
                        list.Add(item);
                    }
                }
                else
                {
                    foreach (T item in cursor)
                    {
                        list.Add(item);
                    }
                }
            }

            return list;
        }

        public static void CreateIndex(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, params string[] keyNames)
        {
            if (keyNames == null || string.IsNullOrEmpty(mongoDBConnectionString) || string.IsNullOrEmpty(mongoDBDatabase))
                return;

            var client = new MongoClient(mongoDBConnectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(mongoDBDatabase);

            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);

                // The index is ascending on the keys in the given order, so ("a", "b") and ("b",
                // "a") are different indexes; the existence check keeps repeated calls from
                // issuing CreateIndex again.
                if (!collection.IndexExists(keyNames))
                    collection.CreateIndex(keyNames);
            }
        }

        /// <summary>
        /// Runs no empty-argument check; a null fields array throws NullReferenceException at
        /// fields.Length.
        /// </summary>
        public static MongoCursor<BsonDocument> GetFields(string connectionString, string dataBase, string collectionName, IMongoQuery query, string[] fields, IMongoSortBy sortBy = null)
        {
            MongoCursor<BsonDocument> cursor = null;
            var fieldsDocument = new FieldsDocument();

            if (fields.Length != 0)
            {
                foreach (string field in fields)
                {
                    // Each listed field is marked 1 for inclusion; an empty array leaves the
                    // projection document empty.
                    fieldsDocument.Add(field, 1);
                }
            }

            var client = new MongoClient(connectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(dataBase);

            using (server.RequestStart(database))
            {
                var collection = database.GetCollection<BsonDocument>(collectionName);
                cursor = collection.FindAs<BsonDocument>(query).SetFields(fieldsDocument);

                if (sortBy != null)
                    cursor.SetSortOrder(sortBy);
            }

            // The cursor is returned without being enumerated, so its query runs when the caller
            // iterates it, after the request scope above has closed.
            return cursor;
        }
    }
}
