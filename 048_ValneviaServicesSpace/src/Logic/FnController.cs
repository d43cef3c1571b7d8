/*
 * Helpers that work on the object tree: they find the controller, device, agent or interface above
 * an object, build display names and configuration folder paths from what they find, and classify
 * objects by type and subtype. Two kinds of search are used. NearestParent does a breadth-first
 * walk over incoming links, following the From side of each link. GetInterface,
 * GetDeviceController and GetController climb the Parent chain instead. GetName and NameSource
 * build on these searches. GetNameDirController falls back to GetNameDirKP, which uses
 * GetOPCNameNode for the logical channel folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Logic
{

    public static class FnController
    {
        /// <summary>
        /// Appends " #A" and the address read as a string to the name; for example, name Meter with
        /// address 12 gives Meter #A12.
        /// </summary>
        public static string NameDevice(this string deviceName, IReadOnlyProperty address)
            => deviceName + " #A" + address.Get<string>(string.Empty);

        /// <summary>
        /// Returns an empty string for a null object or when no Net, ModuleUSB, Controller or
        /// Registrator is reachable over incoming links. A Controller gives its plain name, and a
        /// Net or ModuleUSB goes through the object overload of NameDevice.
        /// </summary>
        public static string GetName(this IReadOnlyObject @object)
        {
            // The null-conditional call turns a null object into default, which the next check
            // maps to an empty string.
            var controller = @object?.NearestParent(o =>
               o.Definition.Type == ObjectType.Net ||
               o.Definition.Type == ObjectType.ModuleUSB ||
               o.Definition.Type == ObjectType.Controller ||
               o.Definition.Type == ObjectType.Registrator);
            if (controller == default)
                return string.Empty;

            // A Registrator is shown as "device / registrator", using the nearest Net or ModuleUSB
            // above it. If neither is found, the result is an empty string.
            if (controller.Definition.Type == ObjectType.Registrator)
            {
                var device = controller.NearestParent(o =>
                    o.Definition.Type == ObjectType.Net ||
                    o.Definition.Type == ObjectType.ModuleUSB);
                if (device == default)
                    return string.Empty;
                if (device == controller)
                    return controller.Name;
                return device.NameDevice() + " / " + controller.Name;
            }
            if (controller.Definition.Type == ObjectType.Controller)
                return controller.Name;
            return controller.NameDevice();
        }


        /// <summary>
        /// Only ModuleUSB and Device objects get the numbered form, built from the object returned
        /// by GetDevice and its NUMBER property; any other type keeps its own name.
        /// </summary>
        private static string NameDevice(this IReadOnlyObject @object)
        {
            if (@object.Definition.Type == ObjectType.ModuleUSB ||
                @object.Definition.Type == ObjectType.Device)
            {
                var device = @object.GetDevice();
                return device.Name.NameDevice((IReadOnlyProperty)device[PropertyType.NUMBER]);
            }
            return @object.Name;
        }



        /// <summary>
        /// Picks the object whose name identifies where an object's data comes from. For a
        /// Registrator this is the nearest Net or ModuleUSB. Otherwise it is the Controller found
        /// on the Parent chain, then the nearest Net, ModuleUSB or Controller over incoming links.
        /// If nothing matches, the object itself is returned.
        /// </summary>
        public static IReadOnlyObject NameSource(this IReadOnlyObject @object)
        {
            if (@object == default)
                return default;

            if (@object.Definition.Type == ObjectType.Registrator)
            {
                var device = @object.NearestParent(o =>
                     o.Definition.Type == ObjectType.Net ||
                     o.Definition.Type == ObjectType.ModuleUSB);
                return device ?? @object;
            }
            else
            {
                // Because GetInterface climbs Parent links, a Controller above the object wins
                // over the link search, unless a device or agent lies between them.
                var node = @object.GetInterface();
                if (node != default)
                    return node;

                var controller = @object.NearestParent(o =>
                    o.Definition.Type == ObjectType.Net ||
                    o.Definition.Type == ObjectType.ModuleUSB ||
                    o.Definition.Type == ObjectType.Controller);
                return controller ?? @object;
            }
        }

        /// <summary>
        /// Breadth-first search over incoming links. The object itself is tested first, then every
        /// From object one link away, then two, so the match with the fewest hops is returned.
        /// Within a level, List.Find gives the first match in link order; default comes back once a
        /// level is empty.
        /// </summary>
        private static IReadOnlyObject NearestParent(this IReadOnlyObject Object, Predicate<IReadOnlyObject> predicate)
        {
            if (predicate(Object))
                return Object;

            var children = Object.IncomingLinks().Select(l => l.From).ToList();
            while (children.Count > 0)
            {
                var element = children.Find(predicate);
                if (element != default)
                    return element;
                // The next level collects the sources of all objects in the current level, so an
                // object reached by several paths appears more than once.
                var newChildren = new List<IReadOnlyObject>();
                foreach (var child in children)
                    newChildren.AddRange(child.IncomingLinks().Select(l => l.From));
                children = newChildren;
            }
            return default;
        }


        /// <summary>
        /// Climbs Parent until a null or Undefined-type object ends the chain. The first Controller
        /// is returned, but meeting a device or agent definition first stops the walk and yields
        /// default.
        /// </summary>
        public static IReadOnlyObject GetInterface(this IReadOnlyObject Object)
        {
            for (var obj = Object; obj != null && obj.Definition.Type != ObjectType.Undefined; obj = obj.Parent())
            {
                if (obj.Definition.IsDevice() || obj.Definition.IsAgent())
                    break;
                if (obj.Definition.Type == ObjectType.Controller)
                    return obj;
            }
            return default;
        }



        /// <summary>
        /// Recursive. A Net device of the object is returned. Any other device except a Meter
        /// repeats the search from the object's parent. No device, no parent or a Meter device
        /// gives null.
        /// </summary>
        public static IReadOnlyObject GetDeviceController(this IReadOnlyObject Object)
        {
            var device = Object.GetDevice();
            if (device != default)
            {
                if (device.EqualType(ObjectType.Net))
                    return device;
                var childLC = Object.Parent();
                if (childLC != default && !device.EqualType(ObjectType.Meter))
                    return GetDeviceController(childLC);
            }
            return null;
        }
        /// <summary>
        /// Same recursion over agents. A DummyAgent is returned, an Agent continues the search at
        /// the parent, and any other agent type or a missing parent yields default.
        /// </summary>
        public static IReadOnlyObject GetController(this IReadOnlyObject Object)
        {
            var agent = Object.GetAgent();
            if (agent != default)
            {
                if (agent.EqualType(ObjectType.DummyAgent))
                    return agent;

                var parent = Object.Parent();
                if (parent != default && agent.EqualType(ObjectType.Agent))
                    return parent.GetController();
            }
            return default;
        }
        public static bool IsSubblokConnectedSerialPort(IReadOnlyObject Object)
            => Object.EqualType(ObjectType.Device) &&
               (Object.EqualSubType(ObjectSubtype.OBJ_DEVICE_NET_DEPRECATED_SERIAL_CONNECT) ||
               Object.EqualSubType(ObjectSubtype.OBJ_DEVICE_NET_DEPRECATED_SERIAL_LOST));



        public static bool IsChannelToServer(IReadOnlyObject Object)
            => IsChannelToServer(Object.Definition);

        public static bool IsSubbloksChannelKP(IObjectDefinition definition)
            => definition.Type == ObjectType.ConnectionChannel &&
             definition.EqualSubType(ObjectSubtype.OBJ_CHANNEL_KP);

        public static bool IsOperatorPanelChannelKP(IReadOnlyObject Object)
            => IsOperatorPanelChannelKP(Object.Definition);
        public static bool IsOperatorPanelChannelKP(IObjectDefinition definition)
            => definition.Type == ObjectType.ConnectionChannel &&
            definition.EqualSubType(ObjectSubtype.OBJ_OPERATOR_PANEL_CHANNEL_KP);

        public static bool IsRadiowatchChannelKP(IReadOnlyObject Object)
            => IsRadiowatchChannelKP(Object.Definition);
        public static bool IsRadiowatchChannelKP(IObjectDefinition definition)
            => definition.Type == ObjectType.ConnectionChannel &&
            definition.EqualSubType(ObjectSubtype.OBJ_RADIOWATCH_CHANNEL_KP);

        public static bool IsChannelToServer(IObjectDefinition definition) =>
              (definition.Type == ObjectType.ConnectionChannel &&
              definition.EqualSubType(ObjectSubtype.OBJ_TWISTED_PAIR_CHANNEL_RS485_TO_SERVER)) ||
              definition.EqualSubType(ObjectSubtype.OBJ_TWISTED_PAIR_CHANNEL_RS485_TO_SERVER2) ||
              definition.EqualSubType(ObjectSubtype.OBJ_CHANNEL_TP_485_SERVER3);


        public static bool IsChannelConfigModem(IReadOnlyObject Object)
            => IsChannelConfigModem(Object.Definition);
        public static bool IsChannelConfigModem(IObjectDefinition definition)
            => definition.Type == ObjectType.ConnectionChannelExt
            && definition.EqualSubType(ObjectSubtype.OBJ_TWISTED_PAIR_CHANNEL_RS_FOR_CONFIG_MODEM);

        public static bool IsChannelIU(IReadOnlyObject Object)
            => IsChannelIU(Object.Definition);
        public static bool IsChannelIU(IObjectDefinition definition)
            => definition.Type == ObjectType.ConnectionChannel &&
               definition.EqualSubType(ObjectSubtype.OBJ_UN_SIGNAL);

        /// <summary>
        /// The IsControllerType checks test only the subtype, not the object type.
        /// </summary>
        public static bool IsControllerTypeCP2(IReadOnlyObject Object)
            => Object.EqualSubType(ObjectSubtype.OBJ_CONTROLLER_KP_2) ||
            Object.EqualSubType(ObjectSubtype.OBJ_CONTROLLER_KP_2_M) ||
            Object.EqualSubType(ObjectSubtype.OBJ_CONTROLLER_KP_2_P);

        public static bool IsControllerTypeUSPD(IReadOnlyObject Object)
            => Object.EqualSubType(ObjectSubtype.OBJ_CONTROLLER_USPD);
        public static bool IsControllerTypeRayUSPD(IReadOnlyObject Object)
            => Object.EqualSubType(ObjectSubtype.OBJ_CONTROLLER_RAY_USPD);
        public static bool IsControllerTypeMP(IReadOnlyObject Object)
            => Object.EqualSubType(ObjectSubtype.OBJ_CONTROLLER_MP) ||
            Object.EqualSubType(ObjectSubtype.OBJ_CONTROLLER_MP_MINIUSPD);

        /// <summary>
        /// Checks the external-devices tag on the given object itself, not on its parents.
        /// </summary>
        public static bool IsExternalDevices(IReadOnlyObject parent) => parent.CheckTag(TagIDs.TAG_EXTERNAL_DEVICES_RZA);




        public static bool IsModulesTM(IReadOnlyObject Object) => IsModulesTM(Object.Definition);
        /// <summary>
        /// Matches any of the eight TM module subtypes listed; the object type is not checked.
        /// </summary>
        public static bool IsModulesTM(IObjectDefinition Object)
        {
            return Object.EqualSubType(ObjectSubtype.OBJ_MODULE_TM_90) ||
                      Object.EqualSubType(ObjectSubtype.OBJ_MODULE_TM_IA) ||
                      Object.EqualSubType(ObjectSubtype.OBJ_MODULE_TM_IKV4) ||
                      Object.EqualSubType(ObjectSubtype.OBJ_MODULE_TM_IC) ||
                      Object.EqualSubType(ObjectSubtype.OBJ_MODULE_TM_IKM) ||
                      Object.EqualSubType(ObjectSubtype.OBJ_MODULE_TM_IK220) ||
                      Object.EqualSubType(ObjectSubtype.OBJ_MODULE_TM_IK80) ||
                      Object.EqualSubType(ObjectSubtype.OBJ_MODULE_TM_DK);
        }


        /// <summary>
        /// A missing struct-version property counts as the new structure. Otherwise the value must
        /// equal the unsigned integer 2, so any other value means the old structure.
        /// </summary>
        public static bool IsNewStructPO(IReadOnlyObject controller)
        {
            var structTM = controller[PropertyType.SERVICE_CONTROLLER_PROP_TM_STRUCT_VERSION];
            if (structTM == default)
                return true;
            return structTM.Value.Equals(2u);
        }


        public static IReadOnlyObject ChannelMainKP(IReadOnlyObject kp)
            => kp.FindChild<IReadOnlyObject>(IsChannelToServer);


        /// <summary>
        /// Takes the child tagged as the service equipment set, passing 0 to FindChildByTag, and
        /// casts it to the caller's type O.
        /// </summary>
        public static O GetEquipmentSet<O>(O controller) where O : IReadOnlyObject
            => (O)controller.FindChildByTag(TagIDs.TAG_SERVICE_EQUIPMENT_SET, 0);

        /// <summary>
        /// No separator is inserted after folderUtils, so it must already end with one: C:\Utils\
        /// with isNewStruct true gives C:\Utils\TMNew\info.csv.
        /// </summary>
        public static string PathInfoCsv(string folderUtils, bool isNewStruct)
        {
            string newOldTM = isNewStruct ? "TMNew" : "TMOld";
            return $"{folderUtils}{newOldTM}\\info.csv";
        }

        /// <summary>
        /// A directory set in the config-files property of the controller found by
        /// GetDeviceController takes priority. Blank values and "./" are ignored, and the path from
        /// GetNameDirKP is used instead.
        /// </summary>
        public static string GetNameDirController(IReadOnlyObject controller, string baseDir)
        {
            string result = null;
            var prop = controller.GetDeviceController()?[PropertyType.OBJ_CONTROLLER_DIR_CONFIG_FILES];
            if (!string.IsNullOrWhiteSpace(prop?.Value?.ToString()) &&
                prop.Value.ToString()!="./")
                result = prop.Value.ToString();

            if (string.IsNullOrWhiteSpace(result))
                result = GetNameDirKP(controller, baseDir);

            return result;
        }
        public static string GetNameDirKP(IReadOnlyObject controller, string baseDir)
        {
            string result = baseDir ?? string.Empty;
            // A backslash is added unless baseDir is empty or already ends with either slash, so
            // D:\cfg and D:\cfg\ lead to the same path.
            if(result.Length > 0 && result[result.Length-1]!='\\' && result[result.Length - 1] != '/')
                result+= "\\";
            // Without a controller, a fixed UndefController folder under the base directory is
            // returned.
            if (controller == null)
                return $"{result}UndefController\\";
            result += "Сервер\\";
            var lc = controller.GetLogicalChannel();
            // The next folder is the logical channel's OPC node name, or a fixed direct-connection
            // folder name when there is no channel. The GUID forms the last folder, and the path
            // ends in a backslash.
            result += $"{(lc == null ? "Непосредственное подключение" : lc.GetOPCNameNode())}\\";
            var guid = controller.GetGUID();
            result = $"{result}{guid}\\";
            return result;
        }

        /// <summary>
        /// Gives DefaultInstanceName, plus an underscore and the zero-padded number when the number
        /// is positive and OPCMinNumberWidth is nonzero. For example, width 3 and number 7 give
        /// Name_007, while number 0 or width 0 give just Name.
        /// </summary>
        private static string GetOPCNameNode(this IReadOnlyObject obj) 
        {
            var definition = obj.Definition;
            var nnumber = obj.GetNumber(1);
            string OPCNameNode;
            if (nnumber <= 0 || definition.SubType.OPCMinNumberWidth == 0)
                OPCNameNode = definition.DefaultInstanceName;
            else
            {
                OPCNameNode = definition.DefaultInstanceName + '_';
                // For width 3 the format becomes {0:D3}; D pads with leading zeros but never
                // truncates, so 1234 stays 1234.
                string fmt = "{0:D" + definition.SubType.OPCMinNumberWidth.ToString() + "}";
                OPCNameNode += string.Format(fmt, nnumber);
            }
            return OPCNameNode;
        }
    
    }
}
