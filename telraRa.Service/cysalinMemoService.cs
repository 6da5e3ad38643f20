/*
 * Stores, fetches, pages and deletes memo records keyed by year and memo number. AutoMapper
 * converts between cysalinMemoDTO and the cysalinMemo entity, and the injected repository does all
 * storage. Writes run inside a TransactionScope, so they commit only when Complete is reached; an
 * exception leaves the scope uncompleted, and disposing it rolls the work back. Saves call
 * CheckDataBeforeSave before mapping and CheckDataAfterSave after the repository call, so both
 * checks share the save's transaction. Paged searches first check the ORDER BY text against a
 * column list, then build a LIKE filter from the search dictionary and pass both to the
 * repository.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using telraRa.Interface.Repository;
using telraRa.Interface.Service;
using telraRa.Domain;
using telraRa.Domain.DTOs;
using Core;

namespace telraRa.Service
{
    public class cysalinMemoService : ItsbMemoService
    {
        private ItsbMemoRepository _cysalinMemoRepository;

        /// <summary>
        /// Column names that IsValidOrder accepts in an ORDER BY item, compared case-insensitively.
        /// The same ten names are the search keys GetSearchFilterSQL reads. A sort column missing
        /// here makes the whole order string fail, so a new column belongs both here and in the
        /// filter.
        /// </summary>
        private static readonly string[] _cysalinMemoColumns = new string[]
        {
            "cysalinYear", "cysalinMemoNo", "cysalinMemoName", "cysalinAliasNo",
            "cysalinCreateDTime", "cysalinCreateUser", "cysalinModifyDTime", "cysalinModifyUser",
            "cysalinType", "cysalinKind"
        };

        public cysalinMemoService(ItsbMemoRepository cysalinMemoRepository)
        {
            _cysalinMemoRepository = cysalinMemoRepository;
        }

        #region 儲存相關判斷及過帳

        /// <summary>
        /// 新增資料
        /// </summary>
        /// <param name="pDataModel">資料模型</param>
        /// <returns></returns>
        public int NewData(cysalinMemoDTO pDataModel)
        {
            // A default TransactionScope joins an ambient transaction if one exists and otherwise
            // starts one. The scope opened by CheckDataBeforeSave then joins this one.
            using (TransactionScope ts = new TransactionScope())
            {
                int vResultCount = 0;

                try
                {
                    // A null model skips every step, yet the scope still completes and 0 is
                    // returned rather than an exception.
                    if (pDataModel != null)
                    {
                        //CheckDataBeforeSave
                        CheckDataBeforeSave(pDataModel);

                        //Mapper To REAL_Model
                        cysalinMemo vDataModel = Mapper.Map<cysalinMemo>(pDataModel);

                        //InsertData
                        vResultCount += _cysalinMemoRepository.InsertData(vDataModel);

                        //CheckDataAfterSave
                        CheckDataAfterSave(pDataModel);
                    }

                    // Reached only if validation, mapping and insert all succeed. An exception
                    // skips it, so disposing the scope rolls the insert back.
                    ts.Complete();
                }
                catch (Exception)
                {
                    // Rethrows with the original stack trace. The using block still disposes the
                    // uncompleted scope.
                    throw;
                }

                return vResultCount;
            }
        }

        /// <summary>
        /// 編輯資料 update table By Keys
        /// </summary>
        /// <param name="pDataModel">資料模型</param>
        /// <param name="ptsbYearOld">key_舊值</param>
        /// <param name="ptsbMemoNoOld">key_舊值</param>
        /// <returns></returns>
        public int EditData(cysalinMemoDTO pDataModel, int ptsbYearOld, int ptsbMemoNoOld)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                int vResultCount = 0;

                try
                {
                    if (string.IsNullOrEmpty(ptsbYearOld.ToString())) throw new ArgumentNullException("ptsbYearOld");
                    if (string.IsNullOrEmpty(ptsbMemoNoOld.ToString())) throw new ArgumentNullException("ptsbMemoNoOld");

                    //抓出舊資料
                    cysalinMemo vOldModel = _cysalinMemoRepository.SelectData(new cysalinMemo()
                    {
                        cysalinYear = ptsbYearOld,
                        cysalinMemoNo = ptsbMemoNoOld,
                    }).FirstOrDefault();

                    // The old row is looked up by the old key pair, and only the first match is
                    // used. If no row matches, or the model is null, nothing is updated, the scope
                    // still completes and 0 is returned. Mapping into the fetched entity
                    // overwrites its mapped members, key fields included, with the DTO's values
                    // before UpdateData runs.
                    if (pDataModel != null && vOldModel != null)
                    {
                        //CheckDataBeforeSave
                        CheckDataBeforeSave(pDataModel);

                        //Model mapper DataModel
                        vOldModel = Mapper.Map<cysalinMemoDTO, cysalinMemo>(pDataModel, vOldModel);

                        //UpdateData
                        vResultCount += _cysalinMemoRepository.UpdateData(vOldModel);

                        //CheckDataAfterSave
                        CheckDataAfterSave(pDataModel);
                    }

                    ts.Complete();
                }
                catch (Exception)
                {
                    throw;
                }

                return vResultCount;
            }
        }

        /// <summary>
        /// 判斷是否通過儲存前檢查(DTO必須欄位及Table必填欄位)
        /// </summary>
        /// <param name="pDataModel">資料模型</param>
        public void CheckDataBeforeSave(cysalinMemoDTO pDataModel)
        {
            // The default option makes this scope join the NewData or EditData transaction when
            // called from them. A throw here leaves it incomplete, and the outer save fails with
            // it.
            using (TransactionScope ts = new TransactionScope())
            {
                try
                {
                    string vMsgString = string.Empty;
                    int vMsgCount = 1;

                    // Each failed check appends a numbered message, and the second and later ones
                    // start on a new line. If both checks fail, the text has two lines numbered 1
                    // and 2.
                    if (string.IsNullOrEmpty(pDataModel.cysalinYear.ToString()))
                    {
                        vMsgString += (!string.IsNullOrEmpty(vMsgString) ? Environment.NewLine : string.Empty) + string.Format("{0}. cysalinYear不得為空！", vMsgCount.ToString());
                        vMsgCount++;
                    }
                    if (string.IsNullOrEmpty(pDataModel.cysalinMemoNo.ToString()))
                    {
                        vMsgString += (!string.IsNullOrEmpty(vMsgString) ? Environment.NewLine : string.Empty) + string.Format("{0}. cysalinMemoNo不得為空！", vMsgCount.ToString());
                        vMsgCount++;
                    }

                    // All collected messages go out together in one plain Exception, so the check
                    // does not stop at the first failure.
                    if (!string.IsNullOrEmpty(vMsgString))
                    {
                        throw new Exception(vMsgString);
                    }

                    ts.Complete();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 判斷是否通過儲存後檢查(ps.扣帳...等等)
        /// </summary>
        /// <param name="pDataModel">資料模型</param>
        public void CheckDataAfterSave(cysalinMemoDTO pDataModel)
        {

        }

        #endregion 儲存相關判斷及過帳

        #region 取得資料方法

        /// <summary>
        /// 帶入搜尋字串的分頁查詢
        /// </summary>
        /// <param name="pSearchValue">傳入搜尋字串</param>
        /// <param name="pORDER">傳入特殊的Order把</param>
        /// <param name="pPageIndex">目前頁碼</param>
        /// <param name="pPageSize">每頁顯示筆數</param>
        /// <param name="pTotalCount">總筆數(out)</param>
        /// <returns>IEnumerable<cysalinMemoDTO></returns>
        public IEnumerable<cysalinMemoDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, string pORDER, int pPageIndex, int pPageSize, out int pTotalCount)
        {
            // pORDER reaches the repository as raw text, so an invalid order string is rejected
            // before any query runs. Null or blank passes.
            if (!IsValidOrder(pORDER)) throw new ArgumentException("pORDER");

            string vSQLFilter = GetSearchFilterSQL(pSearchValue);
            var vQuery = _cysalinMemoRepository.SelectAnyData("", vSQLFilter, pORDER, null);
            // pTotalCount counts every row matching the filter before paging, so callers can
            // derive the number of pages.
            pTotalCount = vQuery.Count();
            // pPageIndex is zero-based. Page 2 with size 10 skips 20 rows and takes rows 21 to 30.
            vQuery = vQuery.Skip(pPageIndex * pPageSize).Take(pPageSize);
            return Mapper.Map<IEnumerable<cysalinMemoDTO>>(vQuery);
        }

        /// <summary>
        /// 帶入搜尋字串的分頁查詢
        /// </summary>
        /// <param name="pSearchValue">傳入搜尋字串</param>
        /// <param name="pPageIndex">目前頁碼</param>
        /// <param name="pPageSize">每頁顯示筆數</param>
        /// <param name="pTotalCount">總筆數(out)</param>
        /// <returns>IEnumerable<cysalinMemoDTO></returns>
        public IEnumerable<cysalinMemoDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, int pPageIndex, int pPageSize, out int pTotalCount)
        {
            // The default order sorts by year ascending, then alias number descending. It passes
            // IsValidOrder because both names are in the column list once the A. prefix is
            // stripped.
            return SelectDataWithSearchByPage(pSearchValue, "A.cysalinYear,A.cysalinAliasNo DESC", pPageIndex, pPageSize, out pTotalCount);
        }

        /// <summary>
        /// 檢查排序字串是否僅包含本表欄位及 ASC/DESC
        /// </summary>
        /// <param name="pORDER">排序字串</param>
        /// <returns></returns>
        private static bool IsValidOrder(string pORDER)
        {
            // Null, empty or blank means no explicit order and is allowed.
            if (string.IsNullOrWhiteSpace(pORDER)) return true;

            foreach (string vItem in pORDER.Split(','))
            {
                // Each comma-separated item must be one or two words after splitting on
                // whitespace. For example, "A.cysalinYear DESC" passes, while "cysalinYear DESC
                // extra" fails.
                string[] vParts = vItem.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // An empty item has zero words and fails here, such as the one left by the
                // trailing comma in "cysalinYear,".
                if (vParts.Length < 1 || vParts.Length > 2) return false;

                string vColumn = vParts[0];
                // Only an "A." prefix is removed, in any letter case. Any other prefix stays on
                // the name and so fails the column lookup.
                if (vColumn.StartsWith("A.", StringComparison.OrdinalIgnoreCase)) vColumn = vColumn.Substring(2);
                if (!_cysalinMemoColumns.Contains(vColumn, StringComparer.OrdinalIgnoreCase)) return false;

                // A second word must be ASC or DESC in any case. So "cysalinType asc" passes and
                // "cysalinType DOWN" fails.
                if (vParts.Length == 2
                    && !string.Equals(vParts[1], "ASC", StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(vParts[1], "DESC", StringComparison.OrdinalIgnoreCase)) return false;
            }

            return true;
        }

        /// <summary>
        /// 取得搜尋條件字串
        /// </summary>
        /// <param name="pSearchValue">搜尋值</param>
        /// <returns></returns>
        private string GetSearchFilterSQL(Dictionary<string, string> pSearchValue)
        {
            string vSQLFilter = "";
            string vSearchKeyName;

            // A null or empty dictionary yields an empty string, the same empty filter
            // SelectAllData passes.
            if (pSearchValue != null && pSearchValue.Count > 0)
            {
                vSearchKeyName = "cysalinYear";
                // Keys outside the ten checked names are ignored, and a present key with an empty
                // value adds no clause. Key lookup uses the dictionary's own comparer.
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    // Each value becomes a contains-match with single quotes doubled. For example,
                    // cysalinMemoName "O'Neil" gives AND A.cysalinMemoName LIKE '%O''Neil%'
                    // followed by a new line. Clauses always start with AND and appear in this
                    // fixed key order, whatever order the dictionary holds.
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
                vSearchKeyName = "cysalinMemoNo";
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
                vSearchKeyName = "cysalinMemoName";
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
                vSearchKeyName = "cysalinAliasNo";
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
                vSearchKeyName = "cysalinCreateDTime";
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
                vSearchKeyName = "cysalinCreateUser";
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
                vSearchKeyName = "cysalinModifyDTime";
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
                vSearchKeyName = "cysalinModifyUser";
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
                vSearchKeyName = "cysalinType";
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
                vSearchKeyName = "cysalinKind";
                if (pSearchValue.ContainsKey(vSearchKeyName) && !string.IsNullOrEmpty(pSearchValue[vSearchKeyName]))
                {
                    vSQLFilter += "AND A." + vSearchKeyName + " LIKE '%" + pSearchValue[vSearchKeyName].Replace("'", "''") + "%' " + Environment.NewLine;
                }
            }

            // The result is either empty or one or more AND-prefixed clauses, each ending in a new
            // line.
            return vSQLFilter;
        }

        /// <summary>
        /// 取得所有資料
        /// </summary>
        /// <returns></returns>
        public IEnumerable<cysalinMemoDTO> SelectAllData()
        {
            // Empty filter and order strings ask the repository for every row, with no paging.
            return Mapper.Map<IEnumerable<cysalinMemoDTO>>(_cysalinMemoRepository.SelectAnyData("", "", "", null));
        }

        /// <summary>
        /// 取得資料 SelectData By Keys
        /// </summary>
        /// <param name="ptsbYear">key</param>
        /// <param name="ptsbMemoNo">key</param>
        /// <returns></returns>
        public IEnumerable<cysalinMemoDTO> SelectDataByKeys(int ptsbYear, int ptsbMemoNo)
        {
            if (string.IsNullOrEmpty(ptsbYear.ToString())) throw new ArgumentNullException("ptsbYear");
            if (string.IsNullOrEmpty(ptsbMemoNo.ToString())) throw new ArgumentNullException("ptsbMemoNo");

            // Fetches by the key pair and maps every returned row, so the result is a sequence
            // rather than a single record.
            return Mapper.Map<IEnumerable<cysalinMemoDTO>>(_cysalinMemoRepository.SelectData(new cysalinMemo()
            {
                cysalinYear = ptsbYear,
                cysalinMemoNo = ptsbMemoNo,
            }));
        }

        /// <summary>
        /// 刪除資料 DeleteData By Keys
        /// </summary>
        /// <param name="ptsbYear">key</param>
        /// <param name="ptsbMemoNo">key</param>
        /// <returns></returns>
        public int DeleteDataByKeys(int ptsbYear, int ptsbMemoNo)
        {
            if (string.IsNullOrEmpty(ptsbYear.ToString())) throw new ArgumentNullException("ptsbYear");
            if (string.IsNullOrEmpty(ptsbMemoNo.ToString())) throw new ArgumentNullException("ptsbMemoNo");

            // The key checks above run outside the scope, so only the delete is transactional, and
            // it joins any ambient transaction from the caller.
            using (TransactionScope ts = new TransactionScope())
            {
                int vResultCount = 0;

                try
                {
                    // Only the two key fields are set on the entity handed to DeleteData. The
                    // count it returns is passed back unchanged.
                    vResultCount = _cysalinMemoRepository.DeleteData(new cysalinMemo()
                    {
                        cysalinYear = ptsbYear,
                        cysalinMemoNo = ptsbMemoNo,
                    });

                    ts.Complete();
                }
                catch (Exception)
                {
                    throw;
                }

                return vResultCount;
            }
        }

        #endregion 取得資料方法

    }
}
