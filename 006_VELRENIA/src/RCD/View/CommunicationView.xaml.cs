using System.Windows;
using System.Windows.Controls;

namespace RCD.View;

/// <summary>
///     CommunicationView.xaml에 대한 상호 작용 논리
/// </summary>
public partial class CommunicationView : Window
{
    #region Constructors

    /// <summary>
    ///     기본 생성자
    /// </summary>
    public CommunicationView()
    {
        InitializeComponent();
        // The view model closes this window when its exchange succeeds.
        DataContextChanged += (s, e) => (e.NewValue as RCD.ViewModel.ClosedViewModel)?.InitCommand.Execute(this);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    ///     Grid 크기 변경 시 호출되는 이벤트 핸들러
    /// </summary>
    /// <param name="sender">이벤트 발생 객체</param>
    /// <param name="dependencyPropertyChangedEventArgs">속성 변경 이벤트 인자</param>
    private void GridSizeChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
        // Content height is capped at 760, so the window never grows past 860.
        double height = Math.Min(760.0, ((FrameworkElement)This.Content).ActualHeight);

        // The window is 100 taller than its content; for example, content 500 tall gives a window
        // 600 tall.
        This.Height = height + 100;
    }

    #endregion
}
