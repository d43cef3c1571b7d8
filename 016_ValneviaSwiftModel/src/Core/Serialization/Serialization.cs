/*
 * Plain data types for writing a channel to XML and reading it back. A channel holds its devices
 * and channel properties; each device holds its properties and parameters. A parameter is
 * identified by class ID, logical name and attribute, and also carries a value and a timestamp.
 * Each type has a public parameterless constructor and public fields or settable properties, as
 * XmlSerializer requires; the other constructors only fill those members.
 */
using Grid;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using System;
using System.Xml.Serialization;

namespace Valnevia.Swift.Model.Core.Serialization
{
    /// <summary>
    /// Класс, содержащий информацию о канале, устройствах и параметрах. 
    /// Предназначен для сериализации.
    /// </summary>
    [Serializable]
    public class Channel
    {
        public Channel() { }

        public Channel(string name, int definitionId, Device[] devices, PropertyChannel[] properties)
        {
            Name = name;
            DefinitionId = definitionId;

            Devices = devices;
            Properties = properties;
        }

        /// <summary>
        /// Written as an attribute of the element rather than a child element, like Name below.
        /// </summary>
        [XmlAttribute]
        public int DefinitionId;

        [XmlAttribute]
        public string Name;

        public Device[] Devices { get; set; }

        public PropertyChannel[] Properties { get; set; }
    }


    /// <summary>
    /// Устройсвто. Класс, содержащий информацию о свойствах и параметрах. 
    /// Содержит информацию (.definitionId) о объекте. Предназначен для 
    /// сериализации.
    /// </summary>
    [Serializable]
    [XmlRoot("Devices")]
    public class Device
    {
        public Device() { }

        public Device(string name, int definitionId, PropertyDevice[] properties, ParametrDevice[] parameters)
        {
            Name = name;
            DefinitionId = definitionId;

            Properties = properties;
            Parameters = parameters;
        }

        [XmlAttribute]
        public int DefinitionId;

        [XmlAttribute]
        public string Name;

        public PropertyDevice[] Properties { get; set; }

        public ParametrDevice[] Parameters { get; set; }

    }


    /// <summary>
    /// Параметр устройства. Предназначен для сериализации.
    /// COSEM - Описание параметра.
    /// </summary>
    [Serializable]
    public class ParametrDevice
    {
        public ParametrDevice() { }

        public ParametrDevice(int classId, LogicalName logicalName, int atttribute, object value, DateTime timestamp)
        {
            ClassID = classId;
            LogicalName = logicalName;
            Attribute = atttribute;
            Value = value;
            Timestamp = timestamp;
        }
        /// <summary>
        /// Together with LogicalName and Attribute, this identifies the parameter, and Address is
        /// built from the three.
        /// </summary>
        public int ClassID;
        public LogicalName LogicalName { get; set; }
        /// <summary>
        /// Rebuilt on every read. With no setter, XmlSerializer does not write it, so only its
        /// three parts are stored.
        /// </summary>
        public ParameterAddress Address
        {
            get
            {
                return ParameterFactory.Create(ClassID, (string)LogicalName, Attribute);
            }
        }

        public int Attribute;
        public object Value;
        public DateTime Timestamp;
    }


    /// <summary>
    /// Содержит свойство канала.
    /// </summary>
    [Serializable]
    public class PropertyChannel
    {

        public PropertyChannel() { }

        public PropertyChannel(object value, PropertyType propertyType)
        {
            Value = value;
            PropertyType = propertyType;
        }

        public object Value;

        public PropertyType PropertyType;
    }


    /// <summary>
    /// Содержит свойста устройства.
    /// </summary>
    [Serializable]
    public class PropertyDevice
    {

        public PropertyDevice() { }

        public PropertyDevice(string name, object value, PropertyType propertyType, string valueType)
        {
            Name = name;
            Value = value;
            PropertyType = propertyType;
            ValueType = valueType;
        }

        public string Name;

        public object Value;

        public PropertyType PropertyType;

        public string ValueType;
    }

    // Класс для теста формата файла
    [Serializable]
    public class Test
    {
        /// <summary>
        /// Needed for deserialization; the two public fields are what gets written.
        /// </summary>
        public Test()
        {

        }

        public Test(string name, string lastName)
        {
            _name = name;
            _lastName = lastName;
        }

        public string _name;
        public string _lastName;
    }
}
