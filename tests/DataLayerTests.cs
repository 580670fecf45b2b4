/*
 * Tests of the data jobs through the program's own services, against the DynamoDB stand-in in
 * stubs/dynamodb: Load DB Fork, Load DB Node, a node written back after a drag or an edit, search
 * by key and delete. Each test uses its own keys, and only LoadDbNode stores nodes of fork 1, as
 * the tests share one stand-in.
 */
using System.Linq;
using RoboforkApp.Entities;
using RoboforkApp.Services;
using Xunit;

namespace RoboforkApp.Tests
{
    /// <summary>
    /// Each test draws its keys from its own block of hundreds (1xx, 2xx, 3xx, 4xx) so that items
    /// left behind by one test cannot match another test's search or filter.
    /// </summary>
    public class DataLayerTests
    {
        [Fact]
        public void LoadDbForkReadsTheStoredForkOne()
        {
            var service = new Fork2PCTableService();
            // Fork 1 is written before it is read, so the test does not rely on earlier contents;
            // ElementAt(0) throws if no fork 1 comes back.
            service.AddFork2PC(new Fork2PC { ForkID = 1, ForkPos_x = 127.9, ForkPos_y = 26.4, spd_veh = 3.5, GPS_data = "N26E127", flag_ready = 1 });

            // As DesignerCanvas.GetInfoFork reads it.
            var fork = service.GetAllFork2PCs().Where(x => x.ForkID == 1).ElementAt(0);

            // These exact double comparisons expect each value to read back unchanged from the
            // value written.
            Assert.Equal(127.9, fork.ForkPos_x);
            Assert.Equal(26.4, fork.ForkPos_y);
            Assert.Equal(3.5, fork.spd_veh);
            Assert.Equal("N26E127", fork.GPS_data);
            Assert.Equal(1, fork.flag_ready);
        }

        [Fact]
        public void LoadDbNodeReadsForkOneNodesInNodeIdOrder()
        {
            var service = new Robofork15DemoService();
            // The nodes are added out of order, with 102 on fork 2, so the read must both filter
            // and sort: the expected result is 101 then 103, and 102 is left out.
            service.AddRobofork15Demo(new Robofork15Demo { NodeID = 103, ForkNo = 1, NodePos_x = 300, NodePos_y = 100 });
            service.AddRobofork15Demo(new Robofork15Demo { NodeID = 101, ForkNo = 1, NodePos_x = 100, NodePos_y = 100, NodeVehSpd = 2 });
            service.AddRobofork15Demo(new Robofork15Demo { NodeID = 102, ForkNo = 2, NodePos_x = 200, NodePos_y = 100 });

            // As DesignerCanvas.GetInfoNode reads them.
            var nodes = service.GetAllRobofork15Demos().Where(x => x.ForkNo == 1).OrderBy(x => x.NodeID).ToList();

            Assert.Equal(new[] { 101, 103 }, nodes.Select(x => x.NodeID));
            // nodes[0] is node 101, the only node given a NodeVehSpd; the other nodes keep the
            // default.
            Assert.Equal(100, nodes[0].NodePos_x);
            Assert.Equal(2, nodes[0].NodeVehSpd);
        }

        [Fact]
        public void NodeMovedAndEditedIsWrittenBack()
        {
            var service = new Robofork15DemoService();
            service.AddRobofork15Demo(new Robofork15Demo { NodeID = 201, ForkNo = 3, NodePos_x = 100, NodePos_y = 50, NodeVehSpd = 1 });
            // Single throws unless exactly one item has key 201, so this line also checks that the
            // add stored one item.
            var node = service.SearchRobofork15Demos(201).Single();

            // ucNode shifts the position on a drag, UpdateNodeView sets speed, angle and height.
            node.NodePos_x = 112.5;
            node.NodePos_y = 40.25;
            node.NodeVehSpd = 4;
            node.NodeVehAng = 90;
            node.NodeLftHeight = 1.2;
            service.ModifyRobofork15Demo(node);

            // Searching again rather than reusing node checks that the changes reached the store.
            var stored = service.SearchRobofork15Demos(201).Single();
            Assert.Equal(112.5, stored.NodePos_x);
            Assert.Equal(40.25, stored.NodePos_y);
            Assert.Equal(4, stored.NodeVehSpd);
            Assert.Equal(90, stored.NodeVehAng);
            Assert.Equal(1.2, stored.NodeLftHeight);
            // ForkNo was not changed, so it must come back as 3 after the write.
            Assert.Equal(3, stored.ForkNo);
        }

        [Fact]
        public void SearchByKeyFindsOnlyThatItem()
        {
            var forks = new Fork2PCTableService();
            forks.AddFork2PC(new Fork2PC { ForkID = 301, spd_veh = 1 });
            forks.AddFork2PC(new Fork2PC { ForkID = 302, spd_veh = 2 });
            var nodes = new Robofork15DemoService();
            nodes.AddRobofork15Demo(new Robofork15Demo { NodeID = 301, ForkNo = 7 });
            nodes.AddRobofork15Demo(new Robofork15Demo { NodeID = 302, ForkNo = 7 });

            // Forks and nodes share keys 301 and 302 but live in separate tables, so each search
            // returns only its own item.
            Assert.Equal(2, forks.SearchFork2PCs(302).Single().spd_veh);
            Assert.Equal(302, nodes.SearchRobofork15Demos(302).Single().NodeID);
            // Key 399 was never stored, so the search must return an empty sequence rather than
            // throw.
            Assert.Empty(forks.SearchFork2PCs(399));
        }

        [Fact]
        public void DeleteRemovesTheItem()
        {
            var forks = new Fork2PCTableService();
            var fork = new Fork2PC { ForkID = 401 };
            forks.AddFork2PC(fork);
            var nodes = new Robofork15DemoService();
            var node = new Robofork15Demo { NodeID = 401, ForkNo = 3 };
            nodes.AddRobofork15Demo(node);

            forks.DeleteFork2PC(fork);
            nodes.DeleteRobofork15Demo(node);

            // Key 401 is used in both tables, so each search checks that its own delete took
            // effect.
            Assert.Empty(forks.SearchFork2PCs(401));
            Assert.Empty(nodes.SearchRobofork15Demos(401));
        }
    }
}
