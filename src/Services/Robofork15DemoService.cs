/*
 * Gives Robofork15Demo records add, update, list, query and delete operations over DynamoService.
 * These are the node records that ucNode writes back after a drag. Each instance creates its own
 * DynamoService, so building a service per drag also builds a new DynamoService each time.
 */
using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2.DocumentModel;
using RoboforkApp.AWS.DynamoDb;
using RoboforkApp.Entities;

namespace RoboforkApp.Services
{
    
    public class Robofork15DemoService
    {
        private readonly DynamoService _dynamoService;

        public Robofork15DemoService()
        {
            _dynamoService = new DynamoService();
        }
        public void AddRobofork15Demo(Robofork15Demo robofork15Demo)
        {
            _dynamoService.Store<Robofork15Demo>(robofork15Demo);
        }

        public void ModifyRobofork15Demo(Robofork15Demo robofork15Demo)
        {
            // ucNode calls this when a drag ends on database-loaded data, passing the node's
            // record with its updated position.
            _dynamoService.UpdateItem(robofork15Demo);
        }

        public IEnumerable<Robofork15Demo> GetAllRobofork15Demos()
        {
            return _dynamoService.GetAll<Robofork15Demo>();
        }

        public IEnumerable<Robofork15Demo> SearchRobofork15Demos(Int32 forkId)
        {
            // Runs a query with forkId as the hash key value and QueryOperator.Equal, rather than
            // scanning the whole table.
            return _dynamoService.DbContext.Query<Robofork15Demo>(forkId, QueryOperator.Equal);
        }

        public void DeleteRobofork15Demo(Robofork15Demo robofork15Demo)
        {
            _dynamoService.DeleteItem(robofork15Demo);
        }
    }
}
