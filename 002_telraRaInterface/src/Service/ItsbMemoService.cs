namespace telraRa.Interface.Service
{
    using telraRa.Domain;
    using telraRa.Domain.DTOs;

    /// <summary>
    /// ItsbMemoService
    /// </summary>
    public interface ItsbMemoService
    {
        /// <summary>
        /// Deletes the memo matching both year and memo number, returning the count.
        /// </summary>
        int DeleteDataByKeys(int ptsbYear, int ptsbMemoNo);
    }
}
