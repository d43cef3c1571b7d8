namespace RCD.Model;

/// <summary>
/// 대기 작업 취소 예외
/// </summary>
public class CancelWaitException : System.Exception
{
    #region Constructors

    /// <summary>
    /// 기본 생성자
    /// </summary>
    public CancelWaitException()
    {
    }

    /// <summary>
    /// 메시지를 포함한 생성자
    /// </summary>
    /// <param name="message">예외 메시지</param>
    public CancelWaitException(string message) : base(message)
    {
    }

    /// <summary>
    /// 내부 예외를 포함한 생성자
    /// </summary>
    /// <param name="message">예외 메시지</param>
    /// <param name="innerException">내부 예외</param>
    public CancelWaitException(string message, System.Exception innerException) : base(message, innerException)
    {
    }

    #endregion
}
