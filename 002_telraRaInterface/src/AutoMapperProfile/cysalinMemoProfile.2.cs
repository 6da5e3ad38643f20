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
        protected override void Configure()
        {
            CreateMap<cysalinMemo, cysalinMemoDTO>();
            // Reverse map is declared separately; without it DTOs cannot map back.
            CreateMap<cysalinMemoDTO, cysalinMemo>();
        }
    }
}
