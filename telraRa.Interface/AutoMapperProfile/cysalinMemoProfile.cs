using AutoMapper;

using telraRa.Domain;
using telraRa.Domain.DTOs;

namespace telraRa.Interface.AutoMapperProfile
{
    /// <summary>
    /// AutoMapper profile mapping cysalinMemo to and from its DTO, both directions.
    /// </summary>
    public class cysalinMemoProfile : Profile
    {
        /// <summary>
        /// cysalinMemoProfile Configure
        /// </summary>
        public cysalinMemoProfile()
        {
            // Maps both directions so records and DTOs convert either way; unmatched member names
            // stay unset.
            CreateMap<cysalinMemo, cysalinMemoDTO>();
            CreateMap<cysalinMemoDTO, cysalinMemo>();
        }
    }
}
