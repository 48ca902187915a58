// Stand-in for the legacy MongoDB .NET driver and a MongoDB server, written for this project's
// callers: databases live in memory for the life of the process, shared by every MongoClient with
// the same connection string. MongoDB.Bson does the BSON work. See README.md.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using MongoDB.Bson;

namespace MongoDB.Driver
{
    public class MongoClient
    {
        private static readonly ConcurrentDictionary<string, MongoServer> Servers = new ConcurrentDictionary<string, MongoServer>();
        private readonly string _connectionString;

        public MongoClient(string connectionString)
        {
            _connectionString = connectionString;
        }

        public MongoServer GetServer()
        {
            return Servers.GetOrAdd(_connectionString, connectionString => new MongoServer());
        }
    }

    public class MongoServer
    {
        private readonly ConcurrentDictionary<string, MongoDatabase> _databases = new ConcurrentDictionary<string, MongoDatabase>();

        public MongoDatabase GetDatabase(string databaseName)
        {
            return _databases.GetOrAdd(databaseName, name => new MongoDatabase(name));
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
        /// <summary>
        /// Each collection's documents in insertion order; callers lock the list while they use it.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<BsonDocument>> _collections = new ConcurrentDictionary<string, List<BsonDocument>>();

        internal MongoDatabase(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        public MongoCollection<TDefaultDocument> GetCollection<TDefaultDocument>(string collectionName)
        {
            var documents = _collections.GetOrAdd(collectionName, name => new List<BsonDocument>());
            return new MongoCollection<TDefaultDocument>(this, collectionName, documents);
        }
    }
}
