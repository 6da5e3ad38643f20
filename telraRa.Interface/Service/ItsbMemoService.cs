/*
 * Declares the operations for adding, editing, paging through, looking up and deleting memo
 * records carried as cysalinMemoDTO; a single record is addressed by a year and memo number pair.
 */
namespace telraRa.Interface.Service
{
    using System.Collections.Generic;
    using telraRa.Domain;
    using telraRa.Domain.DTOs;

    /// <summary>
    /// ItsbMemoService
    /// </summary>
    public interface ItsbMemoService
    {
        int NewData(cysalinMemoDTO pDataModel);

        /// <summary>
        /// The record's old year and memo number are passed apart from pDataModel.
        /// </summary>
        int EditData(cysalinMemoDTO pDataModel, int ptsbYearOld, int ptsbMemoNoOld);

        IEnumerable<cysalinMemoDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, string pORDER, int pPageIndex, int pPageSize, out int pTotalCount);

        IEnumerable<cysalinMemoDTO> SelectDataByKeys(int ptsbYear, int ptsbMemoNo);

        int DeleteDataByKeys(int ptsbYear, int ptsbMemoNo);
    }
}
