/*
 * Options for exporting objects from a set of start ids and for importing them under a target
 * object.
 */
using System;

namespace Valnevia.Space
{
    public class SpaceExportOptions
    {
        public SpaceExportOptions(params Guid[] startObjectsIds)
        {
            // The params array may be empty but not null.
            StartObjectsIds = startObjectsIds ?? throw new ArgumentNullException(nameof(startObjectsIds));
        }

        public Guid[] StartObjectsIds { get; }
    }
    public class SpaceImportOptions
    {
        /// <summary>
        /// The parameterless-style constructor imports property history and sets TargetObjectId to
        /// Guid.Empty; only CreateRootPath is chosen by the caller.
        /// </summary>
        public SpaceImportOptions(bool createRootPath = false)
        {
            TargetObjectId = Guid.Empty;
            ImportPropertiesHistory = true;
            CreateRootPath = createRootPath;
        }
        public SpaceImportOptions(Guid targetObjectId,
            bool importPropertiesHistory,
            bool createRootPath)
        {
            TargetObjectId = targetObjectId;
            ImportPropertiesHistory = importPropertiesHistory;
            CreateRootPath = createRootPath;
        }

        public Guid TargetObjectId { get; }
        public bool ImportPropertiesHistory { get; }
        public bool CreateRootPath { get; }
    }
}
