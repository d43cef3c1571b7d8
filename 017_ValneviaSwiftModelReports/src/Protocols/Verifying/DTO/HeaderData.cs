/*
 * Text values for the top of the protocol. ComposeHeader places Executor and Customer side by side
 * and the object, connection, assembly, purpose and climate fields below the title.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Protocols.Verifying.DTO
{
    [Serializable]
    public class HeaderData
    {
        public string Executor { get; set; }
        public string Customer { get; set; }
        public string ObjectName { get; set; }
        public string ConnectionName { get; set; }
        public string AssemblyCompany { get; set; }
        public string TargetOfTesting { get; set; }
        public string ClimaticConditions { get; set; }
        public string Temperature { get; set; }
    }
}
