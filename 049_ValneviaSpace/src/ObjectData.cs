/*
 * Holds one object's data for export and import: its identity, the history entry of its parent
 * link, its ancestor path, its properties and its links to other objects. Instances are built
 * either from a raw id, name and type, or by JSON deserialization through the attributed
 * constructor. The extension class turns RootPath into a dotted name and reports whether any path
 * is present.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public class ObjectData
    {
        public readonly ObjectPathItem ObjectInfo;
        public readonly ObjectLinkHistoryData ParentLink;
        public readonly bool IsExportStartObject;
        public readonly ObjectPathItem[] RootPath;
        public readonly ObjectPropertyData[] Properties;
        public readonly ObjectLinkData[] Links;
        public ObjectData(
            Guid objectId,
            string objectName,
            ObjectConsts objectType,
            in ObjectLinkHistoryData parentLink,
            bool isExportStartObject,
            ObjectPathItem[] rootPath,
            ObjectPropertyData[] properties,
            ObjectLinkData[] links)
        {
            // Building the path item here rejects a blank name with ArgumentException.
            ObjectInfo = new ObjectPathItem(objectId, objectName, objectType);
            ParentLink = parentLink;
            IsExportStartObject = isExportStartObject;
            RootPath = rootPath ?? throw new ArgumentNullException(nameof(rootPath));
            Properties = properties ?? throw new ArgumentNullException(nameof(properties));
            Links = links ?? throw new ArgumentNullException(nameof(links));
        }

        /// <summary>
        /// This constructor stores its arguments as given, without the null checks of the other
        /// one.
        /// </summary>
        [JsonConstructor]
        public ObjectData(
            ObjectPathItem objectInfo,
            ObjectLinkHistoryData parentLink,
            bool isExportStartObject,
            ObjectPathItem[] rootPath,
            ObjectPropertyData[] properties,
            ObjectLinkData[] links)
        {
            ObjectInfo = objectInfo;
            ParentLink = parentLink;
            IsExportStartObject = isExportStartObject;
            RootPath = rootPath;
            Properties = properties;
            Links = links;
        }

        public override string ToString()
        {
            // Yields text such as 'P1' тип <type> id = '<guid>'.
            return $"'{ObjectInfo.ObjectName}' тип {ObjectInfo.ObjectType} id = '{ObjectInfo.ObjectId}'";
        }
    }

    public static class ObjectDataExtentions
    {
        public static string GetObjectStringPath(this ObjectData objectData)
        {
            // With an empty path, the object's own name is the whole path.
            if (objectData.RootPath.Length == 0)
            {
                return objectData.ObjectInfo.ObjectName;
            }

            // For example, RootPath names "Plant" and "Line" with object name "Pump" give
            // "Plant.Line.Pump".
            return string
                    .Join(".", objectData.RootPath.Select(rp => rp.ObjectName))
                + '.' + objectData.ObjectInfo.ObjectName;
        }

        public static bool IsExportRoot(this ObjectData objectData)
        {
            return objectData.RootPath.Length != 0;
        }
    }
}
