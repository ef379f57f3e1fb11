/*
 * Prism dialog view model that shows the application's version. The constructor builds the version
 * text once from a resource prefix and the executing assembly's version. The OK command closes the
 * dialog by raising RequestClose with an OK result, and closing is always allowed.
 */
namespace MultiCameraController.ViewModels;

using System;
using System.Reflection;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Services.Dialogs;
using Properties;

public class VersionDialogViewModel : BindableBase, IDialogAware
{
    public VersionDialogViewModel()
    {
        // If the assembly version is null, only the resource prefix is shown.
        ApplicationVersion = $"{Resources.version}{Assembly.GetExecutingAssembly().GetName().Version?.ToString()}";
    }

    public event Action<IDialogResult>? RequestClose;

    public string? Title
    {
        get
        {
            return Resources.aboutApplication;
        }
    }

    private string? _applicationVersion;

    public string? ApplicationVersion
    {
        get
        {
            return _applicationVersion;
        }
        set
        {
            SetProperty(ref _applicationVersion, value);
        }
    }

    private DelegateCommand? _onOKClicked;

    /// <summary>
    ///     OKボタンが押下された際に発火するイベント
    /// </summary>
    public DelegateCommand OnOKClicked
    {
        get
        {
            // Calls CloseDialog with its default argument, so the result is always OK.
            return _onOKClicked ?? (_onOKClicked = new DelegateCommand(() => CloseDialog()));
        }
    }

    public bool CanCloseDialog()
    {
        // Always true, so the dialog service may close the dialog at any time.
        return true;
    }

    public void OnDialogClosed()
    {
    }
    public void OnDialogOpened(IDialogParameters parameters)
    {
    }

    /// <summary>
    ///     ダイアログを閉じる
    /// </summary>
    /// <param name="isOK">OKボタン押下の閉じるならtrue</param>
    private void CloseDialog(bool isOK = true)
    {
        // With no subscriber, RequestClose is null and the call does nothing.
        RequestClose?.Invoke(new DialogResult(isOK ? ButtonResult.OK : ButtonResult.None));
    }
}
