/*
 * Turns a billing profile parameter's raw bytes into typed records. BillingProfile.Records reads
 * the byte array held by the inherited Data parameter and deserializes it into a Table. It hands
 * each row to ExtractProfileRecord, which parses a timestamp and twelve numeric columns into an
 * immutable BillingProfileRecord. ProfileRecord is the matching record type for load profiles,
 * built by Profile.ExtractProfileRecord. Records carry the source parameter address and the
 * zero-based row position, so a caller can tie each record back to its profile and row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Grid;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;
using VELRENIA.Utils;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Profile
{
    public class BillingProfile : ProfileBase
    {
        /// <summary>
        /// Fixed column positions in each deserialized row: column 0 is the timestamp and columns 1
        /// to 12 are numeric readings, so rows are expected to hold at least 13 cells.
        /// </summary>
        private const int TimestampColumn = 0;
        private const int APlusColumn = 1;
        private const int APlus1Column = 2;
        private const int APlus2Column = 3;
        private const int APlus3Column = 4;
        private const int APlus4Column = 5;
        private const int AMinusColumn = 6;
        private const int AMinus1Column = 7;
        private const int AMinus2Column = 8;
        private const int AMinus3Column = 9;
        private const int AMinus4Column = 10;
        private const int RPlusColumn = 11;
        private const int RMinusColumn = 12;

        public BillingProfile(Device device, IPropertyBase data) : base(device, data) { }

        /// <summary>
        /// Lazy iterator: nothing is deserialized until enumeration starts. Each new enumeration
        /// decodes the current Data.Value again, so records reflect the bytes at that moment rather
        /// than when Records was called. A null or empty byte array yields no records instead of
        /// throwing.
        /// </summary>
        public IEnumerable<BillingProfileRecord> Records()
        {
            if (Data.Value == null || Data.Value.Length == 0)
            {
                yield break;
            }

            // The using block keeps the stream open across yields; it is disposed when the loop
            // ends or when the caller disposes the enumerator early.
            using (var stream = new MemoryStream(Data.Value))
            {
                // Setting Binder makes the formatter consult TableBinder when resolving serialized
                // type names; the result is then cast to Table.
                var formatter = new BinaryFormatter { Binder = new TableBinder() };
                var table = (Table) formatter.Deserialize(stream);
                // Index counts rows from 0 in table order, so the third row gets Index 2.
                var index = 0;
                foreach (var row in table.Rows)
                {
                    yield return ExtractProfileRecord(index, row);
                    index++;
                }
            }
        }

        /// <summary>
        /// Builds one record from a row. The order of values passed to the BillingProfileRecord
        /// constructor must match its parameter order: all twelve readings are doubles, so a swap
        /// would still compile.
        /// </summary>
        private BillingProfileRecord ExtractProfileRecord(int index, Table.Row row)
        {
            bool dst;
            var timestamp = ExtractTimestamp(row[TimestampColumn], out dst);

            // Each cell is parsed with the invariant culture, so "123.45" reads as 123.45 whatever
            // the machine's locale. A cell that cannot be parsed throws and ends the enumeration
            // at that row.
            var aPlus = Convert.ToDouble(row[APlusColumn], CultureInfo.InvariantCulture);
            var aPlus1 = Convert.ToDouble(row[APlus1Column], CultureInfo.InvariantCulture);
            var aPlus2 = Convert.ToDouble(row[APlus2Column], CultureInfo.InvariantCulture);
            var aPlus3 = Convert.ToDouble(row[APlus3Column], CultureInfo.InvariantCulture);
            var aPlus4 = Convert.ToDouble(row[APlus4Column], CultureInfo.InvariantCulture);

            var aMinus = Convert.ToDouble(row[AMinusColumn], CultureInfo.InvariantCulture);
            var aMinus1 = Convert.ToDouble(row[AMinus1Column], CultureInfo.InvariantCulture);
            var aMinus2 = Convert.ToDouble(row[AMinus2Column], CultureInfo.InvariantCulture);
            var aMinus3 = Convert.ToDouble(row[AMinus3Column], CultureInfo.InvariantCulture);
            var aMinus4 = Convert.ToDouble(row[AMinus4Column], CultureInfo.InvariantCulture);

            var rPlus = Convert.ToDouble(row[RPlusColumn], CultureInfo.InvariantCulture);
            var rMinus = Convert.ToDouble(row[RMinusColumn], CultureInfo.InvariantCulture);

            // Data.Address is the same value as the inherited Address property, so every record
            // from one profile shares one ProfileAddress.
            return new BillingProfileRecord(Data.Address, index, timestamp, dst, aPlus, aPlus1, aPlus2, aPlus3, aPlus4, aMinus, aMinus1, aMinus2,
                aMinus3, aMinus4, rPlus, rMinus);
        }
    }


    /// <summary>
    /// Immutable snapshot of one billing row; values are stored exactly as parsed, with no scaling.
    /// </summary>
    public class BillingProfileRecord
    {
        public BillingProfileRecord(ParameterAddress profileAddress, int index, DateTimeOffset timeOffset, bool summer, double aPlus,
            double aPlus1, double aPlus2, double aPlus3, double aPlus4, double aMinus, double aMinus1, double aMinus2, double aMinus3,
            double aMinus4, double rPlus, double rMinus)
        {
            ProfileAddress = profileAddress;
            Index = index;
            Timestamp = timeOffset;
            Summer = summer;
            APlus = aPlus;
            APlus1 = aPlus1;
            APlus2 = aPlus2;
            APlus3 = aPlus3;
            APlus4 = aPlus4;
            AMinus = aMinus;
            AMinus1 = aMinus1;
            AMinus2 = aMinus2;
            AMinus3 = aMinus3;
            AMinus4 = aMinus4;
            RPlus = rPlus;
            RMinus = rMinus;
        }

        public int Index { get; }

        public ParameterAddress ProfileAddress { get; }

        public DateTimeOffset Timestamp { get; }

        public int Status { get; }

        public double APlus { get; }
        public double APlus1 { get; }
        public double APlus2 { get; }
        public double APlus3 { get; }
        public double APlus4 { get; }

        public double AMinus { get; }
        public double AMinus1 { get; }
        public double AMinus2 { get; }
        public double AMinus3 { get; }
        public double AMinus4 { get; }

        public double RPlus { get; }

        public double RMinus { get; }

        public bool Summer { get; }
    }


    /// <summary>
    /// Immutable snapshot of one load profile row, produced by Profile.ExtractProfileRecord.
    /// </summary>
    public class ProfileRecord
    {
        public ProfileRecord(ParameterAddress profileAddress, int index, DateTimeOffset timeOffset, bool summer, int status, double aPlus,
            double aMinus, double rPlus, double rMinus, double ua, double ub, double uc)
        {
            ProfileAddress = profileAddress;
            Index = index;
            Timestamp = timeOffset;
            Summer = summer;
            // The cast does not validate: an integer with no matching ProfileCutState member is
            // still stored as that numeric value.
            Status = (ProfileCutState) status;
            APlus = aPlus;
            AMinus = aMinus;
            RPlus = rPlus;
            RMinus = rMinus;
            Ua = ua;
            Ub = ub;
            Uc = uc;
        }

        /// <summary>
        /// Shorter form for rows without voltage readings. Ua, Ub and Uc are set to 0, so a 0 can
        /// mean either a measured zero or no reading.
        /// </summary>
        public ProfileRecord(ParameterAddress profileAddress, int index, DateTimeOffset timeOffset, bool summer, int status, double aPlus,
            double aMinus, double rPlus, double rMinus) : this(profileAddress, index, timeOffset, summer, status, aPlus, aMinus, rPlus, rMinus,
            0, 0, 0)
        {
        }

        public int Index { get; }

        public ParameterAddress ProfileAddress { get; }

        public DateTimeOffset Timestamp { get; }

        public ProfileCutState Status { get; }

        public double APlus { get; }

        public double AMinus { get; }

        public double RPlus { get; }

        public double RMinus { get; }

        public double Ua { get; }
        public double Ub { get; }
        public double Uc { get; }

        public bool Summer { get; }
    }
}
