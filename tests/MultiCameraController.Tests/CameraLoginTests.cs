/*
 * Runs the login dialog view model against a camera server and a store built as at startup. The
 * constructor starts the server, creates the store under a fresh SynchronizationContext, restores
 * an empty profile with the All group and opens the dialog. Each test sets a password, executes
 * LoginCommand and waits for either the dialog result or an error message. Dispose closes the
 * dialog before the server.
 */
using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using MultiCameraController.ViewModels;
using Prism.Services.Dialogs;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// カメラログインダイアログ: 既存の接続処理でカメラ(スタンドイン)にログインする
    /// </summary>
    public class CameraLoginTests : IDisposable
    {
        private readonly CameraServer _server;

        private readonly IStore<State> _store;

        private readonly CameraLoginViewModel _login;

        private IDialogResult? _result;

        public CameraLoginTests()
        {
            // Set before the store is built, so the middleware posts results to the thread pool.
            // Unlike in AddOnTests, the previous context is not restored.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            _server = new CameraServer(new CameraServerOptions { MacAddress = "00:1E:8F:00:09:01", User = "admin", Password = "admin" });
            _server.Start();
            _store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();
            // 起動時にユーザープロフィールから復元される「全て」グループ
            _store.Dispatch(new UserProfileRestoredAction
            {
                CameraList = new List<Camera>(),
                GroupList = new List<Group> { new Group { GroupId = Group.AllGroupId, IsSelected = true, GroupCameraList = new List<GroupCamera>() } },
            });
            _login = new CameraLoginViewModel(_store) { IPAddress = "127.0.0.1", Port = (uint)_server.Port, UserName = "admin" };
            _login.RequestClose += result => _result = result;
            _login.OnDialogOpened(new DialogParameters { { "NeedLutFile", true } });
        }

        public void Dispose()
        {
            _login.OnDialogClosed();
            _server.Dispose();
        }

        [Fact]
        public void LoginRegistersTheCameraAndClosesTheDialog()
        {
            _login.Password = "admin";

            _login.LoginCommand.Execute();

            // WaitUntil blocks this thread with Thread.Sleep. Results still arrive because they
            // are posted to the thread pool, not to this thread.
            WaitUntil(() => _result != null);
            Assert.Equal(ButtonResult.OK, _result!.Result);
            Assert.Contains(_store.GetState().ApplicationState.CameraList.Entity, c => c.HostName == "127.0.0.1" && c.UserName == "admin");
        }

        [Fact]
        public void WrongPasswordShowsTheReasonAndKeepsTheDialogOpen()
        {
            _login.Password = "wrong";

            _login.LoginCommand.Execute();

            // Any non-empty ErrorMessage means the failure has come back. The text must be the
            // authentication failure resource, the dialog must still be open and no camera may be
            // registered.
            WaitUntil(() => _login.ErrorMessage != string.Empty);
            Assert.Equal(Resources.err_userAuthFailed, _login.ErrorMessage);
            Assert.Null(_result);
            Assert.Empty(_store.GetState().ApplicationState.CameraList.Entity);
        }

        /// <summary>
        /// 5-second deadline with 20 ms sleeps, then one final assert.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }
    }
}
