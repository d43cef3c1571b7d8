/*
 * Carries a coefficient for a link from FromTime onward, with ToTime as an optional end that may
 * be null. PgName attributes name the PostgreSQL fields.
 */
using NpgsqlTypes;
using System;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Links
{
    internal class LinkTimeData
    {
        /// <summary>
        /// This form passes the first three values to the three-argument constructor and only adds
        /// ToTime. The three-argument form leaves ToTime null.
        /// </summary>
        public LinkTimeData(
            [PgName("LinkId")] int linkId,
            [PgName("Coef")] double coef,
            [PgName("FromTime")] DateTime fromTime,
            [PgName("ToTime")] DateTime? toTime
        ) : this(linkId, coef, fromTime)
        {
            ToTime = toTime;
        }

        public LinkTimeData(
            int linkId,
            double coef,
            DateTime fromTime
        ) 
        {
            LinkId = linkId;
            Coef = coef;
            FromTime = fromTime;
        }
        
        public LinkTimeData() { }

        [PgName("LinkId")]
        public int LinkId { get; set; }

        [PgName("Coef")]
        public double Coef { get; set; }

        [PgName("FromTime")]
        public DateTime FromTime { get; set; }

        [PgName("ToTime")]
        public DateTime? ToTime { get; set; }
    }
}
