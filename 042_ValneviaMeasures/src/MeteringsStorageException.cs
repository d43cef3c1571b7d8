/*
 * Defines the metering storage exception and a derived exception for a measure type with no known
 * channel definition, whose message appends the enum value's text.
 */
using System;
using Valnevia.Data.Measures;

namespace Valnevia.Measures
{
	public class MeteringsStorageException : Exception
	{
        public MeteringsStorageException(string str):base(str)
        {
            
        }
	}

    public class UnknownChannelException : MeteringsStorageException
    {
        public UnknownChannelException(MeasureType channel) 
            : base("Не найдено определение канала " + channel)
        {
        }
    }
}
