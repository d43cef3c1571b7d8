/*
 * Lists, makes and deletes replaces for an owner object, with each call scoped by a
 * HistoricalReplaceSpecification. MakeReplaceWithCreateTargetAsync takes a type and name instead
 * of an existing target, and it returns the id of the created target.
 */
namespace Valnevia.Space.Replaces;

public interface ISpaceHistoricalReplacesManager
{
    Task<List<HistoricalReplace>> GetReplacesAsync(ISpaceObject owner, 
        HistoricalReplaceSpecification specification, CancellationToken token = default);
    Task<DeleteReplaceResult> DeleteReplaceAsync(MakeHistoricalReplaceArgs args, 
        HistoricalReplaceSpecification specification, CancellationToken token = default);
    Task<MakeHistoricalReplaceResult> MakeReplaceAsync(MakeHistoricalReplaceArgs args, 
        HistoricalReplaceSpecification specification, CancellationToken token = default);
    Task<MakeHistoricalReplaceWithCreateTargetResult> MakeReplaceWithCreateTargetAsync(MakeHistoricalReplaceWithCreateTargetArgs targetArgs, 
        HistoricalReplaceSpecification specification, CancellationToken token = default);
}
