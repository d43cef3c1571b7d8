using Valnevia.Data.Measures;
using Valnevia.Data.Measures.CIM;

namespace MireRio.Manager.Connections
{
    public partial class SandboxConnection
    {
        /// <summary>
        /// Plugins still send the old source byte (<see cref="UnusedSource"/>): it told the reason
        /// of the transfer. It becomes the reason; the source of a polled measure is the system.
        /// </summary>
        private static Reason ConvertOldSourceToReasonAndSource(byte oldSource, out Source source)
        {
            source = Source.SCADA;
#pragma warning disable CS0612
            return (UnusedSource)oldSource switch
            {
                UnusedSource.Threshold => Reason.Threshold,
                UnusedSource.ValueChange => Reason.ValueChange,
                _ => Reason.Period
            };
#pragma warning restore CS0612
        }
    }
}
