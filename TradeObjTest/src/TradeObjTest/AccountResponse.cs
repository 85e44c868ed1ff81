using System;

namespace TradeObjTest
{
    /// <summary>
    /// 帳號的回傳參數列舉
    /// </summary>
    public enum AccountResponse
    {
        /// <summary>
        /// ID
        /// </summary>
        ID = 0,
        /// <summary>
        /// 姓名
        /// </summary>
        Name = 1,
        /// <summary>
        /// Values are field positions in an account record, so renumbering shifts which field each
        /// name reads.
        /// </summary>
        UID = 2,
        /// <summary>
        /// 類型
        /// </summary>
        Type = 3
    }
}
