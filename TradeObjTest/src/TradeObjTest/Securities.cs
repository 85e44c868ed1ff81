/*
 * Holds three security category codes as string constants, and the STOCK constant's value is "STK"
 * rather than its own name.
 */
namespace TradeObjTest
{
    public class Securities
    {
        /// <summary>
        /// 現股
        /// </summary>
        public const string STOCK = "STK";
        public const string TFX = "TFX";
        public const string ALL = "ALL";
    }
}
