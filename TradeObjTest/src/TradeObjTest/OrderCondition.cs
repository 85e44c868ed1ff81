namespace TradeObjTest
{
    /// <summary>
    /// 委託單條件類別
    /// </summary>
    public class OrderCondition
    {
        /// <summary>
        /// 當日有效
        /// </summary>
        public const string ROD = "ROD";

        /// <summary>
        /// 立即成交否則取消
        /// </summary>
        public const string FOK = "FOK";

        /// <summary>
        /// 立即成交剩餘取消
        /// </summary>
        public const string IOC = "IOC";
    }
}
