/*
 * Defines the XML attribute names used in trade messages as public string constants, grouped by
 * record Type (1, 2, 30 and 31), plus a few general and shared order attributes. The generic names
 * F0, F1 and so on repeat across the groups with different meanings. Code reading a node therefore
 * has to take its constant from the group that matches that node's Type. The class has no
 * behaviour and holds only these names. Because the members are const, their values are compiled
 * into every assembly that uses them, so changing one means rebuilding those callers too.
 */
using System;

namespace TradeUtility
{
    /// <summary>
    /// 定義XML裡面所有的Tag屬性名稱
    /// </summary>
    public class TagDefine
    {
        //屬性Tag名稱---------------------
        public const string ATTR_COOKIE = "cookie";  //用來區分回傳的即時事件跟主動查詢
        /// <summary>
        /// err and msg sit with cookie outside every Type group, so they keep one meaning whatever
        /// Type a message carries.
        /// </summary>
        public const string ATTR_ERR = "err";        //錯誤代碼
        public const string ATTR_MSG = "msg";        //錯誤訊息
        //----------------------

        //Type=1 商品檔屬性Tag名稱---------------------
        public const string ATTR_TYPE1_F0 = "F0";            //市場別
        /// <summary>
        /// Type 1 and Type 2 both use F0 to F3 with different meanings. For example, F0 is the
        /// market kind in a Type 1 record but the update time in a Type 2 record.
        /// </summary>
        public const string ATTR_TYPE1_F1 = "F1";            //市場狀態
        public const string ATTR_TYPE1_F2 = "F2";            //市場代碼
        public const string ATTR_TYPE1_F3 = "F3";            //市場描述
        //----------------------

        //Type=2 幣別檔屬性Tag名稱---------------------
        public const string ATTR_TYPE2_F0 = "F0";            //更新時間
        public const string ATTR_TYPE2_F1 = "F1";            //幣別代號
        public const string ATTR_TYPE2_F2 = "F2";            //幣別名稱
        public const string ATTR_TYPE2_F3 = "F3";            //匯率
        //----------------------

        //共用屬性Tag名稱---------------------
        public const string ATTR_ORDERTIME = "OrderTime";    //成交時間 或 報價時間
        /// <summary>
        /// The Type value on a record picks which F group below gives the meaning of its F
        /// attributes; the groups are labelled 1, 2, 30 and 31.
        /// </summary>
        public const string ATTR_TYPE = "Type";              //訂單類型
        /// <summary>
        /// ActionType and UserQCancel carry the small numeric codes listed in their trailing
        /// comments, written as attribute text.
        /// </summary>
        public const string ATTR_ACTIONTYPE = "ActionType";  //動作類型。1=新增、2=修改、3=刪除
        public const string ATTR_USERQCANCEL = "UserQCancel";  //刪改單預約註記。1=預約、2=立即刪改
        public const string ATTR_NEWPT = "NewPT";            //新價格類型
        public const string ATTR_NEWPRICE = "NewPrice";      //新價格
        //----------------------

        //Type=30 股市屬性Tag名稱---------------------
        public const string ATTR_STK_F0 = "F0";              //總公司代號
        /// <summary>
        /// The stock and futures/options groups number their fields differently. Head office is F0
        /// for Type 30 but F1 for Type 31, and the order notice identifier is F7 versus F25.
        /// </summary>
        public const string ATTR_STK_F1 = "F1";              //商品代號
        public const string ATTR_STK_F2 = "F2";              //商品市場別。例如:TSE
        public const string ATTR_STK_F3 = "F3";              //商品狀態
        public const string ATTR_STK_F4 = "F4";              //商品價格乘數
        public const string ATTR_STK_F5 = "F5";              //商品數量乘數
        public const string ATTR_STK_F6 = "F6";              //搓合率
        public const string ATTR_STK_F7 = "F7";              //通知委託單識別碼
        public const string ATTR_STK_F8 = "F8";              //下單模式
        public const string ATTR_STK_F9 = "F9";              //買賣別
        public const string ATTR_STK_F10 = "F10";             //總委託量
        public const string ATTR_STK_F11 = "F11";             //成交數量
        public const string ATTR_STK_F15 = "F15";             //委託量
        public const string ATTR_STK_F16 = "F16";             //預約委託量
        public const string ATTR_STK_F18 = "F18";             //剩餘可委託量
        public const string ATTR_STK_F23 = "F23";             //委託時間
        public const string ATTR_STK_F26 = "F26";             //委託價格
        public const string ATTR_STK_F30 = "F30";             //商品英文名稱
        //----------------------

        //Type=31 期貨選擇權屬性Tag名稱---------------------
        public const string ATTR_TFX_F0 = "F0";              //交易日
        public const string ATTR_TFX_F1 = "F1";              //總公司代號
        public const string ATTR_TFX_F2 = "F2";              //商品代號1
        public const string ATTR_TFX_F3 = "F3";              //商品市場別。例如:TAIFEX
        public const string ATTR_TFX_F4 = "F4";              //商品狀態
        public const string ATTR_TFX_F5 = "F5";              //商品價格乘數
        public const string ATTR_TFX_F7 = "F7";              //搓合率
        public const string ATTR_TFX_F10 = "F10";             //買賣別
        public const string ATTR_TFX_F11 = "F11";             //委託量
        public const string ATTR_TFX_F12 = "F12";             //預約委託量
        public const string ATTR_TFX_F15 = "F15";             //委託時間
        public const string ATTR_TFX_F16 = "F16";             //委託價格
        public const string ATTR_TFX_F17 = "F17";             //商品英文名稱
        /// <summary>
        /// F18 to F20 describe a second product, which pairs with the ProductID2 and BS2 members
        /// sent in futures/options order requests.
        /// </summary>
        public const string ATTR_TFX_F18 = "F18";             //商品代號2
        public const string ATTR_TFX_F19 = "F19";             //商品市場別2
        public const string ATTR_TFX_F20 = "F20";             //商品狀態2
        public const string ATTR_TFX_F25 = "F25";             //通知委託單識別碼
        public const string ATTR_TFX_F28 = "F28";             //剩餘可委託量
        //----------------------
    }
}
