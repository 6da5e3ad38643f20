/*
 * Builds the parameterized SQL text for selecting, inserting, deleting and updating rows of the
 * cysalinMemo table, as protected overrides of GenericADORepository. The select, delete and update
 * statements filter on cysalinYear and cysalinMemoNo, and a null parameter switches its filter
 * off. Three of the statements are finished by extension methods that take caller-supplied clause
 * strings.
 */
using System;
using Core.Repository;
using MyLibrary;
using telraRa.Domain;
using telraRa.Interface.Repository;


namespace telraRa.Repository
{
    public class cysalinMemoRepository: GenericADORepository<cysalinMemo>, ItsbMemoRepository, IDisposable
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public cysalinMemoRepository(string pConnectionString, string pProviderName)
            : base(pConnectionString, pProviderName)
        {

        }


        #endregion
        #region SQL

        protected override string SelectSQL()
        {
			// Example: with @cysalinYear 2020 and @cysalinMemoNo null, every memo of year 2020 is
			// returned, sorted by year ascending and then cysalinAliasNo descending.
			String sql = @"
SELECT TOP 100 PERCENT *
    FROM cysalinMemo A
    WHERE 1 = 1
	AND (A.cysalinYear = @cysalinYear OR @cysalinYear IS NULL)
    AND (A.cysalinMemoNo = @cysalinMemoNo OR @cysalinMemoNo IS NULL)
    ORDER BY  A.cysalinYear ,A.cysalinAliasNo DESC
";
			return sql;

        }

		//利用時は１００％該当するのでWhereなし
        protected override string SelectAnySQL(string pSELECT,  string pWHERE, string pORDER)
        {
			
			String sql = @"
SELECT TOP 100 PERCENT *
    FROM cysalinMemo A
    WHERE 1 = 1
    ORDER BY  A.cysalinYear ,A.cysalinAliasNo DESC 
";
            return sql.SelectExtension(pSELECT,pWHERE,pORDER);
        }

        protected override string InsertSQL()
        {
			// Each VALUES parameter is named after the column it fills, so the statement needs one
			// parameter per column, ten in all.
			String sql = @"
INSERT INTO cysalinMemo
    ( cysalinYear,
cysalinMemoNo,
cysalinMemoName,
cysalinAliasNo,
cysalinCreateDTime,
cysalinCreateUser,
cysalinModifyDTime,
cysalinModifyUser,
cysalinType,
cysalinKind
)
VALUES
    (@cysalinYear,
@cysalinMemoNo,
@cysalinMemoName,
@cysalinAliasNo,
@cysalinCreateDTime,
@cysalinCreateUser,
@cysalinModifyDTime,
@cysalinModifyUser,
@cysalinType,
@cysalinKind
)
";
            return sql;

        }

        protected override string DeleteSQL(string pWHERE)
        {
            // With both parameters null, this condition alone matches every row of the table.
            string sql = @"
DELETE A
    FROM cysalinMemo A
    WHERE 1 = 1
	AND (A.cysalinYear = @cysalinYear OR @cysalinYear IS NULL)
AND (A.cysalinMemoNo = @cysalinMemoNo OR @cysalinMemoNo IS NULL)

";
            return sql.DeleteSqlExtension(pWHERE);
        }

        protected override string UpdateSQL(String  pSET, string pWHERE)
        {
            // The key columns are set from the same parameters the WHERE clause filters on, so a
            // matched row keeps its year and memo number when both are given.
            String sql = @"
UPDATE A
    SET cysalinYear = @cysalinYear,
cysalinMemoNo = @cysalinMemoNo,
cysalinMemoName = @cysalinMemoName,
cysalinAliasNo = @cysalinAliasNo,
cysalinCreateDTime = @cysalinCreateDTime,
cysalinCreateUser = @cysalinCreateUser,
cysalinModifyDTime = @cysalinModifyDTime,
cysalinModifyUser = @cysalinModifyUser,
cysalinType=@cysalinType,
cysalinKind=@cysalinKind

    FROM cysalinMemo A
    WHERE 1 = 1
	AND (A.cysalinYear = @cysalinYear OR @cysalinYear IS NULL)
AND (A.cysalinMemoNo = @cysalinMemoNo OR @cysalinMemoNo IS NULL)

";
            return sql.UpdateSqlExtension(pSET,pWHERE);
        }
        #endregion
    }
}
