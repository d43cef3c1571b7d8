using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Grid.MeteringsStorageXML.XML.Old
{
    /* *
		<METADATA>
			<FIELDS>
				<FIELD attrname="TIME" fieldtype="dateTime"/>
				<FIELD attrname="PERIOD" fieldtype="i4"/>
				<FIELD attrname="VALUE" fieldtype="r8"/>
				<FIELD attrname="VALUE_UNIT" fieldtype="r8"/>
				<FIELD attrname="VALUE_INDICATION" fieldtype="r8"/>
				<FIELD attrname="FLAG" fieldtype="i2"/>
				<FIELD attrname="WINTER_SUMMER" fieldtype="i2"/>
			</FIELDS>
			<PARAMS/>
		</METADATA>
	 * */
    [XmlRoot("METADATA")]
    public class MetaData
    {
        [XmlArray("FIELDS")]
        [XmlArrayItem("FIELD")]
        public Field[] Fields;

        [XmlElement("PARAMS")]
        public Params Params;

        /// <summary>
        /// Fills the fixed column list in the order TIME, PERIOD, VALUE, VALUE_UNIT,
        /// VALUE_INDICATION, FLAG, WINTER_SUMMER, matching the attributes Row writes. It is an array,
        /// so a load replaces it with the file's FIELDS instead of adding them to it.
        /// </summary>
        public MetaData()
        {
            this.Fields = new Field[] {
                new Field(){ Name = "TIME", Type = "dateTime"},
                new Field(){ Name = "PERIOD", Type = "i4"},
                new Field(){ Name = "VALUE", Type = "r8"},
                new Field(){ Name = "VALUE_UNIT", Type = "r8"},
                new Field(){ Name = "VALUE_INDICATION", Type = "r8"},
                new Field(){ Name = "FLAG", Type = "i2"},
                new Field(){ Name = "WINTER_SUMMER", Type = "i2"}};
            // An empty Params still serializes as an empty PARAMS element.
            this.Params = new Params();
        }
    }
}
