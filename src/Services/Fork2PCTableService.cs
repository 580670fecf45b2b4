/*
 * Gives Fork2PC records add, update, list, query and delete operations over DynamoService. Each
 * instance creates its own DynamoService, and every method passes straight through to it, with no
 * caching or checks in between.
 */
using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2.DocumentModel;
using RoboforkApp.AWS.DynamoDb;
using RoboforkApp.Entities;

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
            _dynamoService.Store<Fork2PC>(fork2PC);
        }

        public void ModifyFork2PC(Fork2PC fork2PC)
        {
            _dynamoService.UpdateItem(fork2PC);
        }

        public IEnumerable<Fork2PC> GetAllFork2PCs()
        {
            return _dynamoService.GetAll<Fork2PC>();
        }

        public IEnumerable<Fork2PC> SearchFork2PCs(Int32 forkId)
        {
            // Runs a query with forkId as the hash key value and QueryOperator.Equal, rather than
            // scanning the whole table.
            return _dynamoService.DbContext.Query<Fork2PC>(forkId, QueryOperator.Equal);
        }

        public void DeleteFork2PC(Fork2PC fork2PC)
        {
            _dynamoService.DeleteItem(fork2PC);
        }
    }
}
