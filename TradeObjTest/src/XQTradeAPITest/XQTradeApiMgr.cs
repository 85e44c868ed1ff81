/*
 * Wraps a native trading library behind C# methods, each of which turns its arguments into one
 * JSON request sent through a single exported entry point. Init loads the library, obtains the
 * request and callback-registration exports as delegates, and registers CSharpCallBackFunctionImp,
 * which raises OnDataResponseEvent with an event ID and data text for each push. Init must succeed
 * first, because every request path runs CheckDLLStatus before calling out. GenerateJsonParam
 * writes the request envelope. Order, cancel and query calls go through SendRequest, which adds
 * AccountID and returns the raw reply. Setup and account calls parse the reply with
 * ParseJsonResultOK and judge it with IsResultOK.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using LitJson;

namespace XQTradeAPITest
{
    /// <summary>
    /// Each instance keeps its own library wrapper, delegates and event subscribers. Only the two
    /// JSON result helpers are static, since they need no instance state.
    /// </summary>
    public class XQTradeApiMgr
    {
        #region private 成員

        /// <summary>
        /// Init creates this before its IsInit check. After a failed load it is therefore non-null
        /// while both delegates stay null, and CheckDLLStatus reports just those two.
        /// </summary>
        private DllInvok m_XQTradeAPI;
        /// <summary>
        /// This is the entry point every action goes through: it takes the JSON text from
        /// GenerateJsonParam and hands the reply back through its out string. Only CheckXQApiPermit
        /// reads its bool return.
        /// </summary>
        private XQTradeCallFunctionAPI m_apiXQTradeCallFunction;
        /// <summary>
        /// Used once in Init to hand over the callback; CheckDLLStatus still requires it to be
        /// non-null.
        /// </summary>
        private SetCSharpCallbackFunctionAPI m_apiSetCSharpCallbackFunctionAPI;
        /// <summary>
        /// Keeps the delegate given to native code reachable for as long as this object lives. A
        /// delegate referenced only by native code can be garbage-collected, and the library's next
        /// callback would then call into a released thunk.
        /// </summary>
        private CSharpCallBackFunction fnKeepAliveCallBackFunction;

        #endregion

        #region delegate

        /// <summary>
        /// Signature of the callback the library calls: stdcall convention, with the incoming text
        /// marshalled as a BSTR. CSharpCallBackFunctionImp has to keep exactly this shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate string CSharpCallBackFunction([MarshalAs(UnmanagedType.BStr)] string sParam);

        /// <summary>
        /// Cdecl export that receives the callback. FunctionPtr makes the marshaller pass a native
        /// function pointer for the delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool SetCSharpCallbackFunctionAPI([MarshalAs(UnmanagedType.FunctionPtr)] CSharpCallBackFunction callbackPointer);

        /// <summary>
        /// Cdecl export used for every request. I1 reads the return value as a one-byte bool
        /// instead of the default four-byte Win32 BOOL, and the reply is taken back as a BSTR.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool XQTradeCallFunctionAPI(string sParam, [MarshalAs(UnmanagedType.BStr)] out string sResult);

        #endregion

        #region event

        /// <summary>
        /// nEventID is the parsed EventID, or 0 when it is missing or not an integer; sResponseData
        /// is the Data member of the pushed JSON.
        /// </summary>
        public delegate void OnDataResponse(int nEventID, string sResponseData);
        /// <summary>
        /// Handlers run synchronously inside the native callback, so the library does not get its
        /// return value until every handler has finished.
        /// </summary>
        public event OnDataResponse OnDataResponseEvent;

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sDLLPath">XQTradeAPI.dll的完整路徑</param>
        /// <param name="nErrCode"></param>
        /// <param name="sErrMsg"></param>
        /// <returns>true=成功，false=失敗</returns>
        public bool Init(string sDLLPath, ref int nErrCode, ref string sErrMsg)
        {     
            // Replaces any earlier wrapper. The path must lead to a library that exports the two
            // names looked up below.
            m_XQTradeAPI = new DllInvok(sDLLPath);

            // After a failed load nothing else is set and the ref error arguments keep their
            // passed values, so false is the only signal.
            if (!m_XQTradeAPI.IsInit())
            {
                return false;
            }

            // Stored in the field before registration so that this same instance stays referenced
            // while the library can still call it.
            fnKeepAliveCallBackFunction = new CSharpCallBackFunction(CSharpCallBackFunctionImp);

            // Both export names must match exactly, and the calling conventions declared on the
            // delegate types must agree with the exports.
            m_apiXQTradeCallFunction = (XQTradeCallFunctionAPI)m_XQTradeAPI.Invoke("XQTradeCallFunction", typeof(XQTradeCallFunctionAPI));
            m_apiSetCSharpCallbackFunctionAPI = (SetCSharpCallbackFunctionAPI)m_XQTradeAPI.Invoke("SetCSharpCallbackFunction", typeof(SetCSharpCallbackFunctionAPI));

            // Registration comes after both lookups. Init returns true without reading the bool
            // this call returns.
            m_apiSetCSharpCallbackFunctionAPI(fnKeepAliveCallBackFunction);

            return true;
        }

        private string CSharpCallBackFunctionImp(string sParam)
        {
            // Parses with message boxes enabled, so a malformed push can open a modal dialog from
            // inside the callback; a parse failure yields null here.
            var jsData = ParseJsonResultOK(sParam, "", true);

            int nEventID = 0;
            // TryParse leaves nEventID at 0 when EventID is absent or not an integer. For example,
            // "12" gives 12 and "12a" gives 0.
            int.TryParse(JsonUtil.GetJsonDataString(jsData, "EventID"), out nEventID);

            // Data is passed on as text without further parsing, so subscribers decode it
            // themselves.
            var sData = JsonUtil.GetJsonDataString(jsData, "Data");

            OnDataResponseEvent?.Invoke(nEventID, sData);

            // The string returned here goes back to the library, and it is always empty.
            return "";
        }

        public void Test()
        {
            // Diagnostic round trip: sends action Test with an empty Param object and shows the
            // raw reply in a message box.
            if (!CheckDLLStatus()) { return; }

            var sResult = string.Empty;

            var param = new Dictionary<string, string>();
            // The request text is {"Action":"Test","Param":{}}, and the bool return is ignored.
            m_apiXQTradeCallFunction(GenerateJsonParam("Test", param), out sResult);

            MessageBox.Show(sResult);
        }

        private bool CheckDLLStatus()
        {
            // Gathers every missing piece into one message instead of stopping at the first, so a
            // failed Init can list more than one.
            string sCheckErrMsg = "";
            // The three texts are joined with no separator. After a failed load, for example, the
            // message is the two delegate texts run together.
            if (m_XQTradeAPI == null) { sCheckErrMsg += "m_XQTradeAPI 初始化失敗"; }
            if (m_apiXQTradeCallFunction == null) { sCheckErrMsg += "m_apiXQTradeCallFunction 初始化失敗"; }
            if (m_apiSetCSharpCallbackFunctionAPI == null) { sCheckErrMsg += "m_apiSetCSharpCallbackFunctionAPI 初始化失敗"; }

            if (sCheckErrMsg.Length > 0)
            {
                // Shown on each guarded call, so every call made before a successful Init opens
                // its own dialog.
                MessageBox.Show(sCheckErrMsg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 初始化API環境
        /// </summary>
        /// <param name="strTradeDas">XQTradeDAS的連線資訊</param>
        /// <param name="nErrCode"></param>
        /// <param name="sErrMsg"></param>
        /// <returns>true=成功，false=失敗</returns>
        public bool InitDas(string strTradeDas, ref int nErrCode, ref string sErrMsg)
        {
            // Needs Init to have loaded the library; this call then sends the connection
            // information given by the caller.
            if (!CheckDLLStatus()) { return false; }

            string strResult = string.Empty;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("TradeDas", strTradeDas);

            // Sends {"Action":"Init","Param":{"TradeDas":strTradeDas}} with the connection text
            // unchanged.
            m_apiXQTradeCallFunction(GenerateJsonParam("Init", param), out strResult);

            // A null or empty reply counts as failure without showing any message.
            if (strResult == null || strResult.Length <= 0) { return false; }

            // A reply with no ResultOK counts as success. ResultOK 0 with an ErrorMsg also shows a
            // dialog before false is returned.
            return IsResultOK(ParseJsonResultOK(strResult, "Init"));
        }

        public void Fini()
        {
            // Sends action Fini with an empty Param, and discards both the reply and the return
            // value.
            if (!CheckDLLStatus()) { return; }

            string strResult = string.Empty;

            Dictionary<string, string> param = new Dictionary<string, string>();

            m_apiXQTradeCallFunction(GenerateJsonParam("Fini", param), out strResult);
        }

        /// <summary>
        /// 登入帳戶與商品檔服務
        /// </summary>
        /// <param name="sBrokerID">證券商代碼</param>
        /// <param name="sAccountUID">帳戶UID</param>
        /// <param name="sPWD">交易密碼</param>
        /// <param name="nErrCode"></param>
        /// <param name="sErrMsg">回傳登入失敗的原因</param>
        /// <returns>true=成功，false=失敗</returns>
        public bool Login(string sBrokerID, string sAccountUID, string sPWD, ref int nErrCode, ref string sErrMsg)
        {
            if (!CheckDLLStatus()) { return false; }

            string strResult = string.Empty;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("BrokerID", sBrokerID);
            param.Add("UID", sAccountUID);
            param.Add("Pwd", sPWD);

            // BrokerID, UID and Pwd are sent as the Param members of action Login.
            m_apiXQTradeCallFunction(GenerateJsonParam("Login", param), out strResult);

            if (strResult == null || strResult.Length <= 0) { return false; }

            // Message boxes are off here, so a refused login is reported only through the return
            // value and sErrMsg. A reply that is not JSON gives null.
            var js = ParseJsonResultOK(strResult, "Login", false);

            if (!IsResultOK(js))
            {
                // Only the error text is copied out; nErrCode keeps the value passed in.
                sErrMsg = JsonUtil.GetJsonDataString(js, "ErrorMsg");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 登出帳戶
        /// </summary>
        /// <param name="sAccountUID">帳戶UID</param>
        /// <returns>true=成功，false=失敗</returns>
        public bool Logout(string sAccountUID)
        {
            if (!CheckDLLStatus()) { return false; }

            string strResult;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("UID", sAccountUID);

            m_apiXQTradeCallFunction(GenerateJsonParam("Logout", param), out strResult);

            // true only means the request was sent after the DLL check passed, because the reply
            // is never examined.
            return true;
        }

        /// <summary>
        /// 取得已開通XQTrade交易API的證券往來戶資訊
        /// </summary>
        /// <param name="strUID">帳戶UID</param>
        /// <returns></returns>
        public int GetAccountCount(string strUID)
        {
            if (!CheckDLLStatus()) { return 0; }

            string strResult = string.Empty;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("UID", strUID);
                        
            // Unlike most actions, this reply is read as a bare integer rather than as JSON.
            m_apiXQTradeCallFunction(GenerateJsonParam("GetAccountCount", param), out strResult);

            int nResult = 0;
            if (strResult != null && strResult.Length > 0)
            {
                // TryParse leaves 0 for anything non-numeric. For example, "3" gives 3, while an
                // object reply such as {"Count":3} gives 0.
                int.TryParse(strResult, out nResult);
            }

            return nResult;
        }

        /// <summary>
        /// 取得已開通XQTrade交易API的證券往來戶資訊
        /// </summary>
        /// <param name="strUID">帳戶UID</param>
        /// <returns></returns>
        public string GetAccount(int nIdx, string strUID)
        {
            if (!CheckDLLStatus()) { return ""; }

            string strResult = string.Empty;

            Dictionary<string, string> param = new Dictionary<string, string>();
            // No range check happens here. The index goes out as decimal text, for example 0
            // becomes "0".
            param.Add("Index", nIdx.ToString());
            param.Add("UID", strUID);

            m_apiXQTradeCallFunction(GenerateJsonParam("GetAccount", param), out strResult);

            if (strResult == null || strResult.Length <= 0) { return ""; }

            // Returns the Account member of the parsed reply, with error dialogs left enabled for
            // this call.
            return JsonUtil.GetJsonDataString(ParseJsonResultOK(strResult, "GetAccount"), "Account");
        }

        /// <summary>
        /// 取得XQTrade交易API帳戶陣列
        /// </summary>
        /// <param name="strUID">帳戶UID</param>
        /// <returns></returns>
        public string GetAccountList(string strUID)
        {
            if (!CheckDLLStatus()) { return ""; }

            string strResult = string.Empty;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("UID", strUID);
            
            m_apiXQTradeCallFunction(GenerateJsonParam("GetAccountList", param), out strResult);

            if (strResult == null || strResult.Length <= 0) { return ""; }

            // Returns the AccountList member as one string and leaves its inner format to the
            // caller.
            return JsonUtil.GetJsonDataString(ParseJsonResultOK(strResult, "GetAccountList"), "AccountList");
        }

        /// <summary>
        /// SetLotSizeData
        /// </summary>
        /// <param name="strLotSizeData"></param>
        /// <returns></returns>
        public bool SetLotSizeData(string strLotSizeData)
        {
            if (!CheckDLLStatus()) { return false; }

            string strResult = string.Empty;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("LotSizeData", strLotSizeData);
            // The lot size text is forwarded unchanged as LotSizeData.
            m_apiXQTradeCallFunction(GenerateJsonParam("SetLotSizeData", param), out strResult);

            if (strResult == null || strResult.Length <= 0) { return false; }

            // Follows IsResultOK: a missing ResultOK passes, and 0 or below fails.
            return IsResultOK(ParseJsonResultOK(strResult, "SetLotSizeData"));
        }

        /// <summary>
        /// 設定Echo型態
        /// </summary>
        /// <param name="nCmdType">指令類型。 1=重送Key值的指令類型、2=撤改單Key值的指令類型</param>
        /// <param name="nEchoType">Echo類型。 0=只回傳ErrCode、1=ErrCode與ErrMsg、2=ErrCode與Echo</param>
        /// <returns></returns>
        public bool SetEchoType(int nCmdType, int nEchoType)
        {
            if (!CheckDLLStatus()) { return false; }

            string strResult = string.Empty;

            Dictionary<string, string> param = new Dictionary<string, string>();
            // Both codes go out as decimal text. Their allowed values, listed in the summary, are
            // not checked before sending.
            param.Add("CmdType", nCmdType.ToString());
            param.Add("EchoType", nEchoType.ToString());
            m_apiXQTradeCallFunction(GenerateJsonParam("SetEchoType", param), out strResult);

            if (strResult == null || strResult.Length <= 0) { return false; }

            return IsResultOK(ParseJsonResultOK(strResult, "SetEchoType"));
        }


        /// <summary>
        /// 查詢帳戶下的委託單、成交單或部位
        /// </summary>
        /// <param name="sAction">Action</param>
        /// <param name="sAccountID">帳號(BrokerID-UID-AccountNumber)</param>
        /// <param name="nForceQuery">強制重查</param>
        /// <param name="sTT">TT</param>
        /// <returns></returns>
        private string GeneralQueryOrderMatchPosition(string sAction, string sAccountID, int nForceQuery, string sTT)
        {
            // Shared by every query wrapper. ForceQuery goes out as text, TT is "" from all
            // callers in this class, and SendRequest then adds AccountID.
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add("ForceQuery", nForceQuery.ToString());
            dicParam.Add("TT", sTT);
            // The raw reply is returned unparsed, so a ResultOK failure is neither shown nor
            // detected here.
            return SendRequest(sAction, sAccountID, dicParam);
        }

        /// <summary>
        /// 發送指令
        /// </summary>
        /// <param name="sAction"></param>
        /// <param name="sAccountID"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private string SendRequest(string sAction, string sAccountID, Dictionary<string, string> param)
        {
            // Every order, cancel and query call ends here. If the library is not ready, it shows
            // the CheckDLLStatus dialog and returns "".
            if (!CheckDLLStatus()) { return ""; }

            // A null dictionary becomes an empty one, so every request carries at least AccountID.
            if (null == param) { param = new Dictionary<string, string>(); }

            // Adds into the caller's dictionary. Dictionary.Add throws ArgumentException if
            // AccountID is already a key, which matters for the caller-supplied parameters of
            // MIX_QueryData.
            param.Add("AccountID", sAccountID);

            string strResult = string.Empty;
            // The bool return is dropped and only the reply text reaches the caller.
            m_apiXQTradeCallFunction(GenerateJsonParam(sAction, param), out strResult);

            // Callers parse this text themselves; it is not checked here for null or emptiness.
            return strResult;
        }

        #region [Stock API] 股票--------------------------------------------------------------

        /// <summary>
        /// [股票] 下單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT">網路來源別</param>
        /// <param name="nOT">下單方式</param>
        /// <param name="nBS">買賣別</param>
        /// <param name="sProductID">商品名稱</param>
        /// <param name="nQty">數量</param>
        /// <param name="nPriceType">下單價格類型</param>
        /// <param name="sPrice">委託價</param>
        /// <param name="sEmergingBroker">總公司代號</param>
        /// <param name="nPayType">付款方式</param>
        /// <param name="nCond">委託條件別</param>
        /// <returns></returns>
        public string Stock_NewOrder
        (
            string sAccountID,
            int nTradeDate, int nTT, int nOT, int nBS, string sProductID, int nQty, int nPriceType, string sPrice,
            string sEmergingBroker, int nPayType, int nCond,
            int nPreOrder
        )
        {
            // Every argument becomes a string Param member. Integers go out as decimal text, for
            // example nQty 1000 becomes "1000", while sPrice is sent exactly as the caller formats
            // it.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("TradeDate", nTradeDate.ToString());
            param.Add("TT", nTT.ToString());
            param.Add("OT", nOT.ToString());
            param.Add("BS", nBS.ToString());
            param.Add("ProductID", sProductID);
            param.Add("Qty", nQty.ToString());
            param.Add("PriceType", nPriceType.ToString());
            param.Add("Price", sPrice);
            param.Add("PreOrder", nPreOrder.ToString());
            param.Add("EmergingBroker", sEmergingBroker);
            param.Add("PayType", nPayType.ToString());
            param.Add("Cond", nCond.ToString());
            // The action is Stock_NewOrder, with an underscore. The stock queries use spellings
            // without one, such as StockQueryOrder, so each name is sent exactly as written.
            return SendRequest("Stock_NewOrder", sAccountID, param);
        }

        /// <summary>
        /// [股票] 修改委託單數量
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="nOT"></param>
        /// <param name="sOID"></param>
        /// <param name="sOrderNo"></param>
        /// <param name="sStockID"></param>
        /// <param name="nBS"></param>
        /// <param name="nQty"></param>
        /// <param name="nQCurrent"></param>
        /// <param name="nQMatch"></param>
        /// <param name="nPreOrder"></param>
        /// <param name="nNewPT"></param>
        /// <param name="sNewPrice"></param>
        /// <param name="nNewCond"></param>
        /// <param name="sOrgPrice"></param>
        /// <param name="nOrgPriceType"></param>
        /// <param name="nOrgQty"></param>
        /// <returns></returns>
        public string Stock_ModifyOrderVol
        (
            string sAccountID, 
            int nTradeDate, int nTT, int nOT, string sOID, string sOrderNo, string sStockID, int nBS, int nQty, 
            int nQCurrent, int nQMatch, int nPreOrder,
            int nNewPT, string sNewPrice, int nNewCond,
            string sOrgPrice, int nOrgPriceType, int nOrgQty
        )
        {
            // Type "0" selects a quantity change. All other arguments pass through in the same
            // order.
            return Stock_ModifyOrder
            (
                "0", 
                sAccountID, 
                nTradeDate, nTT, nOT, sOID, sOrderNo, sStockID, nBS, nQty, 
                nQCurrent, nQMatch, nPreOrder,
                nNewPT, sNewPrice, nNewCond,
                sOrgPrice, nOrgPriceType, nOrgQty
            );
        }

        /// <summary>
        /// [股票] 修改委託單價格
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="nOT"></param>
        /// <param name="sOID"></param>
        /// <param name="sOrderNo"></param>
        /// <param name="sStockID"></param>
        /// <param name="nBS"></param>
        /// <param name="nQty"></param>
        /// <param name="nQCurrent"></param>
        /// <param name="nQMatch"></param>
        /// <param name="nPreOrder"></param>
        /// <param name="nNewPT"></param>
        /// <param name="sNewPrice"></param>
        /// <param name="nNewCond"></param>
        /// <param name="sOrgPrice"></param>
        /// <param name="nOrgPriceType"></param>
        /// <param name="nOrgQty"></param>
        /// <returns></returns>
        public string Stock_ModifyOrderPrice
        (
            string sAccountID,
            int nTradeDate, int nTT, int nOT, string sOID, string sOrderNo, string sStockID, int nBS, int nQty,
            int nQCurrent, int nQMatch, int nPreOrder,
            int nNewPT, string sNewPrice, int nNewCond,
            string sOrgPrice, int nOrgPriceType, int nOrgQty
        )
        {
            // Type "2" selects a price change. The argument list is identical to the quantity
            // variant, and only the type code differs.
            return Stock_ModifyOrder
            (
                "2",
                sAccountID,
                nTradeDate, nTT, nOT, sOID, sOrderNo, sStockID, nBS, nQty,
                nQCurrent, nQMatch, nPreOrder,
                nNewPT, sNewPrice, nNewCond,
                sOrgPrice, nOrgPriceType, nOrgQty
            );
        }

        /// <summary>
        /// [股票] 刪單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="nOT"></param>
        /// <param name="sOID"></param>
        /// <param name="sOrderNo"></param>
        /// <param name="sStockID"></param>
        /// <param name="nBS"></param>
        /// <param name="nQty"></param>
        /// <param name="nQCurrent"></param>
        /// <param name="nQMatch"></param>
        /// <param name="nPreOrder"></param>
        /// <returns></returns>
        public string Stock_CancelOrder
        (
            string sAccountID,
            int nTradeDate, int nTT, int nOT, string sOID, string sOrderNo, string sStockID, int nBS, int nQty,
            int nQCurrent, int nQMatch, int nPreOrder
        )
        {
            // Type "1" routes to action Stock_CancelOrder. The original price, price type and
            // quantity also go out as "", 0 and 0.
            return Stock_ModifyOrder
            (
                "1",
                sAccountID,
                nTradeDate, nTT, nOT, sOID, sOrderNo, sStockID, nBS, nQty,
                nQCurrent, nQMatch, nPreOrder,
                0, "", 0,                   //控制刪修類型=刪單時，不用帶
                "", 0, 0
            );
        }

        /// <summary>
        /// [股票] 修改委託單
        /// </summary>
        /// <param name="sModifyCancelType">控制刪修類型: 0=修改數量、1=刪單、2=修改價格</param>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="nOT"></param>
        /// <param name="sOID"></param>
        /// <param name="sOrderNo"></param>
        /// <param name="sStockID"></param>
        /// <param name="nBS"></param>
        /// <param name="nQty"></param>
        /// <param name="nQCurrent"></param>
        /// <param name="nQMatch"></param>
        /// <param name="nPreOrder"></param>
        /// <param name="nNewPT"></param>
        /// <param name="sNewPrice"></param>
        /// <param name="nNewCond"></param>
        /// <param name="sOrgPrice"></param>
        /// <param name="nOrgPriceType"></param>
        /// <param name="nOrgQty"></param>
        /// <returns></returns>
        private string Stock_ModifyOrder
        (
            string sModifyCancelType,
            string sAccountID,
            int nTradeDate, int nTT, int nOT, string sOID, string sOrderNo, string sStockID, int nBS, int nQty,
            int nQCurrent, int nQMatch, int nPreOrder,
            int nNewPT, string sNewPrice, int nNewCond,
            string sOrgPrice, int nOrgPriceType, int nOrgQty
        )
        {
            // Any code other than "0", "1" or "2" returns "" before the library is touched, so a
            // bad code shows no dialog.
            if (sModifyCancelType != "0" && sModifyCancelType != "1" && sModifyCancelType != "2")
            {
                return "";
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            // All fields are sent for every type; ModifyType is what tells the receiver which of
            // them apply.
            param.Add("ModifyType", sModifyCancelType);
            param.Add("TradeDate", nTradeDate.ToString());
            param.Add("TT", nTT.ToString());
            param.Add("OT", nOT.ToString());
            param.Add("OID", sOID);
            param.Add("OrderNo", sOrderNo);
            param.Add("ProductID", sStockID);
            param.Add("BS", nBS.ToString());
            param.Add("Qty", nQty.ToString());
            param.Add("QCurrent", nQCurrent.ToString());
            param.Add("QMatch", nQMatch.ToString());
            param.Add("PreOrder", nPreOrder.ToString());
            // The original order values are sent next to the new ones; for a cancel they are "",
            // "0" and "0".
            param.Add("OrgPrice", sOrgPrice);
            param.Add("OrgPT", nOrgPriceType.ToString());
            param.Add("OrgQty", nOrgQty.ToString());

            // The new price settings; for a cancel they arrive as "", "0" and "0".
            param.Add("Price", sNewPrice);
            param.Add("PriceType", nNewPT.ToString());
            param.Add("Cond", nNewCond.ToString());

            string sAction = string.Empty;
            // Codes 0 and 2 share one action, so the receiver can tell a quantity change from a
            // price change only by ModifyType.
            if (sModifyCancelType == "0" || sModifyCancelType == "2") { sAction = "Stock_ModifyOrder"; }      //修改數量或價格
            else if (sModifyCancelType == "1") { sAction = "Stock_CancelOrder"; }      //刪單

            return SendRequest(sAction, sAccountID, param);
        }

        /// <summary>
        /// [股票] 查詢帳戶下所有委託單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nForceQuery"></param>
        /// <returns></returns>
        public string Stock_QueryOrder(string sAccountID, int nForceQuery)
        {
            // Stock queries send ForceQuery with an empty TT under StockQuery-prefixed action
            // names.
            return GeneralQueryOrderMatchPosition("StockQueryOrder", sAccountID, nForceQuery, "");
        }

        /// <summary>
        /// [股票] 查詢帳戶下所有成交單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nForceQuery"></param>
        /// <returns></returns>
        public string Stock_QueryMatch(string sAccountID, int nForceQuery)
        {
            return GeneralQueryOrderMatchPosition("StockQueryMatch", sAccountID, nForceQuery, "");
        }

        /// <summary>
        /// [股票] 查詢帳戶下所有部位庫存
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nForceQuery"></param>
        /// <returns></returns>
        public string Stock_QueryPosition(string sAccountID, int nTradeDate, int nForceQuery)
        {
            return GeneralQueryOrderMatchPosition("StockQueryPosition", sAccountID, nForceQuery, "");
        }

        #endregion

        #region [Futures/Option API] 期貨/選擇權--------------------------------------------------------------

        /// <summary>
        /// [期貨/選擇權] 下單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="sProductID1"></param>
        /// <param name="nBS1"></param>
        /// <param name="nPriceType"></param>
        /// <param name="sPrice"></param>
        /// <param name="nQty"></param>
        /// <param name="nOffset"></param>
        /// <param name="nCond"></param>
        /// <param name="sProductID2"></param>
        /// <param name="nBS2"></param>
        /// <param name="nPreOrder"></param>
        /// <returns></returns>
        public string FutOpt_NewOrder
        (
            string sAccountID,
            int nTradeDate, int nTT, string sProductID1, int nBS1, int nPriceType, string sPrice, int nQty, 
            int nOffset, int nCond, string sProductID2, int nBS2, int nPreOrder
        )
        {
            // A futures/options order always includes the second-leg members ProductID2 and BS2.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("TradeDate", nTradeDate.ToString());
            param.Add("TT", nTT.ToString());
            param.Add("ProductID", sProductID1);
            param.Add("BS", nBS1.ToString());
            param.Add("PriceType", nPriceType.ToString());
            param.Add("Price", sPrice);
            param.Add("Qty", nQty.ToString());
            param.Add("Offset", nOffset.ToString());
            param.Add("Cond", nCond.ToString());
            // ToString on a null sProductID2 throws NullReferenceException, so a single-leg order
            // must pass "" rather than null.
            param.Add("ProductID2", sProductID2.ToString());
            param.Add("BS2", nBS2.ToString());
            param.Add("PreOrder", nPreOrder.ToString());
            // The action FutOptNewOrder has no underscore, unlike Stock_NewOrder.
            return SendRequest("FutOptNewOrder", sAccountID, param);
        }

        /// <summary>
        /// [期貨/選擇權] 修改委託單數量
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="sOID"></param>
        /// <param name="sOrderNo"></param>
        /// <param name="nQty"></param>
        /// <param name="nQCurrent"></param>
        /// <param name="nQMatch"></param>
        /// <param name="nPreOrder"></param>
        /// <param name="nNewPT"></param>
        /// <param name="sNewPrice"></param>
        /// <param name="nNewCond"></param>
        /// <param name="sPoductID1"></param>
        /// <param name="sPoductID2"></param>
        /// <param name="nBS1"></param>
        /// <param name="nBS2"></param>
        /// <param name="nOrgCond"></param>
        /// <param name="nOrgOffset"></param>
        /// <returns></returns>
        public string FutOpt_ModifyOrderVol
        (
            string sAccountID,
            int nTradeDate, string sOID, string sOrderNo, int nQty, int nTT, int nQCurrent, int nQMatch, int nPreOrder, 
            int nNewPT, string sNewPrice, int nNewCond, 
            string sPoductID1, string sPoductID2, int nBS1, int nBS2, int nOrgCond, int nOrgOffset
        )
        {
            // The argument order differs from the stock wrappers: OID, OrderNo and Qty come before
            // TT. Type "0" selects a quantity change.
            return FutOpt_ModifyOrder
            (
                "0",
                sAccountID,
                nTradeDate,  sOID, sOrderNo, nQty, nTT, nQCurrent, nQMatch, nPreOrder,
                nNewPT, sNewPrice, nNewCond,
                sPoductID1, sPoductID2, nBS1, nBS2, nOrgCond, nOrgOffset
            );
        }

        /// <summary>
        /// [期貨/選擇權] 修改委託單價格
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="sOID"></param>
        /// <param name="sOrderNo"></param>
        /// <param name="nQty"></param>
        /// <param name="nQCurrent"></param>
        /// <param name="nQMatch"></param>
        /// <param name="nPreOrder"></param>
        /// <param name="nNewPT"></param>
        /// <param name="sNewPrice"></param>
        /// <param name="nNewCond"></param>
        /// <param name="sPoductID1"></param>
        /// <param name="sPoductID2"></param>
        /// <param name="nBS1"></param>
        /// <param name="nBS2"></param>
        /// <param name="nOrgCond"></param>
        /// <param name="nOrgOffset"></param>
        /// <returns></returns>
        public string FutOpt_ModifyOrderPrice
        (
            string sAccountID,
            int nTradeDate, string sOID, string sOrderNo, int nQty, int nTT, int nQCurrent, int nQMatch, int nPreOrder,
            int nNewPT, string sNewPrice, int nNewCond,
            string sPoductID1, string sPoductID2, int nBS1, int nBS2, int nOrgCond, int nOrgOffset
        )
        {
            // Type "2" selects a price change, with the same argument list as the quantity
            // variant.
            return FutOpt_ModifyOrder
            (
                "2",
                sAccountID,
                nTradeDate, sOID, sOrderNo, nQty, nTT, nQCurrent, nQMatch, nPreOrder,
                nNewPT, sNewPrice, nNewCond,
                sPoductID1, sPoductID2, nBS1, nBS2, nOrgCond, nOrgOffset
            );
        }

        /// <summary>
        /// [期貨/選擇權] 刪單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="sOID"></param>
        /// <param name="sOrderNo"></param>
        /// <param name="nQty"></param>
        /// <param name="nQCurrent"></param>
        /// <param name="nQMatch"></param>
        /// <param name="nPreOrder"></param>
        /// <param name="sPoductID1"></param>
        /// <param name="sPoductID2"></param>
        /// <param name="nBS1"></param>
        /// <param name="nBS2"></param>
        /// <param name="nOrgCond"></param>
        /// <param name="nOrgOffset"></param>
        /// <returns></returns>
        public string FutOpt_CancelOrder
        (
            string sAccountID,
            int nTradeDate, string sOID, string sOrderNo, int nQty, int nTT, int nQCurrent, int nQMatch, int nPreOrder, 
            string sPoductID1, string sPoductID2, int nBS1, int nBS2, 
            int nOrgCond, int nOrgOffset
        )
        {
            // Type "1" routes to FutOptCancelOrder. Unlike the stock cancel, the products, sides,
            // original condition and offset are still passed through.
            return FutOpt_ModifyOrder
            (
                "1",
                sAccountID,
                nTradeDate, sOID, sOrderNo, nQty, nTT, nQCurrent, nQMatch, nPreOrder,
                0, "", 0,       //控制刪修類型=刪單時，不用帶
                sPoductID1, sPoductID2, nBS1, nBS2, nOrgCond, nOrgOffset
            );
        }

        /// <summary>
        /// [期貨/選擇權] 修改委託單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="sOID"></param>
        /// <param name="sOrderNo"></param>
        /// <param name="nQty"></param>
        /// <param name="nQCurrent"></param>
        /// <param name="nQMatch"></param>
        /// <param name="nPreOrder"></param>
        /// <param name="nNewPT"></param>
        /// <param name="sNewPrice"></param>
        /// <param name="nNewCond"></param>
        /// <param name="sPoductID1"></param>
        /// <param name="sPoductID2"></param>
        /// <param name="nBS1"></param>
        /// <param name="nBS2"></param>
        /// <param name="nOrgCond"></param>
        /// <param name="nOrgOffset"></param>
        /// <returns></returns>
        private string FutOpt_ModifyOrder
        (
            string sModifyCancelType,
            string sAccountID,
            int nTradeDate, string sOID, string sOrderNo, int nQty, int nTT, int nQCurrent, int nQMatch, int nPreOrder, 
            int nNewPT, string sNewPrice, int nNewCond,
            string sPoductID1, string sPoductID2, int nBS1, int nBS2, 
            int nOrgCond, int nOrgOffset
        )
        {
            // Same gate as the stock variant: an unknown code returns "" with no dialog.
            if (sModifyCancelType != "0" && sModifyCancelType != "1" && sModifyCancelType != "2")
            {
                return "";
            }
                        
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Same envelope as the stock modify but without OT or the original price and quantity.
            // Instead it carries the second leg plus the original condition and offset.
            param.Add("ModifyType", sModifyCancelType);
            param.Add("TradeDate", nTradeDate.ToString());
            param.Add("OID", sOID);
            param.Add("OrderNo", sOrderNo);
            param.Add("Qty", nQty.ToString());
            param.Add("TT", nTT.ToString());
            param.Add("QCurrent", nQCurrent.ToString());
            param.Add("QMatch", nQMatch.ToString());
            param.Add("PreOrder", nPreOrder.ToString());

            // The new price settings; a cancel sends PriceType "0", Price "" and Cond "0".
            param.Add("PriceType", nNewPT.ToString());
            param.Add("Price", sNewPrice);
            param.Add("Cond", nNewCond.ToString());
            param.Add("ProductID", sPoductID1);
            param.Add("ProductID2", sPoductID2);
            param.Add("BS", nBS1.ToString());
            param.Add("BS2", nBS2.ToString());
            param.Add("OrgCond", nOrgCond.ToString());
            param.Add("OrgOffset", nOrgOffset.ToString());

            string sAction = string.Empty;
            // Quantity and price changes share FutOptModifyOrder, so ModifyType alone tells them
            // apart.
            if (sModifyCancelType == "0" || sModifyCancelType == "2") { sAction = "FutOptModifyOrder"; }      //修改數量或價格
            else if (sModifyCancelType == "1") { sAction = "FutOptCancelOrder"; }      //刪單

            return SendRequest(sAction, sAccountID, param);
        }

        /// <summary>
        /// [期貨/選擇權] 查詢帳戶下所有委託單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nForceQuery"></param>
        /// <returns></returns>
        public string FutOpt_QueryOrder(string sAccountID, int nForceQuery)
        {
            // Futures/options queries use FutOpt-prefixed action names without underscores, while
            // the Hong Kong queries below use bare names.
            return GeneralQueryOrderMatchPosition("FutOptQueryOrder", sAccountID, nForceQuery, "");
        }

        /// <summary>
        /// [期貨/選擇權] 查詢帳戶下所有成交單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nForceQuery"></param>
        /// <returns></returns>
        public string FutOpt_QueryMatch(string sAccountID, int nForceQuery)
        {
            return GeneralQueryOrderMatchPosition("FutOptQueryMatch", sAccountID, nForceQuery, "");
        }

        /// <summary>
        /// [期貨/選擇權] 查詢帳戶下所有口數
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nForceQuery"></param>
        /// <returns></returns>
        public string FutOpt_QueryOI(string sAccountID, int nTradeDate, int nForceQuery)
        {
            return GeneralQueryOrderMatchPosition("FutOptQueryOI", sAccountID, nForceQuery, "");
        }

        #endregion

        #region [Hong Kong API] 港股--------------------------------------------------------------

        /// <summary>
        /// [港股] 下單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT">網路來源別</param>
        /// <param name="nOT">下單方式</param>
        /// <param name="nBS">買賣別</param>
        /// <param name="sStockID">商品名稱</param>
        /// <param name="nQty">數量</param>
        /// <param name="nPriceType">下單價格類型</param>
        /// <param name="sPrice">委託價</param>
        /// <param name="nSettleCurrency">幣別</param>
        /// <returns></returns>
        public string HK_NewOrder
        (
            string sAccountID,
            int nTradeDate, int nTT, int nOT, int nBS, string sStockID, int nQty, int nPriceType, string sPrice, 
            int nSettleCurrency
        )
        {
            // The listed arguments become Param members, and five more members are added as empty
            // strings.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("TradeDate", nTradeDate.ToString());
            param.Add("TT", nTT.ToString());
            param.Add("OT", nOT.ToString());
            param.Add("BS", nBS.ToString());
            param.Add("ProductID", sStockID);
            param.Add("Qty", nQty.ToString());
            param.Add("PriceType", nPriceType.ToString());
            // sPrice.ToString() throws on null, so callers must pass "" rather than null.
            param.Add("Price", sPrice.ToString());
            param.Add("SettleCurrency", nSettleCurrency.ToString());
            // PriceStop and the four IB-prefixed members always go out empty from this method.
            param.Add("PriceStop", "");
            param.Add("IBPT", "");
            param.Add("IBCond", "");
            param.Add("IBCate", "");
            param.Add("IBConID", "");

            return SendRequest("HK_NewOrder", sAccountID, param);
        }

        /// <summary>
        /// [港股] 修改委託單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nTT"></param>
        /// <param name="nOT"></param>
        /// <param name="sOID"></param>
        /// <param name="sStockID"></param>
        /// <param name="nBS"></param>
        /// <param name="nBeforeQty">修改前數量</param>
        /// <param name="nAfterQty">修改後數量</param>
        /// <param name="nPreOrder"></param>
        /// <param name="nSettleCurrency"></param>
        /// <returns></returns>
        public string HK_ModifyOrder
        (
            string sAccountID,
            int nTradeDate, int nTT, int nOT, string sOID, string sStockID, int nBS, int nBeforeQty, int nAfterQty, 
            int nPreOrder, int nSettleCurrency
        )
        {
            // A Hong Kong modify carries no type code, and no separate cancel action exists in
            // this region.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("TradeDate", nTradeDate.ToString());
            param.Add("TT", nTT.ToString());
            param.Add("OT", nOT.ToString());
            param.Add("OID", sOID);
            param.Add("ProductID", sStockID);
            param.Add("BS", nBS.ToString());
            // nBeforeQty is sent as OrgQty and nAfterQty as Qty. For example, changing 500 to 300
            // sends OrgQty "500" and Qty "300".
            param.Add("OrgQty", nBeforeQty.ToString());
            param.Add("Qty", nAfterQty.ToString());
            param.Add("PreOrder", nPreOrder.ToString());
            // OrderNo, QMatch, the IB members and Price always go out empty, so OID is the only
            // order identifier sent.
            param.Add("OrderNo", "");
            param.Add("QMatch", "");
            param.Add("IBCate", "");
            param.Add("IBConID", "");
            param.Add("Price", "");

            return SendRequest("HK_ModifyOrder", sAccountID, param);
        }

        /// <summary>
        /// [港股] 取得Symbol表的StockID資料。回傳以逗號隔開的sSymbolIDs字串
        /// </summary>
        /// <param name="sSymbolIDs"></param>
        /// <returns></returns>
        public bool GetSymbolIDsForApi(ref string sSymbolIDs, int nType)
        {
            // nType is sent as Type under action GetSymbolTblStockID.
            if (!CheckDLLStatus()) { return false; }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("Type", nType.ToString());

            string strResult = string.Empty;
            m_apiXQTradeCallFunction(GenerateJsonParam("GetSymbolTblStockID", param), out strResult);

            if (strResult == null || strResult.Length <= 0) { return false; }

            JsonData js = ParseJsonResultOK(strResult, "GetSymbolTblStockID");

            // sSymbolIDs is overwritten before the result is judged, so it can change even when
            // the method returns false.
            sSymbolIDs = JsonUtil.GetJsonDataString(js, "SymbolTblID");

            return IsResultOK(js);
        }

        /// <summary>
        /// [港股] 查詢帳戶下所有委託單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nForceQuery"></param>
        /// <returns></returns>
        public string HK_QueryOrder(string sAccountID, int nForceQuery)
        {
            // Hong Kong queries use the bare names QueryOrder, QueryMatch and QueryPosition.
            return GeneralQueryOrderMatchPosition("QueryOrder", sAccountID, nForceQuery, "");
        }
        /// <summary>
        /// [港股] 查詢帳戶下所有成交單
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nForceQuery"></param>
        /// <returns></returns>
        public string HK_QueryMatch(string sAccountID, int nForceQuery)
        {
            return GeneralQueryOrderMatchPosition("QueryMatch", sAccountID, nForceQuery, "");
        }

        /// <summary>
        /// [港股] 查詢帳戶下所有部位庫存
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="nTradeDate"></param>
        /// <param name="nForceQuery"></param>
        /// <returns></returns>
        public string HK_QueryPosition(string sAccountID, int nTradeDate, int nForceQuery)
        {
            return GeneralQueryOrderMatchPosition("QueryPosition", sAccountID, nForceQuery, "");
        }
        #endregion

        /// <summary>
        /// [混合型態]根據所有Action，查回所需的資料
        /// </summary>
        /// <param name="sAccountID"></param>
        /// <param name="sAPI"></param>
        /// <param name="sParam"></param>
        /// <returns></returns>
        public string MIX_QueryData(string sAccountID, string sAPI, string sParam)
        {
            // sParam must be a JSON object whose members map to strings. LitJson turns it into the
            // dictionary that SendRequest extends, so it must not already contain AccountID.
            return SendRequest(sAPI, sAccountID, JsonMapper.ToObject<Dictionary<string, string>>(sParam));
        }

        #region json生成器
        /// <summary>
        /// Builds the request envelope {"Action":sAction,"Param":{...}}. For example, action Logout
        /// with UID "u1" gives {"Action":"Logout","Param":{"UID":"u1"}}.
        /// </summary>
        private string GenerateJsonParam(string sAction, Dictionary<string, string> param)
        {
            JsonWriter jsonWriter = new JsonWriter();
            jsonWriter.WriteObjectStart();                  // {

            jsonWriter.WritePropertyName("Action");         // "Action":
            jsonWriter.Write(sAction);                      // "AddAccount",

            jsonWriter.WritePropertyName("Param");          // "Param":
            jsonWriter.WriteObjectStart();                  // {

            // Members are written in the dictionary's enumeration order and always as JSON
            // strings; an empty dictionary gives "Param":{}.
            foreach (var kvp in param)
            {
                jsonWriter.WritePropertyName(kvp.Key);      // "TradeDas":
                jsonWriter.Write(kvp.Value);
            }

            jsonWriter.WriteObjectEnd();                    // }

            jsonWriter.WriteObjectEnd();                    // }

            // Both objects are closed above, so the text returned is one complete JSON object.
            return jsonWriter.ToString();
        }

        /// <summary>
        /// Judges a parsed reply: a missing or empty ResultOK means success, and any value of 0 or
        /// below means failure.
        /// </summary>
        private static bool IsResultOK(JsonData jsResult)
        {
            var sResultOK = JsonUtil.GetJsonDataString(jsResult, "ResultOK");

            int nResultOK = 1; //預設是成功的狀態，只有在有錯誤發生的時候才是0

            // int.Parse throws FormatException on non-numeric text such as "yes". Otherwise "1"
            // gives true, while "0" and "-1" give false.
            if (sResultOK.Length > 0) { nResultOK = int.Parse(sResultOK); }

            if (nResultOK <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses a reply and, when bShowErrMsg is true, reports problems in message boxes. It
        /// returns the parsed data either way, so callers can read fields and then call IsResultOK.
        /// </summary>
        private static JsonData ParseJsonResultOK(string sResult, string sAction = "", bool bShowErrMsg = true)
        {
            JsonData jsResult = null;

            try
            {
                // Any parse exception is caught here, which leaves jsResult null.
                jsResult = JsonMapper.ToObject(sResult);
            }
            catch
            {
                if (bShowErrMsg)
                {
                    MessageBox.Show("資料格式錯誤\r\nAction=[" + sAction + "]\r\nData=[" + sResult + "]");
                }
            }

            // A reply that is not valid JSON returns null after the optional dialog.
            if (jsResult == null) { return null; }

            var sResultOK = JsonUtil.GetJsonDataString(jsResult, "ResultOK");

            int nResultOK = 1;

            // This int.Parse is outside the try, so a non-numeric ResultOK throws to the caller.
            if (sResultOK.Length > 0) { nResultOK = int.Parse(sResultOK); }

            var sErrorMsg = JsonUtil.GetJsonDataString(jsResult, "ErrorMsg");

            // The dialog needs ResultOK to be exactly 0 and ErrorMsg to be non-empty. A ResultOK
            // of -1, for example, shows nothing here, yet IsResultOK still returns false.
            if (nResultOK == 0 && sErrorMsg.Length > 0)
            {
                // The Action line is left out when sAction is empty, as it is for callback data.
                var sActionInfo = sAction.Length > 0 ? "\r\nAction=[" + sAction + "]" : "";

                if (bShowErrMsg)
                {
                    MessageBox.Show("呼叫失敗:" + sActionInfo + "\r\nErrorMsg=[" + sErrorMsg + "]");
                }
            }

            // The data is returned whether or not the call succeeded, so success is judged only by
            // IsResultOK.
            return jsResult;
        }

        private bool IsJsonContainKey(JsonData jsData, string sKey)
        {
            if (jsData == null || jsData.ContainsKey("Result") == false || jsData["Result"] == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region [其它功能]--------------------------------------------------------------

        /// <summary>
        /// 檢查XQApi是否被授權
        /// </summary>
        /// <returns>true=OK, false=沒有被授權</returns>
        public bool CheckXQApiPermit(string strUID)
        {
            if (CheckDLLStatus() == false) { return false; }

            // A null strUID throws NullReferenceException at this Length check, and an empty one
            // returns false without calling the library.
            if (strUID.Length <= 0) { return false; }

            var paramDic = new Dictionary<string, string>();
            paramDic.Add("UID", strUID);

            string strResult = string.Empty;
            // This call is judged by the library's bool return rather than by ResultOK, and the
            // reply text is not read.
            var bInvoke = m_apiXQTradeCallFunction(GenerateJsonParam("XQApiPermit", paramDic), out strResult);

            return bInvoke;
        }

        /// <summary>
        /// 取得XQTrade簽章伺服器位址
        /// </summary>
        /// <param name="sXQTradeSignUrl"></param>
        public void GetXQTradeSignUrl(ref string sXQTradeSignUrl)
        {
            // Cleared first, so every early return leaves an empty string.
            sXQTradeSignUrl = string.Empty;

            if (CheckDLLStatus() == false) { return; }

            string strResult = string.Empty;

            Dictionary<string, string> param = new Dictionary<string, string>();
            m_apiXQTradeCallFunction(GenerateJsonParam("GetConfig", param), out strResult);

            // The GetConfig reply is read as XML, not as JSON, unlike the other actions.
            if (strResult == null || strResult.Length == 0) { return; }

            var xmlDocumentConfig = new System.Xml.XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities while it
            // loads.
            xmlDocumentConfig.XmlResolver = null;
            // Malformed XML makes LoadXml throw XmlException to the caller.
            xmlDocumentConfig.LoadXml(strResult);

            // The path is relative to the document node, so it matches only when the root element
            // is Result.
            var xmlDocNode = xmlDocumentConfig.SelectSingleNode("Result/Data/Config/Extra/XQTradeSignUrl");
            // A missing node or "url" attribute leaves the address null.
            sXQTradeSignUrl = xmlDocNode?.Attributes?["url"]?.Value;
        }

        /// <summary>
        /// 下載token
        /// </summary>
        /// <param name="strUID">帳號UID</param>
        /// <param name="sToken"></param>
        /// <param name="sTSID"></param>
        /// <returns></returns>
        public bool DLToken(string strUID, ref string sToken, ref string sTSID)
        {
            if (CheckDLLStatus() == false) { return false; }

            // A null strUID throws at this Length check, just as in CheckXQApiPermit.
            if (strUID.Length <= 0) { return false; }

            var paramDic = new Dictionary<string, string>();
            paramDic.Add("UID", strUID);

            string strResult = string.Empty;
            m_apiXQTradeCallFunction(GenerateJsonParam("DownToken", paramDic), out strResult);

            if (strResult == null || strResult.Length <= 0) { return false; }

            JsonData js = ParseJsonResultOK(strResult, "DownToken");

            // Both outputs are written before the result is judged, so they can change even when
            // false is returned.
            sToken = JsonUtil.GetJsonDataString(js, "DownToken");
            sTSID = JsonUtil.GetJsonDataString(js, "TSID");
                       
            return IsResultOK(js);
        }
        #endregion
    }
}
