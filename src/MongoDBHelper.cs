/*
 * Static wrappers over the legacy MongoDB driver for insert, save, update, delete, find and index
 * work on one named collection. Each call builds its own MongoClient, server and database handles
 * from the arguments, runs its operation inside a RequestStart scope, and keeps nothing between
 * calls. The collection is opened as BsonDocument, while entities go in as T and come back through
 * the driver's FindAs and FindOneAs methods. Most methods return null or default(T) instead of
 * throwing when the connection string or database name is null or empty. The many GetAll overloads
 * all funnel into the last one, which applies query, sort, field list and paging to a single
 * cursor.
 */
using System;
using System.Collections.Generic;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Bson;
using TorneFen.CarUtils.Define;

namespace TorneFen.CarUtils
{
    /// <summary>
    /// Callers are warned that the type is obsolete and pointed at the replacement class; because
    /// no error flag is set, existing calls still build and run.
    /// </summary>
    [Obsolete("This class is obsolete; use class TorneFen.CarUtils.MongoDB.MongoDBHelper instead")]
    public sealed class MongoDBHelper
    {
        #region Public Method

        #region Insert 

        /// <summary>
        /// 插入指定 Entity
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static WriteConcernResult InsertOne<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, T entity)
        {
            // Stays null when a guard check fails, so a null result means nothing was sent to the
            // server.
            WriteConcernResult wcr = null;
            // The entity, connection string and database name are checked, but collectionName is
            // passed through unchecked.
            if (null != entity &&
                !string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                // A new client is built on every call from the connection string; no handle is
                // kept between calls.
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                // RequestStart ties the operations that follow to one connection until the
                // returned object is disposed at the end of the using block.
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // Although the collection is typed as BsonDocument, Insert accepts T and the
                    // driver serializes the entity by its own class map.
                    wcr = collection.Insert(entity);
                }
            }
            return wcr;
        }

        /// <summary>
        /// 批量插入指定 EntityList
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        /// <param name="entitys"></param>
        /// <returns></returns>
        public static IEnumerable<WriteConcernResult> InsertAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IEnumerable<T> entitys)
        {
            IEnumerable<WriteConcernResult> wcrs = null;
            // An empty sequence is not null, so it passes this check and still reaches
            // InsertBatch.
            if (null != entitys &&
                !string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // Sends the whole sequence through a single InsertBatch call and returns the
                    // driver's results for it.
                    wcrs = collection.InsertBatch(entitys);
                }
            }
            return wcrs;
        }

        #endregion Insert

        #region Update

        /// <summary>
        /// 修改指定TEntity
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        /// <param name="entity">When not find use insert new</param>
        /// <returns></returns>
        public static WriteConcernResult UpdateOne<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, T entity)
        {
            // Returns null without contacting the server when the entity is null or either
            // connection argument is empty.
            if (null != entity &&
                !string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // Save writes the whole entity: it replaces the stored document that has the
                    // same _id, or inserts the entity when no such document exists.
                    return collection.Save(entity);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据query批量更新TEntity
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        /// <param name="query">筛选条件</param>
        /// <param name="update">更新条件</param>
        /// <returns></returns>
        public static WriteConcernResult UpdateAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query, IMongoUpdate update)
        {
            // Both query and update must be non-null; otherwise the method returns null and
            // nothing is changed.
            if (null != query && null != update &&
                !string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // UpdateFlags.Multi applies the update to every document matching the query,
                    // not only to the first match.
                    return collection.Update(query, update, UpdateFlags.Multi);
                }
            }
            else
            {
                return null;
            }
        }

        #endregion Update

        #region Delete

        /// <summary>
        /// 根据id删除
        /// </summary>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        /// <param name="_id">建议不要使用int型作为主键</param>
        /// <returns></returns>
        public static WriteConcernResult Delete(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, string _id)
        {
            // The id must parse as a 24-hex-digit ObjectId; a plain string or a number such as
            // "42" fails the parse, so the method returns null and nothing is removed.
            ObjectId oid;
            if (ObjectId.TryParse(_id, out oid) &&
                !string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // Removes the document whose _id equals the parsed ObjectId; when none
                    // matches, a result is still returned.
                    return collection.Remove(Query.EQ("_id", oid));
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 清空集合数据
        /// </summary>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public static WriteConcernResult DeleteAll(string mongoDBConnectionString, string mongoDBDatabase, string collectionName)
        {
            // Passes a null query, which the overload below turns into RemoveAll.
            return DeleteAll(mongoDBConnectionString, mongoDBDatabase, collectionName, null);
        }

        /// <summary>
        /// 根据条件清空集合数据
        /// </summary>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public static WriteConcernResult DeleteAll(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query)
        {
            if (!string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // A null query empties the whole collection; any other query removes only the
                    // documents it matches.
                    if (null == query)
                    {
                        return collection.RemoveAll();
                    }
                    else
                    {
                        return collection.Remove(query);
                    }
                }
            }
            else
            {
                return null;
            }
        }

        #endregion Delete

        #region Select

        /// <summary>
        /// 根据Id主键查询
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        /// <param name="_id">建议不要使用int型作为主键</param>
        /// <returns></returns>
        public static T GetOne<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, string _id)
        {
            // Returns default(T), which is null for reference types, when either connection
            // argument is empty or the id does not parse.
            if (!string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                T entity = default(T);
                ObjectId oid;
                // The id is parsed before any client is built, so a bad id never opens a
                // connection.
                if (!ObjectId.TryParse(_id, out oid))
                {
                    return default(T);
                }

                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // When no document has that _id, entity keeps its default value.
                    entity = collection.FindOneAs<T>(Query.EQ("_id", oid));
                }
                return entity;
            }
            else
            {
                return default(T);
            }
        }


        /// <summary>
        /// 根据查询query查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        ///<param name="query"></param>
        /// <returns></returns>
        public static T GetOne<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query)
        {
            if (!string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                T entity = default(T);
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // With no query, FindOneAs returns the first document the server yields in
                    // natural order.
                    if (null == query)
                    {
                        entity = collection.FindOneAs<T>();
                    }
                    else
                    {
                        entity = collection.FindOneAs<T>(query);
                    }
                    
                }
                return entity;
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// 查找集合所有对象
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <returns></returns>
        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName)
        {
            // Returns null when a guard check fails, but an empty list when the collection itself
            // is empty.
            if (!string.IsNullOrEmpty(mongoDBConnectionString) &&
                !string.IsNullOrEmpty(mongoDBDatabase))
            {
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                List<T> list = new List<T>();
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // Every document is copied into the list inside the request scope, so the
                    // cursor is fully read before the scope is disposed.
                    foreach (T item in collection.FindAllAs<T>())
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 查找集合指定数量对象
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="count">Select式Top</param>
        /// <returns></returns>
        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, int count)
        {
            // Fixed-size overloads pass null for the query, the sort or both, and the full
            // overload then skips each of these steps.
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, count, null, null);
        }

        /// <summary>
        /// 查找集合指定数量对象
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="count">Select式Top</param>
        /// <param name="query">筛选条件</param>
        /// <returns></returns>
        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, int count, IMongoQuery query)
        {
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, count, query, null);
        }

        /// <summary>
        /// 查找集合指定数量对象
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="count">Select式Top</param>
        /// <param name="sortBy">排序条件</param>
        /// <returns></returns>
        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, int count, IMongoSortBy sortBy)
        {
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, count, null, sortBy);
        }

        /// <summary>
        /// 查找集合指定数量对象
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="count">Select Top</param>
        /// <param name="query">筛选条件</param>
        /// <param name="sortBy">排序条件</param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, int count, IMongoQuery query, IMongoSortBy sortBy, params string[] fields)
        {
            // count becomes page 1 with PageSize = count. For count 10 this gives skip 0 and limit
            // 10, while a count of 0 or less fails the paging check below, so every match is
            // returned.
            PagerInfo pagerInfo = new PagerInfo();
            pagerInfo.Page = 1;
            pagerInfo.PageSize = count;
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, query, pagerInfo, sortBy, fields);
        }
        
        /// <summary>
        /// 查询TEntity集合分页
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="query">筛选条件</param>
        /// <param name="pagerInfo">当前页码与页大小</param>
        /// <returns></returns>
        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query, PagerInfo pagerInfo)
        {
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, query, pagerInfo, null);
        }

        /// <summary>
        /// 查询TEntity集合分页
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="query">筛选条件</param>
        /// <param name="pagerInfo">当前页码与页大小</param>
        /// <param name="sortBy">排序条件</param>
        /// <returns></returns>    
        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query, PagerInfo pagerInfo, IMongoSortBy sortBy)
        {
            // Passes an explicit null field list, so no projection is applied.
            return GetAll<T>(mongoDBConnectionString, mongoDBDatabase, collectionName, query, pagerInfo, sortBy, null);
        }

        /// <summary>
        /// 查询TEntity集合分页
        /// </summary>
        /// <typeparam name="T">entity type name</typeparam>
        /// <param name="mongoDBConnectionString"></param>
        /// <param name="mongoDBDatabase"></param>
        /// <param name="collectionName"></param>
        /// <param name="query"></param>
        /// <param name="pagerInfo"></param>
        /// <param name="sortBy"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static List<T> GetAll<T>(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, IMongoQuery query, PagerInfo pagerInfo, IMongoSortBy sortBy, params string[] fields)
        {
            if (!string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                List<T> list = new List<T>();
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    MongoCursor<T> cursor;
                    // A null query reads every document in the collection; otherwise only the
                    // matches.
                    if (null == query)
                    {
                        cursor = collection.FindAllAs<T>();
                    }
                    else
                    {
                        cursor = collection.FindAs<T>(query);
                    }
                    // Sort and fields must be set before the foreach below, because a legacy
                    // cursor cannot be changed once it has started enumerating.
                    if (sortBy != null)
                    {
                        cursor.SetSortOrder(sortBy);
                    }
                    // fields is null when this method is reached through the overload above that
                    // passes null. A call that gives no field names produces an empty array, which
                    // is not null and still reaches SetFields.
                    if (fields != null)
                    {
                        cursor.SetFields(fields);
                    }
                    // Paging applies only when both Page and PageSize are positive. For example,
                    // Page 3 with PageSize 20 skips (3-1)*20 = 40 documents and takes 20, giving
                    // matches 41 to 60.
                    if (pagerInfo != null && pagerInfo.Page > 0 && pagerInfo.PageSize > 0)
                    {
                        foreach (T item in cursor.SetSkip((pagerInfo.Page - 1) * pagerInfo.PageSize).SetLimit(pagerInfo.PageSize))
                        {
                            list.Add(item);
                        }
                    }
                    else
                    {
                        // With no usable pager, all matching documents are read.
                        foreach (T item in cursor)
                        {
                            list.Add(item);
                        }
                    }
                }
                // Returns an empty list when nothing matches; null is returned only when a guard
                // check fails.
                return list;
            }
            else
            {
                return null;
            }
        }

        #endregion Select

        #region Index

        /// <summary>
        /// 创建索引
        /// </summary>
        /// <param name="keyNames">Ex："{key1,key2,...}"</param>
        public static void CreateIndex(string mongoDBConnectionString, string mongoDBDatabase, string collectionName, params string[] keyNames)
        {
            // A call with no key names passes an empty array, which is not null and passes this
            // check.
            if (null != keyNames &&
                !string.IsNullOrEmpty(mongoDBConnectionString) &&
               !string.IsNullOrEmpty(mongoDBDatabase))
            {
                MongoClient client = new MongoClient(mongoDBConnectionString);
                MongoServer server = client.GetServer();
                MongoDatabase database = server.GetDatabase(mongoDBDatabase);
                using (IDisposable requestStartResult = server.RequestStart(database))
                {
                    MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                    // Checks for an index over exactly these keys in this order, and creates one
                    // with every key ascending only when it is missing.
                    if (!collection.IndexExists(keyNames))
                    {
                        //DoCreate
                        collection.CreateIndex(keyNames);
                    }
                }
            }
        }
        #endregion Index

        #endregion Public Method

        #region Util SP

        /// <summary>
        /// Has no guard checks, and fields must be non-null because its Length is read. The cursor
        /// is returned without being read, so the server is only queried when the caller enumerates
        /// it.
        /// </summary>
        public static MongoCursor<BsonDocument> GetFields(string connectionString, string dataBase, string collectionName, IMongoQuery query, string[] fields, IMongoSortBy sortBy = null)
        {
            MongoCursor<BsonDocument> cursor = null;
            var fieldsDocument = new FieldsDocument();
            if (fields.Length > 0)
            {
                foreach (var field in fields)
                {
                    // A value of 1 marks a field as included; the server still returns _id unless
                    // it is excluded.
                    fieldsDocument.Add( field, 1);
                }
            }

            MongoClient client = new MongoClient(connectionString);
            MongoServer server = client.GetServer();
            MongoDatabase database = server.GetDatabase(dataBase);
            using (IDisposable requestStartResult = server.RequestStart(database))
            {
                MongoCollection<BsonDocument> collection = database.GetCollection<BsonDocument>(collectionName);
                cursor = collection.FindAs<BsonDocument>(query).SetFields(fieldsDocument);
                if (sortBy != null)
                {
                    cursor.SetSortOrder(sortBy);
                }
            }
            return cursor;
        }

        #endregion Util SP
    }
}
