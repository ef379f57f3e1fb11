/*
 * Edits the function-key assignments held in the store by copying them into observable wrappers
 * and dispatching a KeyAssignmentChangedAction for each accepted edit. A key-and-modifier pair
 * shared by two entries marks them as errors and blocks dispatch. The list is rebuilt when a
 * config import finishes, and the store and event subscriptions both end when the control setting
 * window event arrives.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;

using Prism.Events;
using Prism.Mvvm;

using Redux;

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;

namespace MultiCameraController.ViewModels
{
    public class KeyAssignmentViewModel : BindableBase
    {
        private readonly IStore<State> _store;
        private readonly IEventAggregator _eventAggregator;
        private readonly SubscriptionToken _token;
        private readonly IDisposable _unsubscriber;

        private ObservableCollection<ObservableFunctionKeyAssignment> _assignments;

        public KeyAssignmentViewModel(IStore<State> store, IEventAggregator eventAggregator)
        {
            _store = store;

            // The anonymous-type projection compares ApplicationState by value equality, so
            // StateChanged runs only when that member differs from the previous notification.
            _unsubscriber = _store
                .DistinctUntilChanged(state => new { state.ApplicationState })
                .Subscribe(_ => StateChanged());

            Initialize();

            _eventAggregator = eventAggregator;
            _token = _eventAggregator.GetEvent<PubSubEvent<ControlSettingWindowEvent>>().Subscribe(OnDialogClosed);
        }

        public ObservableCollection<ObservableFunctionKeyAssignment> Assignments
        {
            get => _assignments;
            set { SetProperty(ref _assignments, value); }
        }

        private void OnDialogClosed(ControlSettingWindowEvent e)
        {
            _eventAggregator.GetEvent<PubSubEvent<ControlSettingWindowEvent>>().Unsubscribe(_token);
            // Disposing ends the store subscription, so a later import no longer rebuilds the
            // list.
            _unsubscriber.Dispose();
        }

        void Initialize()
        {
            // Each wrapper gets its change and focus-loss handlers in ToObservableAssignment, and
            // setting the property raises change notification for bindings.
            Assignments = new ObservableCollection<ObservableFunctionKeyAssignment>(_store.GetState().ApplicationState.FunctionKeyAssignmentList.Entity.Select(ToObservableAssignment));
        }

        private void ChangeState(ObservableFunctionKeyAssignment a)
        {
            _store.Dispatch(new KeyAssignmentChangedAction() { Assignment = new FunctionKeyAssignment(a.Function, a.Key, a.ModifierKeys) });
        }

        private ObservableFunctionKeyAssignment ToObservableAssignment(FunctionKeyAssignment raw)
        {
            var observable = new ObservableFunctionKeyAssignment(raw.Function, raw.Key, raw.ModifierKeys);

            observable.PropertyChanged += AssignmentChanged;
            observable.FocusLost += ClearKey;

            return observable;
        }

        private void AssignmentChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is ObservableFunctionKeyAssignment openModel)
            {
                if (e.PropertyName == nameof(openModel.GestureString))
                {
                    foreach (var a in _assignments)
                    {
                        // Entries are told apart by Function, so this is every entry except a
                        // itself.
                        var otherAssignments = _assignments.Where(ta => a.Function != ta.Function);

                        // A zero key never counts as a clash. For example, if F1 holds Ctrl+A and
                        // F2 is set to Ctrl+A, both get IsError and F2 is not dispatched.
                        a.IsError = otherAssignments.Any(ta =>
                            a.Key == ta.Key &&
                            a.ModifierKeys == ta.ModifierKeys &&
                            (uint)ta.Key != 0);

                        if (a.Function == openModel.Function && !a.IsError)
                        {
                            ChangeState(a);
                        }

                        // The guidance names the function that clashes with the edited entry; with
                        // several clashes, the last one in the list wins.
                        if (a.Function != openModel.Function && a.IsError)
                        {
                            openModel.Guidance = string.Format(Resources.err_keyIsAssigned, a.FunctionText);
                        }
                    }
                }
                else if(e.PropertyName == nameof(openModel.Key))
                {
                    // ClearKey settles earlier clashes before the edited entry's error flag is
                    // reset and it is dispatched.
                    ClearKey();
                    openModel.IsError = false;

                    foreach (var a in _assignments)
                    {
                        if (a.Function == openModel.Function && !a.IsError)
                        {
                            ChangeState(a);
                        }
                    }
                }
            }
        }

        private void ClearKey()
        {
            foreach (var a in _assignments)
            {
                // Only clashing entries that report no change lose their key, so the entry just
                // edited keeps it.
                if (a.IsError && !a.IsChanged)
                {
                    a.Key = 0;
                    a.IsError = false;
                }
            }

            foreach (var a in _assignments)
            {
                if (a.IsChanged)
                {
                    ChangeState(a);
                    a.PreviousKey = a.Key;
                }
            }
        }

        private void StateChanged()
        {
            // Only a finished import rebuilds the list; other ApplicationState changes leave the
            // wrappers as they are.
            if (_store.GetState().ApplicationState.ImportConfig.IsChanged &&
                _store.GetState().ApplicationState.ImportConfig.Entity.Status == ImportStatus.Done)
            {
                Initialize();
            }
        }
    }
    
}
