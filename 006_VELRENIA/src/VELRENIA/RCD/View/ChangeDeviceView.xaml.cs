using System.Windows;
using System.Windows.Controls;

using VELRENIA.RCD.ViewModel;

namespace VELRENIA.RCD.View;

/// <summary>
///     ChangeDeviceView.xaml에 대한 상호 작용 논리
/// </summary>
public partial class ChangeDeviceView
{
    #region Constructors

    /// <summary>
    ///     기본 생성자
    /// </summary>
    public ChangeDeviceView() => InitializeComponent();

    #endregion

    #region Properties

    /// <summary>
    /// 이전 주소 ViewModel
    /// </summary>
    public DisplayAddressViewModel OldAddress { get; set; } = null!;
    
    /// <summary>
    /// 새 주소 ViewModel
    /// </summary>
    public DisplayAddressViewModel NewAddress { get; set; } = null!;

    #endregion

    #region Event Handlers

    /// <summary>
    ///     닫기 버튼 클릭 이벤트 핸들러
    /// </summary>
    /// <param name="sender">이벤트 발생 객체</param>
    /// <param name="e">라우팅된 이벤트 인자</param>
    private void OnClickClose(object sender, RoutedEventArgs e)
    {
        (Parent as Window)?.Close();
    }

    #endregion
}
