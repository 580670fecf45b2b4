/*
 * Passes Robofork15Demo records straight to a DynamoService for store, update, read-all, key query
 * and delete.
 */
using Amazon.DynamoDBv2.DocumentModel;
using RoboforkApp.AWS.DynamoDb;
using RoboforkApp.Entities;
using System.Collections.Generic;

namespace RoboforkApp.Services
{
    public class Robofork15DemoService
    {
        private readonly DynamoService _dynamoService;
        /// <summary>
        /// Each instance creates its own DynamoService in the constructor.
        /// </summary>
        public Robofork15DemoService()
        {
            _dynamoService = new DynamoService();
        }

        public void AddRobofork15Demo(Robofork15Demo robofork15Demo)
        {
            _dynamoService.Store(robofork15Demo);
        }

        public void ModifyRobofork15Demo(Robofork15Demo robofork15Demo)
        {
            _dynamoService.UpdateItem(robofork15Demo);
        }

        public IEnumerable<Robofork15Demo> GetAllRobofork15Demos()
        {
            return _dynamoService.GetAll<Robofork15Demo>();
        }

        public IEnumerable<Robofork15Demo> SearchRobofork15Demos(int forkId)
        {
            // The value is passed as the hash key, and for this table that is NodeID, so a call
            // such as 3 finds the node whose NodeID is 3, whatever its ForkNo. Results are fetched
            // lazily as the caller enumerates.
            var robofork15Demos = _dynamoService.DbContext.Query<Robofork15Demo>(forkId, QueryOperator.Equal);
            return robofork15Demos;
        }

        public void DeleteRobofork15Demo(Robofork15Demo robofork15Demo)
        {
            _dynamoService.DeleteItem(robofork15Demo);
        }
    }
}
