/*
 * Carries the closing part of the protocol, which ComposeConclusion reads: the insulation result,
 * the match flag, the conclusion, the signatories and the wiring diagram image.
 */
using System;
using System.IO;

namespace Valnevia.Swift.Model.Reports.Protocols.Verifying.DTO
{
    [Serializable]
    public class FooterData
    {
        /// <summary>
        /// Computed on every read from the local clock rather than stored, so the printed date is
        /// the day the section is composed.
        /// </summary>
        public string TestingDate => DateTime.Now.ToString("dd.MM.yyyy");

        public string IsolationResistance { get; set; }
        public string VerificationDate { get; set; }
        public string TestProtocol { get; set; }

        /// <summary>
        /// Virtual so that a derived class can supply the image bytes.
        /// </summary>
        public virtual Stream GetWiringDiagram() => new MemoryStream();

        public bool IsMatchTT { get; set; }

        public string Conclusion { get; set; }

        public string BragadierPosition { get; set; }
        public string BragadierName { get; set; }
        public string WorkerPosition { get; set; }
        public string WorkerName { get; set; }

        public string ChiefName { get; set; }
    }
}
