using System;

namespace telraRa.Domain.DTOs
{
    /// <summary>
    /// Mirrors cysalinMemo property for property, so both stay serializable and values copy across
    /// by matching names.
    /// </summary>
    [Serializable()]
    public class cysalinMemoDTO
    {
        public int cysalinYear { get; set; }
        public int cysalinMemoNo { get; set; }
        public string cysalinMemoName { get; set; }
        public string cysalinAliasNo { get; set; }
        /// <summary>
        /// Nullable like the entity's timestamps, so a missing time stays null through transfer.
        /// </summary>
        public DateTime? cysalinCreateDTime { get; set; }
        public string cysalinCreateUser { get; set; }
        public DateTime? cysalinModifyDTime { get; set; }
        public string cysalinModifyUser { get; set; }
        public string cysalinType { get; set; }
        public string cysalinKind { get; set; }
    }
}
