/*
 * Mutable counter row for the summary table: a display name and four counts, for the PLC network,
 * the ZigBee network, their union and their intersection. The counts have internal setters so the
 * statistics code can increment them.
 */
namespace Valnevia.Swift.Model.Objects.Devices.NetMap
{
    public class SummaryStatItem
    {
        /// <summary>
        /// The order of the constructor arguments is union, intersection, PLC, ZigBee, which is not
        /// the order in which the properties are declared.
        /// </summary>
        public SummaryStatItem(string name, int plcZigBeeUnion, int plcZigBeeIntersection, int plc, int zigBee)
        {
            Name = name;
            PlcZigBeeUnion = plcZigBeeUnion;
            PlcZigBeeIntersection = plcZigBeeIntersection;
            Plc = plc;
            ZigBee = zigBee;
        }
        
        public string Name { get; }
        public int PlcZigBeeIntersection { get; internal set; }
        public int PlcZigBeeUnion { get; internal set; }
        public int Plc { get; internal set; }
        public int ZigBee { get; internal set; }
    }
}
