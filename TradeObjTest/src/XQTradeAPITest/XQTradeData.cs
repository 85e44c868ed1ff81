/*
 * Declares the empty internal class XQTradeData and brings the TradeUtility tag constants into
 * scope.
 */
using TradeUtility;

namespace XQTradeAPITest
{
    class XQTradeData
    {
    }
}
