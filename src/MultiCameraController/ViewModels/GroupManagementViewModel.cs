/*
 * Holds the store and event aggregator and subscribes to the camera management dialog event, whose
 * only handling here is to end that subscription.
 */
using Prism.Events;
using Prism.Mvvm;
using Redux;

using MultiCameraController.Actions;
using MultiCameraController.Models.States;

namespace MultiCameraController.ViewModels
{
    public class GroupManagementViewModel : BindableBase
    {
        private readonly IStore<State> _store;
        private readonly IEventAggregator _eventAggregator;
        private readonly SubscriptionToken _token;

        public GroupManagementViewModel(IStore<State> store, IEventAggregator eventAggregator)
        {
            _store = store;
            _eventAggregator = eventAggregator;
            _token = _eventAggregator.GetEvent<PubSubEvent<CameraManagementDialogEvent>>().Subscribe(OnDialogClosed);      
        }

        private void OnDialogClosed(CameraManagementDialogEvent e)
        {
            // Unsubscribing with the token kept from the constructor means the first dialog event
            // is the last one this instance receives.
            _eventAggregator.GetEvent<PubSubEvent<CameraManagementDialogEvent>>().Unsubscribe(_token);
        }
    }

}
