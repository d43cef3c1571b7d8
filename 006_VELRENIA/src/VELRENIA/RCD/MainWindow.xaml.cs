using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace VELRENIA.RCD;

/// <summary>
///     MainWindow.xaml에 대한 상호 작용 논리
/// </summary>
public partial class MainWindow
{
    #region Constants

    /// <summary>
    /// 시리얼 번호의 길이 (14자리)
    /// </summary>
    private const int LengthOfSerialNumber = 14;

    #endregion

    #region Consturctors

    /// <summary>
    ///     기본 생성자
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
        // Closing asks the view model to close, which saves its settings.
        Closing += (s, e) => (DataContext as global::RCD.ViewModel.ClosedViewModel)?.CloseCommand.Execute(null);
    }

    #endregion

    #region Fields

    /// <summary>
    /// DP 시리얼 번호 입력 텍스트박스
    /// </summary>
    private TextBox? _dpTextBox;

    /// <summary>
    /// 미터 시리얼 번호 입력 텍스트박스
    /// </summary>
    private TextBox? _meterTextBox;

    /// <summary>
    /// 쓰기 버튼
    /// </summary>
    private Button? _writeButton;

    #endregion

    #region Event Handlers

    /// <summary>
    ///     메인 창 로드 시 호출되는 이벤트 핸들러
    /// </summary>
    /// <param name="sender">이벤트 발생 객체</param>
    /// <param name="e">라우팅된 이벤트 인자</param>
    private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
    {
        // Focus setup runs before the parent check, so it happens even when the parent is not a
        // Window.
        SetupFocusMachine();

        if (Parent is not Window window)
        {
            return;
        }

        window.ShowInTaskbar = true;
        window.Icon = new BitmapImage(new Uri("pack://application:,,,/VELRENIA.RCD;component/Images/internet_connections_2.ico"));
    }

    /// <summary>
    ///     메뉴 아이템 클릭 이벤트 핸들러 (텍스트 복사 기능)
    /// </summary>
    /// <param name="sender">이벤트 발생 객체</param>
    /// <param name="e">라우팅된 이벤트 인자</param>
    private void MenuItem_Click(object sender, RoutedEventArgs e)
    {
        if (dataGrid.CurrentCell.Column is not DataGridTextColumn column)
        {
            return;
        }

        if (column.Binding is not System.Windows.Data.Binding binding)
        {
            return;
        }

        string propertyName = binding.Path.Path;
        object tagItem = dataGrid.SelectedValue;

        // The bound property is read by name through reflection. A missing property or a null
        // value copies an empty string.
        Clipboard.SetText(tagItem.GetType().GetProperty(propertyName)?.GetValue(tagItem)?.ToString() ?? string.Empty);
    }

    /// <summary>
    ///     DP 시리얼 번호 텍스트 변경 시 호출되는 이벤트 핸들러
    /// </summary>
    /// <param name="sender">이벤트 발생 객체</param>
    /// <param name="e">텍스트 변경 이벤트 인자</param>
    private void DpSerialNumberTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Focus moves only at exactly 14 characters. At 13, or 15 after a paste, focus stays where
        // it is.
        if (((TextBox)sender).Text.Length != LengthOfSerialNumber)
        {
            return;
        }

        _meterTextBox?.Focus();
    }

    /// <summary>
    ///     미터 시리얼 번호 텍스트 변경 시 호출되는 이벤트 핸들러
    /// </summary>
    /// <param name="sender">이벤트 발생 객체</param>
    /// <param name="e">텍스트 변경 이벤트 인자</param>
    private void MeterTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (((TextBox)sender).Text.Length != LengthOfSerialNumber)
        {
            return;
        }

        // The 500 ms wait runs on a pool thread so the UI stays responsive. The focus call goes
        // back through the dispatcher helper because WPF elements may only be touched on the UI
        // thread.
        Task.Run(() =>
        {
            Thread.Sleep(500);
            Valnevia.DispatcherHelper.Instance.RunAsync(() => { button_Write.Focus(); });
        });
    }

    /// <summary>
    ///     쓰기 버튼 클릭 시 호출되는 이벤트 핸들러
    /// </summary>
    /// <param name="sender">이벤트 발생 객체</param>
    /// <param name="e">라우팅된 이벤트 인자</param>
    private void Button_Write_Click(object sender, RoutedEventArgs e)
    {
        // Sending focus back to the DP box starts the cycle again for the next pair of serial
        // numbers.
        _dpTextBox?.Focus();
    }

    #endregion

    #region Methods

    /// <summary>
    ///     포커스 머신 설정 (DP - 미터 - 쓰기 버튼 순서로 포커스 이동)
    /// </summary>
    private void SetupFocusMachine()
    {
        _dpTextBox = displayView.diplayAddressView.textBox_DPSerialNumber;
        _meterTextBox = displayView.diplayAddressView.textBox_MeterSerialNumber;
        _writeButton = button_Write;

        _dpTextBox.Focus();
        _dpTextBox.TextChanged += DpSerialNumberTextBox_TextChanged;
        _meterTextBox.TextChanged += MeterTextBox_TextChanged;
        button_Write.Click += Button_Write_Click;
    }

    #endregion
}
