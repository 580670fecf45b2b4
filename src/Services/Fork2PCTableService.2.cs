/*
 * Passes Fork2PC records straight to a DynamoService for store, update, read-all, key query and
 * delete. Each service object creates its own DynamoService.
 */
using Amazon.DynamoDBv2.DocumentModel;
using RoboforkApp.AWS.DynamoDb;
using RoboforkApp.Entities;
using System.Collections.Generic;

namespace RoboforkApp.Services
{
    public class Fork2PCTableService
    {
        private readonly DynamoService _dynamoService;

        public Fork2PCTableService()
        {
            _dynamoService = new DynamoService();
        }

        public void AddFork2PC(Fork2PC fork2PC)
        {
            _dynamoService.Store(fork2PC);
        }

        public void ModifyFork2PC(Fork2PC fork2PC)
        {
            _dynamoService.UpdateItem(fork2PC);
        }

        public IEnumerable<Fork2PC> GetAllFork2PCs()
        {
            return _dynamoService.GetAll<Fork2PC>();
        }

        public IEnumerable<Fork2PC> SearchFork2PCs(int forkId)
        {
            // ForkID is the table's hash key. The SDK returns query results lazily, so requests
            // run as the caller enumerates them.
            var fork2PCs = _dynamoService.DbContext.Query<Fork2PC>(forkId, QueryOperator.Equal);
            return fork2PCs;
        }

        public void DeleteFork2PC(Fork2PC fork2PC)
        {
            _dynamoService.DeleteItem(fork2PC);
        }
    }
}
