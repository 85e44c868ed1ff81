namespace XQTradeAPITest
{
    /// <summary>
    /// Holds one market's connection state; nMarket values are bit flags, and the DAS value
    /// 0xFFFFFFFF is -1 when stored in this int.
    /// </summary>
    public class XQTradeApiConnectStatus
    {
        #region 市場種類
        //值           名稱
        //0             未知
        //1             TSE市場
        //2             TAIFEX市場
        //4             HK市場
        //8             US市場
        //16            CN市場
        //32            A股市場
        //0xFFFFFFFF    DAS
        #endregion

        #region 市場狀態
        //值           名稱
        //0             未知
        //1             連線更新完成
        //2             連線斷線
        #endregion
        public int nMarket { get; set; }
        public int nStatus { get; set; }
    }
}
