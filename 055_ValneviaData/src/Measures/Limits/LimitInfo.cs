using System.Runtime.Serialization;
using Valnevia.Measures.Limits;

namespace Valnevia.Data.Measures.Limits
{
    /// <summary>
    /// Информация одного предела
    /// </summary>
    [DataContract]
    public class LimitInfo
    {
        /// <summary>
        /// Id used for a limit that has no database id yet.
        /// </summary>
        public const int NoLimitId = -1;

        /// <summary>
        /// Starts at Id -1, the same as a limit not yet stored.
        /// </summary>
        public LimitInfo()
        {
            Id = -1;
        }

        public LimitInfo(LimitNumber number, double value) : this(-1, number, value)
        {
        }

        /// <summary>
        /// Name is the limit number's Value as text. For example, number 2 gives "2".
        /// </summary>
        public LimitInfo(int id, LimitNumber number, double value) : this(id, number.Value.ToString(), value)
        {
        }

        public LimitInfo(int id, string name, double value)
        {
            this.Id = id;
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Уникальный идентификатор предела (в БД)
        /// </summary>
        [DataMember] 
        public int Id { get; set; }

        /// <summary>
        /// Имя предела (пока числовой индекс - 1, 2, 3...)
        /// </summary>
        [DataMember] 
        public string Name { get; set; }

        /// <summary>
        /// Значение предела
        /// </summary>
        [DataMember] 
        public double Value { get; set; }
    }

}
