/*
 * Declares the memo repository contract that Global.asax binds to cysalinMemoRepository: reads by
 * a model, or with extra SELECT, WHERE and ORDER text, and writes that each return an int.
 */
namespace telraRa.Interface.Repository
{
    using System.Collections.Generic;
    using telraRa.Domain;

    /// <summary>
    /// ItsbMemoRepository
    /// </summary>
    public interface ItsbMemoRepository
    {
        IEnumerable<cysalinMemo> SelectData(cysalinMemo pDataModel);

        IEnumerable<cysalinMemo> SelectAnyData(string pSELECT, string pWHERE, string pORDER, cysalinMemo pDataModel);

        int InsertData(cysalinMemo pDataModel);

        int UpdateData(cysalinMemo pDataModel);

        int DeleteData(cysalinMemo pDataModel);
    }
}
