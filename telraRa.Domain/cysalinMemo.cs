/*
 * A serializable class holding one memo record, whose ten properties match cysalinMemoDTO by name
 * and type.
 */
using System;

namespace telraRa.Domain
{
    [Serializable()] // Serializable 속성 지정
    public class cysalinMemo
    {
        public int cysalinYear { get; set; }
        public int cysalinMemoNo { get; set; }
        public string cysalinMemoName { get; set; }
        public string cysalinAliasNo { get; set; }
        /// <summary>
        /// Both timestamps are nullable, so a record may carry no creation or modification time.
        /// </summary>
        public DateTime? cysalinCreateDTime { get; set; }
        public string cysalinCreateUser { get; set; }
        public DateTime? cysalinModifyDTime { get; set; }
        public string cysalinModifyUser { get; set; }
        public string cysalinType { get; set; }
        public string cysalinKind { get; set; }
    }
}
