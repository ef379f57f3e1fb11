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
            var store = new StoreFactory(CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();

            store.Dispatch(new LayoutChangedAction { DisplayType = ImageDisplayType.D3x3 });

            var displayType = store.GetState().ApplicationState.DisplayType;
            Assert.Equal(ImageDisplayType.D3x3, displayType.Entity);
            Assert.True(displayType.IsChanged);
        }

        [Fact]
        public void RootReducerRoutesAnActionOnlyToTheSubStatesItsListsName()
        {
            var store = new StoreFactory(CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();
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
    }
}
