namespace telraRa.Interface.AutoMapperProfile
{
    using AutoMapper;
    using telraRa.Domain;
    using telraRa.Domain.DTOs;

    /// <summary>
    /// cysalinMemoProfile
    /// </summary>
    public class cysalinMemoProfile : Profile
    {
        /// <summary>
        /// cysalinMemoProfile Configure
        /// </summary>
        protected override void Configure()
        {
            // Maps both directions so records and DTOs convert either way; unmatched member names
            // stay unset.
            Mapper.CreateMap<cysalinMemo, cysalinMemoDTO>();
            Mapper.CreateMap<cysalinMemoDTO, cysalinMemo>();
        }
    }
}
