/*
 * Declares two attributes that carry mapping data: a column's name with primary-key and identity
 * flags, and a table's name with its identity column. The shown code only stores these values.
 */
using System;

namespace Valnevia.Space.Storage.DAL
{
	public class MyColumnAttribute : Attribute
	{
		public string Name { get; set; }

		public bool IsPKey { get; set; }
		public bool IsIdentity { get; set; }

		public MyColumnAttribute() { }

		public MyColumnAttribute(string name, bool isPKey = false)
		{
			Name = name;
			IsPKey = isPKey;
		}
		public MyColumnAttribute(string name, bool isPKey, bool isIdentity)
		{
			Name = name;
			IsPKey = isPKey;
			IsIdentity = isIdentity;
		}
	}

	public class MyTableAttribute : Attribute
	{
		public string TableName { get; set; }
		public string IdentColumn { get; set; }
		public MyTableAttribute()
		{
		}
	}

}
