/*
 * Runs the MongoDB helpers and the obsolete TorneFen.CarUtils.MongoDBHelper against the in-memory
 * driver. Each test inserts a few Car entities and checks what the helpers return and what a later
 * read finds. The driver's servers are shared per connection string for the whole process, so each
 * instance works in its own randomly named database. xUnit creates one instance per test, so no
 * test sees another's documents. Results come back in insertion order unless a sort document is
 * given.
 */
using System;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using TorneFen.CarUtils.Define;
using Xunit;

namespace TorneFen.CarUtils.Tests
{
    using MongoDBHelper = TorneFen.CarUtils.MongoDB.MongoDBHelper;

    /// <summary>
    /// Id starts as ObjectId.Empty; the BSON serializer maps a member named Id to _id by
    /// convention, so an insert fills it and the id-based helpers find by it.
    /// </summary>
    public class Car
    {
        public ObjectId Id { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public int Price { get; set; }
    }

    public class MongoDBHelperTests
    {
        private const string Connection = "mongodb://localhost";
        private readonly string _database = "cars" + Guid.NewGuid().ToString("N");

        private Car[] InsertCars()
        {
            var cars = new[]
            {
                new Car { Name = "朗逸", City = "bj", Price = 12 },
                new Car { Name = "轩逸", City = "sh", Price = 11 },
                new Car { Name = "卡罗拉", City = "bj", Price = 13 },
                new Car { Name = "宝来", City = "bj", Price = 10 }
            };
            MongoDBHelper.InsertOne(Connection, _database, "car", cars[0]);
            // InsertAll gives one result per document: 3 for the three remaining cars.
            Assert.Equal(3, MongoDBHelper.InsertAll(Connection, _database, "car", cars.Skip(1)).Count());
            return cars;
        }

        [Fact]
        public void InsertsAndReadsBackByIdAndQuery()
        {
            var cars = InsertCars();

            // The insert writes the generated id back onto the entity, which the id lookups below
            // rely on.
            Assert.NotEqual(ObjectId.Empty, cars[0].Id);
            Assert.Equal("朗逸", MongoDBHelper.GetOne<Car>(Connection, _database, "car", cars[0].Id.ToString()).Name);
            Assert.Equal("卡罗拉", MongoDBHelper.GetOne<Car>(Connection, _database, "car", Query.EQ("Price", 13)).Name);
            // A null query matches everything, so the first car inserted comes back.
            Assert.Equal("朗逸", MongoDBHelper.GetOne<Car>(Connection, _database, "car", (IMongoQuery)null).Name);
        }

        [Fact]
        public void SavesReplacesAndUpdatesOnlyTheMatches()
        {
            var cars = InsertCars();
            cars[1].Price = 9;
            // cars[1] already has an id, so it is replaced (UpdatedExisting); the new car has an
            // empty id, so it is inserted with Price 0 and City null.
            Assert.True(MongoDBHelper.UpdateOne(Connection, _database, "car", cars[1]).UpdatedExisting);
            Assert.False(MongoDBHelper.UpdateOne(Connection, _database, "car", new Car { Name = "速腾" }).UpdatedExisting);

            // $inc adds 100 to the three "bj" cars only: 12→112, 13→113, 10→110; the "sh" car
            // keeps 9 and the City-null car keeps 0.
            var result = MongoDBHelper.UpdateAll<Car>(Connection, _database, "car", Query.EQ("City", "bj"), new UpdateDocument("$inc", new BsonDocument("Price", 100)));

            Assert.Equal(3, result.DocumentsAffected);
            var prices = MongoDBHelper.GetAll<Car>(Connection, _database, "car").Select(car => car.Price);
            Assert.Equal(new[] { 112, 9, 113, 110, 0 }, prices);
        }

        [Fact]
        public void DeletesByIdByQueryAndAll()
        {
            var cars = InsertCars();

            // Deleting 朗逸 by id leaves two "bj" cars for DeleteAll by query, then only 轩逸, then
            // nothing.
            Assert.Equal(1, MongoDBHelper.Delete(Connection, _database, "car", cars[0].Id.ToString()).DocumentsAffected);
            Assert.Equal(2, MongoDBHelper.DeleteAll(Connection, _database, "car", Query.EQ("City", "bj")).DocumentsAffected);
            Assert.Equal("轩逸", MongoDBHelper.GetAll<Car>(Connection, _database, "car").Single().Name);
            Assert.Equal(1, MongoDBHelper.DeleteAll(Connection, _database, "car").DocumentsAffected);
            Assert.Empty(MongoDBHelper.GetAll<Car>(Connection, _database, "car"));
        }

        [Fact]
        public void ReadsCountedSortedPagedAndChosenFields()
        {
            InsertCars();
            var byPrice = new SortByDocument("Price", -1);

            Assert.Equal(new[] { "朗逸", "轩逸" }, MongoDBHelper.GetAll<Car>(Connection, _database, "car", 2).Select(car => car.Name));
            // Sorted by Price descending (13, 12, 11, 10), the first two are 卡罗拉 and 朗逸.
            Assert.Equal(new[] { "卡罗拉", "朗逸" }, MongoDBHelper.GetAll<Car>(Connection, _database, "car", 2, byPrice).Select(car => car.Name));
            // Page 2 of size 2 in that order holds the cars priced 11 and 10. Only Name is read,
            // so Price deserializes to 0.
            var page2 = MongoDBHelper.GetAll<Car>(Connection, _database, "car", null, new PagerInfo { Page = 2, PageSize = 2 }, byPrice, "Name");
            Assert.Equal(new[] { "轩逸", "宝来" }, page2.Select(car => car.Name));
            Assert.All(page2, car => Assert.Equal(0, car.Price));
        }

        [Fact]
        public void FieldCursorReadsOnlyTheAskedFields()
        {
            InsertCars();

            var cursor = MongoDBHelper.GetFields(Connection, _database, "car", Query.EQ("City", "bj"), new[] { "Name" }, new SortByDocument("Price", 1));
            // The cursor is read only at ToList, so this car, inserted after the cursor was made,
            // still appears; ascending prices 1, 10, 12, 13 give the order below.
            MongoDBHelper.InsertOne(Connection, _database, "car", new Car { Name = "高尔夫", City = "bj", Price = 1 });

            var documents = cursor.ToList();
            Assert.Equal(new[] { "高尔夫", "宝来", "朗逸", "卡罗拉" }, documents.Select(document => document["Name"].AsString));
            // _id comes back along with the fields asked for.
            Assert.All(documents, document => Assert.Equal(new[] { "_id", "Name" }, document.Names));
        }

        [Fact]
        public void CreatesAnIndexOnce()
        {
            MongoDBHelper.CreateIndex(Connection, _database, "car", "City", "Price");
            // The second call with the same keys must not record a second index, or Single below
            // fails.
            MongoDBHelper.CreateIndex(Connection, _database, "car", "City", "Price");

            var indexes = MongoDBHelper.GetAll<BsonDocument>(Connection, _database, "system.indexes", 0, Query.EQ("ns", _database + ".car"));
            Assert.Equal(new BsonDocument { { "City", 1 }, { "Price", 1 } }, indexes.Single()["key"]);
        }

        [Fact]
        public void EmptyConnectionDetailsAndMalformedIdsGiveNothing()
        {
            // An empty connection string, an empty database name or an id that is not an ObjectId
            // gives null instead of throwing.
            Assert.Null(MongoDBHelper.InsertOne("", _database, "car", new Car()));
            Assert.Null(MongoDBHelper.GetAll<Car>(Connection, "", "car"));
            Assert.Null(MongoDBHelper.Delete(Connection, _database, "car", "not-an-id"));
            Assert.Null(MongoDBHelper.GetOne<Car>(Connection, _database, "car", "not-an-id"));
        }

#pragma warning disable 618
        [Fact]
        public void ObsoleteHelperStoresAndReadsBack()
        {
            var car = new Car { Name = "捷达", City = "cc", Price = 8 };
            TorneFen.CarUtils.MongoDBHelper.InsertOne(Connection, _database, "car", car);
            TorneFen.CarUtils.MongoDBHelper.CreateIndex(Connection, _database, "car", "City");

            Assert.Equal("捷达", TorneFen.CarUtils.MongoDBHelper.GetOne<Car>(Connection, _database, "car", car.Id.ToString()).Name);
            Assert.Equal(8, TorneFen.CarUtils.MongoDBHelper.GetAll<Car>(Connection, _database, "car", 1, Query.EQ("City", "cc")).Single().Price);
            TorneFen.CarUtils.MongoDBHelper.InsertOne(Connection, _database, "car", new Car { Name = "桑塔纳", City = "cc", Price = 7 });
            var cursor = TorneFen.CarUtils.MongoDBHelper.GetFields(Connection, _database, "car", Query.EQ("City", "cc"), new[] { "Name" }, new SortByDocument("Price", 1));
            // Ascending by Price, 7 comes before 8.
            Assert.Equal(new[] { "桑塔纳", "捷达" }, cursor.Select(document => document["Name"].AsString));
            Assert.Equal(2, TorneFen.CarUtils.MongoDBHelper.DeleteAll(Connection, _database, "car").DocumentsAffected);
        }
#pragma warning restore 618
    }
}
