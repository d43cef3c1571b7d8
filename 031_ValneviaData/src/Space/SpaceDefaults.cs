namespace Valnevia.Data.Space;

/// <summary>
/// NoId and NoNumber are both -1, so these markers cannot be told apart by value alone.
/// DefaultLoadDownDepth of int.MaxValue means loading down has no practical depth limit, while
/// loading up stops after one level. NameDelimeterSymbol and NameDelimeter hold the same delimiter,
/// as a char and as a string.
/// </summary>
public static class SpaceDefaults
{
    /// <summary>
    /// The default value for loading down depth.
    /// </summary>
    /// <remarks>
    /// This value represents the maximum allowed depth for loading material from the downside of an object.
    /// </remarks>
    public const int DefaultLoadDownDepth = int.MaxValue;

    /// <summary>
    /// The default depth for loading up objects.
    /// </summary>
    public const int DefaultLoadUpDepth = 1;

    /// <summary>
    ///  An integer representing the no id value.
    /// </summary>
    public const int NoId = -1;

    /// <summary>
    /// Represents no number.
    /// </summary>
    public const int NoNumber = -1;

    /// <summary>
    /// The default name delimeter symbol.
    /// </summary>
    public const char NameDelimeterSymbol = '.';

    /// <summary>
    /// The default name delimeter symbol used for the web service.
    /// </summary>
    public const string NameDelimeter = ".";

    /// <summary>
    /// Constant representing the default value for the Coef parameter. It will be used when Coef is absent in the request.
    /// </summary>
    public const double DefaultCoef = 1.0;
}
