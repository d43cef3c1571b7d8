using Gurux.DLMS.Enums;

namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Результат разбора AARE: итог, согласованный conformance и нужен ли шаг аутентификации HLS.
/// </summary>
public sealed record AAREResult(SpodesResult Result, Conformance NegotiatedConformance, bool IsAuthenticationRequired);
