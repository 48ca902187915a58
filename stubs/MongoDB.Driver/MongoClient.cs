// Stand-in for the legacy MongoDB .NET driver and a MongoDB server, written for this project's
// callers: databases live in memory for the life of the process, shared by every MongoClient with
// the same connection string. MongoDB.Bson does the BSON work. See README.md.
using System;
using System.Collections.Generic;
using MongoDB.Bson;

namespace MongoDB.Driver
{
    public class MongoClient
    {
        private static readonly Dictionary<string, MongoServer> Servers = new Dictionary<string, MongoServer>();
        private readonly string _connectionString;

        public MongoClient(string connectionString)
        {
            _connectionString = connectionString;
        }

        public MongoServer GetServer()
        {
            lock (Servers)
            {
                MongoServer server;
                if (!Servers.TryGetValue(_connectionString, out server))
                    Servers[_connectionString] = server = new MongoServer();
                return server;
            }
        }
    }

    public class MongoServer
    {
        private readonly Dictionary<string, MongoDatabase> _databases = new Dictionary<string, MongoDatabase>();

        public MongoDatabase GetDatabase(string databaseName)
        {
            lock (_databases)
            {
                MongoDatabase database;
                if (!_databases.TryGetValue(databaseName, out database))
                    _databases[databaseName] = database = new MongoDatabase(databaseName);
                return database;
            }
        }

        /// <summary>
        /// There is no connection to pin in memory, so the scope only marks the block.
        /// </summary>
        public IDisposable RequestStart(MongoDatabase initialDatabase)
        {
            return new RequestScope();
        }

        private class RequestScope : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    public class MongoDatabase
    {
        private readonly Dictionary<string, List<BsonDocument>> _collections = new Dictionary<string, List<BsonDocument>>();

        internal MongoDatabase(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        public MongoCollection<TDefaultDocument> GetCollection<TDefaultDocument>(string collectionName)
        {
            return new MongoCollection<TDefaultDocument>(this, collectionName, GetDocuments(collectionName));
        }

        /// <summary>
        /// A collection's documents in insertion order; callers lock the list while they use it.
        /// </summary>
        internal List<BsonDocument> GetDocuments(string collectionName)
        {
            lock (_collections)
            {
                List<BsonDocument> documents;
                if (!_collections.TryGetValue(collectionName, out documents))
                    _collections[collectionName] = documents = new List<BsonDocument>();
                return documents;
            }
        }
    }
}
