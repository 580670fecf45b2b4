/*
 * Data access over the AWS SDK's DynamoDBContext for the entity classes, which name their tables
 * through DynamoDBTable attributes. The client's endpoint and region come from the appSettings
 * DynamoDBServiceURL and AWSRegion in App.config; credentials come from the SDK's usual sources,
 * the first of which is App.config's AWSAccessKey and AWSSecretKey.
 */
using System.Collections.Generic;
using System.Configuration;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;

namespace RoboforkApp.AWS.DynamoDb
{
    public class DynamoService
    {
        /// <summary>
        /// The context the services query through; DbContext.Query serves hash-key-only tables.
        /// </summary>
        public readonly DynamoDbContext DbContext;

        public DynamoService()
        {
            var config = new AmazonDynamoDBConfig
            {
                ServiceURL = ConfigurationManager.AppSettings["DynamoDBServiceURL"],
                AuthenticationRegion = ConfigurationManager.AppSettings["AWSRegion"]
            };
            DbContext = new DynamoDbContext(new AmazonDynamoDBClient(config));
        }

        /// <summary>
        /// Writes the item, replacing a stored item with the same key.
        /// </summary>
        public void Store<T>(T item)
        {
            DbContext.Save(item);
        }

        /// <summary>
        /// Writes the item's attributes over the stored item with the same key.
        /// </summary>
        public void UpdateItem<T>(T item)
        {
            DbContext.Save(item);
        }

        /// <summary>
        /// Scans the whole table of T.
        /// </summary>
        public IEnumerable<T> GetAll<T>()
        {
            return DbContext.Scan<T>();
        }

        public void DeleteItem<T>(T item)
        {
            DbContext.Delete(item);
        }
    }

    /// <summary>
    /// A DynamoDBContext whose Query also serves tables that have only a hash key, which the SDK's
    /// own Query refuses.
    /// </summary>
    public class DynamoDbContext : DynamoDBContext
    {
        public DynamoDbContext(IAmazonDynamoDB client) : base(client)
        {
        }

        /// <summary>
        /// Returns the items with the given hash key. The operator and values apply to a range
        /// key; without values, the table is taken to have only a hash key, so the item with
        /// that key, if any, is the whole result.
        /// </summary>
        public new IEnumerable<T> Query<T>(object hashKeyValue, QueryOperator op, params object[] values)
        {
            if (values.Length > 0)
            {
                return base.Query<T>(hashKeyValue, op, values);
            }
            T item = Load<T>(hashKeyValue);
            return item == null ? new T[0] : new[] { item };
        }
    }
}
