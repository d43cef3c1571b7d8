/*
 * Pairs a value from before a change with one from after it.
 */
namespace Valnevia.Services.Space.Logic;

/// <summary>
/// Being a record, two results are equal when both Old and New are equal.
/// </summary>
public record ObjectChangeTypeResult<O>(O Old, O New);
