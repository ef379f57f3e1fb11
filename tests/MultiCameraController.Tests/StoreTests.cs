/*
 * Tests the store from StoreFactory directly, without dispatching MainWindowLoadedAction. A layout
 * change must land in ApplicationState and be marked changed, and must leave every other sub-state
 * as the same object. Selecting cameras for monitoring must give each of them its own tile order
 * in the selected group.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using Xunit;

namespace MultiCameraController.Tests
{
    public class StoreTests
    {
        [Fact]
        public void LayoutChangedActionReachesApplicationStateThroughTheStore()
        {
            var store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();

            store.Dispatch(new LayoutChangedAction { DisplayType = ImageDisplayType.D3x3 });

            var displayType = store.GetState().ApplicationState.DisplayType;
            Assert.Equal(ImageDisplayType.D3x3, displayType.Entity);
            // IsChanged marks that this dispatch changed the value, and not only that the value
            // equals D3x3.
            Assert.True(displayType.IsChanged);
        }

        [Fact]
        public void RootReducerRoutesAnActionOnlyToTheSubStatesItsListsName()
        {
            var store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();
            // Assert.Same compares references, so a sub-state the reducer did not touch must be
            // the same object before and after.
            var before = store.GetState();

            store.Dispatch(new LayoutChangedAction { DisplayType = ImageDisplayType.D1x1 });

            var after = store.GetState();
            Assert.NotSame(before.ApplicationState, after.ApplicationState);
            Assert.Same(before.VideoState, after.VideoState);
            Assert.Same(before.InformationState, after.InformationState);
            Assert.Same(before.MetaDataState, after.MetaDataState);
            Assert.Same(before.AutoTrackConfigState, after.AutoTrackConfigState);
            Assert.Same(before.AutoTrackInfoState, after.AutoTrackInfoState);
            Assert.Same(before.AutoLoopConfigState, after.AutoLoopConfigState);
            Assert.Same(before.AutoLoopInfoState, after.AutoLoopInfoState);
        }

        [Fact]
        public void CamerasShownTogetherEachGetTheirOwnTile()
        {
            var store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();
            // Both addresses start in the selected all-cameras group with Order -1, so neither has
            // a tile before the selection.
            var macAddresses = new List<string> { "00:1E:8F:00:30:01", "00:1E:8F:00:30:02" };
            store.Dispatch(new UserProfileRestoredAction
            {
                CameraList = new List<Camera>(),
                GroupList = new List<Group>
                {
                    new Group { GroupId = Group.AllGroupId, IsSelected = true, GroupCameraList = macAddresses.Select(mac => new GroupCamera { MacAddress = mac, Order = -1 }).ToList() },
                },
            });

            store.Dispatch(new SelectionMonitoredListChangedAction { SelectedMacAddresses = macAddresses });

            // Orders are given in the order of the selected addresses: the first gets 0 and the
            // second gets 1.
            Assert.Equal(new[] { 0, 1 }, store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Select(c => c.Order));
        }
    }
}
