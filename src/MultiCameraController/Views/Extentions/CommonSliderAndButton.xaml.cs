/*
 * Code-behind for a slider with plus and minus buttons, exposing value, range, display strings and
 * four commands as dependency properties for a host to bind. The buttons step CurrentValue by
 * TicksValue and run ValueChangedCommand. Releasing the mouse on the slider's thumb or track runs
 * ValueChangedCommand once. Every actual value change runs ValueChangingCommand, so that command
 * fires repeatedly during a drag. Two proxy commands connect the thumb's drag start and end to
 * DragStartedCommand and DragCompletedCommand.
 */
using Prism.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MultiCameraController.Views.Extentions
{
    /// <summary>
    /// CommonSliderAndButton.xaml の相互作用ロジック
    /// </summary>
    public partial class CommonSliderAndButton : UserControl
    {
        #region DependencyProperty
        /// <summary>
        /// Defaults to false and is not read anywhere in this class.
        /// </summary>
        public static readonly DependencyProperty CanCurrentValueChangeProperty
        = DependencyProperty.Register(nameof(CanCurrentValueChange), typeof(bool), typeof(CommonSliderAndButton), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty ItemNameProperty
        = DependencyProperty.Register(nameof(ItemName), typeof(string), typeof(CommonSliderAndButton), new FrameworkPropertyMetadata());
        public static readonly DependencyProperty ItemNameVisibilityProperty
        = DependencyProperty.Register(nameof(ItemNameVisibility), typeof(Visibility), typeof(CommonSliderAndButton), new FrameworkPropertyMetadata());
        /// <summary>
        /// The value, maximum and minimum bind two-way by default, so a host binding writes changes
        /// back without setting Mode. All three default to 0.0. Until they are set, MaxValue &gt;
        /// CurrentValue and MinValue &lt; CurrentValue are both false, so neither button does
        /// anything.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty
            = DependencyProperty.Register(nameof(CurrentValue), typeof(double), typeof(CommonSliderAndButton), new FrameworkPropertyMetadata((0.0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MaxValueProperty
            = DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(CommonSliderAndButton), new FrameworkPropertyMetadata((0.0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MinValueProperty
            = DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(CommonSliderAndButton), new FrameworkPropertyMetadata((0.0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// The display strings default to null and also bind two-way by default. The code here only
        /// stores them.
        /// </summary>
        public static readonly DependencyProperty CurrentDisplayValueProperty
            = DependencyProperty.Register(nameof(CurrentDisplayValue), typeof(string), typeof(CommonSliderAndButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MaxDisplayValueProperty
            = DependencyProperty.Register(nameof(MaxDisplayValue), typeof(string), typeof(CommonSliderAndButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MinDisplayValueProperty
            = DependencyProperty.Register(nameof(MinDisplayValue), typeof(string), typeof(CommonSliderAndButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// No metadata is given, so TicksValue defaults to 0.0 and the buttons step by nothing
        /// until it is set.
        /// </summary>
        public static readonly DependencyProperty TicksValueProperty
            = DependencyProperty.Register(nameof(TicksValue), typeof(double), typeof(CommonSliderAndButton));
        /// <summary>
        /// The commands are the non-generic Prism DelegateCommand, so they run through Execute()
        /// with no argument. Each one is null until the host binds it.
        /// </summary>
        public static readonly DependencyProperty ValueChangedCommandProperty
            = DependencyProperty.Register(nameof(ValueChangedCommand), typeof(DelegateCommand), typeof(CommonSliderAndButton));
        public static readonly DependencyProperty ValueChangingCommandProperty
            = DependencyProperty.Register(nameof(ValueChangingCommand), typeof(DelegateCommand), typeof(CommonSliderAndButton));
        public static readonly DependencyProperty DragStartedCommandProperty
            = DependencyProperty.Register(nameof(DragStartedCommand), typeof(DelegateCommand), typeof(CommonSliderAndButton));
        public static readonly DependencyProperty DragCompletedCommandProperty
            = DependencyProperty.Register(nameof(DragCompletedCommand), typeof(DelegateCommand), typeof(CommonSliderAndButton));
        #endregion

        #region Property
        public bool CanCurrentValueChange
        {
            get { return (bool)GetValue(CanCurrentValueChangeProperty); }
            set { SetValue(CanCurrentValueChangeProperty, value); }
        }
        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }
        public Visibility ItemNameVisibility
        {
            get { return (Visibility)GetValue(ItemNameVisibilityProperty); }
            set { SetValue(ItemNameVisibilityProperty, value); }
        }
        public double CurrentValue
        {
            get { return (double)GetValue(CurrentValueProperty); }
            set { SetValue(CurrentValueProperty, value); }
        }
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        public string CurrentDisplayValue
        {
            get { return (string)GetValue(CurrentDisplayValueProperty); }
            set { SetValue(CurrentDisplayValueProperty, value); }
        }
        public string MaxDisplayValue
        {
            get { return (string)GetValue(MaxDisplayValueProperty); }
            set { SetValue(MaxDisplayValueProperty, value); }
        }
        public string MinDisplayValue
        {
            get { return (string)GetValue(MinDisplayValueProperty); }
            set { SetValue(MinDisplayValueProperty, value); }
        }
        public double TicksValue
        {
            get { return (double)GetValue(TicksValueProperty); }
            set { SetValue(TicksValueProperty, value); }
        }
        public DelegateCommand ValueChangedCommand
        {
            get { return (DelegateCommand)GetValue(ValueChangedCommandProperty); }
            set { SetValue(ValueChangedCommandProperty, value); }
        }
        public DelegateCommand ValueChangingCommand
        {
            get { return (DelegateCommand)GetValue(ValueChangingCommandProperty); }
            set { SetValue(ValueChangingCommandProperty, value); }
        }
        public DelegateCommand DragStartedCommand
        {
            get { return (DelegateCommand)GetValue(DragStartedCommandProperty); }
            set { SetValue(DragStartedCommandProperty, value); }
        }
        public DelegateCommand DragCompletedCommand
        {
            get { return (DelegateCommand)GetValue(DragCompletedCommandProperty); }
            set { SetValue(DragCompletedCommandProperty, value); }
        }
        #endregion

        #region ICommand
        /// <summary>スライダーのドラッグが開始された時（Thumbへの接続用）の ICommand</summary>
        private DelegateCommand<object> _onThumbDragStartedCommand;
        /// <summary>スライダーのドラッグが開始された時（Thumbへの接続用）の ICommand</summary>
        public DelegateCommand<object> OnThumbDragStartedCommand =>
            _onThumbDragStartedCommand ?? (_onThumbDragStartedCommand = new DelegateCommand<object>(_ =>
            {
                // The proxy is created on first access and then cached. It ignores the thumb's
                // parameter and does nothing while DragStartedCommand is null.
                DragStartedCommand?.Execute();
            }));
        /// <summary>スライダーのドラッグが終了した時（Thumbへの接続用）の ICommand</summary>
        private DelegateCommand<object> _onThumbDragCompletedCommand;
        /// <summary>スライダーのドラッグが終了した時（Thumbへの接続用）の ICommand</summary>
        public DelegateCommand<object> OnThumbDragCompletedCommand =>
            _onThumbDragCompletedCommand ?? (_onThumbDragCompletedCommand = new DelegateCommand<object>(_ =>
            {
                // This mirrors the drag-start proxy and forwards to DragCompletedCommand, which is
                // skipped when null.
                DragCompletedCommand?.Execute();
            }));
        #endregion

        public CommonSliderAndButton()
        {
            InitializeComponent();
            // Passing true makes the handler run even for events already marked handled. Slider
            // parts such as the Thumb handle mouse-button events themselves, so a plain handler
            // would miss the release.
            AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(Slider_MouseLeftButtonUp), true);
            // This is registered on the control itself and catches ValueChanged bubbling up from
            // any Slider in its content, again including events already handled.
            AddHandler(Slider.ValueChangedEvent, new RoutedPropertyChangedEventHandler<double>(Slider_ValueChanging), true);
        }

        /// <summary>
        /// プラスボタンのクリックイベント動作
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">イベント引数</param>
        private void PlusButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The guard checks before stepping, so the result can pass MaxValue by up to one step.
            // With MaxValue 10, CurrentValue 9.5 and TicksValue 1, CurrentValue becomes 10.5.
            if (MaxValue > CurrentValue)
            {
                CurrentValue = CurrentValue + TicksValue;
                // Unlike the mouse-up handler, this runs the command without checking CanExecute.
                ValueChangedCommand?.Execute();
            }
        }

        /// <summary>
        /// マイナスボタンのクリックイベント動作
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">イベント引数</param>
        private void MinusButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (MinValue < CurrentValue)
            {
                // This mirrors the plus button and can fall below MinValue by up to one step.
                CurrentValue = CurrentValue - TicksValue;
                ValueChangedCommand?.Execute();
            }
        }

        /// <summary>
        /// 左クリック終了イベント動作
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">イベント引数</param>
        private void Slider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a release whose original source is the Thumb, at the end of a drag, or a
            // RepeatButton, a click on the track, counts as a committed change. Releases elsewhere
            // in the control are ignored.
            if (e.OriginalSource is System.Windows.Controls.Primitives.Thumb || e.OriginalSource is System.Windows.Controls.Primitives.RepeatButton)
            {
                if (ValueChangedCommand != null && ValueChangedCommand.CanExecute())
                {
                    ValueChangedCommand.Execute();
                }
            }
        }

        /// <summary>
        /// 値の変更イベント動作
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">イベント引数</param>
        private void Slider_ValueChanging(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Events whose new value equals the old value are filtered out, and CanExecute is
            // consulted first.
            if (e.NewValue != e.OldValue && ValueChangingCommand != null && ValueChangingCommand.CanExecute())
            {
                ValueChangingCommand.Execute();
            }
        }
    }
}
